/*
 * Keeps one quadratic Bezier curve as shared static state and precomputes per-row lookup tables of
 * points and angle factors along it. Reset must run before UpdateCurveTable: it allocates the
 * arrays on its first call, sized from FieldRenderer.rows, sets the control points and estimates
 * the curve length. UpdateCurveTable then refills the edge tables. Bezier supplies the curve
 * formulas.
 */
using UnityEngine;
using UnityEngine.UI;

public class BezierCurve : MonoBehaviour
{
	public const int LANE_CENTER = -3;
	public static Vector3[] pointsCenter = null;
	public static Vector3[] pointOffset = null;
	public static float CurveLength = 0f;
	public static float CurveUnit = 0f;
	public static float curveEdgeUnit = 0f;
	public static float curveTileUnit = 0f;
	public static float[] LUT_TileEdge_Tangent = null;
	public static float[] LUT_TileCenter_Tangent = null;
	public static Vector3[] LUT_TileEdge_Point = null;
	public static Vector3[] LUT_TileCenter_Point = null;


	public static void UpdateCurveTable() {
        int NUM_GRID = FieldRenderer.rows;
        curveEdgeUnit = 1f / (NUM_GRID + 1);
        curveTileUnit = 1f / (NUM_GRID);

        // o moves every sample back in t by the scroll's remainder within a 3-unit cycle, divided
        // by zOffset; scroll 4.5 gives o = -1.5/zOffset.
        float o = -1f / FieldRenderer.zOffset * Mathf.Abs(FieldRenderer.scroll % 3f);

        // There is one entry per row edge, so rows+1 entries. With 9 rows the unit is 0.1 and the
        // base t runs from 1.0 down to 0.1, before the shift and the 4-unit offset.
        for (int i = 0; i < NUM_GRID+1; ++i) {
            float t = 1f - (curveEdgeUnit * i);
            Vector3 p = GetPointCenter(t + o - curveEdgeUnit*4f);
            // Equals z over the point's distance from the origin in the xz plane, which is the
            // cosine of its angle from the z axis.
            LUT_TileEdge_Tangent[i] = Mathf.Cos(Mathf.Atan2(p.x, p.z));
            LUT_TileEdge_Point[i] = p;
        }
    }
	public static void Reset()
	{
        // The arrays are created only once, so their sizes keep the row count seen on that first
        // call.
        if (pointsCenter == null)
        {
            pointsCenter = new Vector3[3] {
                    new Vector3(000, 000, 000),
                    new Vector3(000, 000, 000),
                    new Vector3(000, 000, 000),
                 };

            LUT_TileEdge_Point = new Vector3[FieldRenderer.rows + 1];
            LUT_TileEdge_Tangent = new float[FieldRenderer.rows + 1];
            LUT_TileCenter_Point = new Vector3[FieldRenderer.rows];
            LUT_TileCenter_Tangent = new float[FieldRenderer.rows];
        }
        pointsCenter[0].z = TorvonoEngine.zShift;
        pointsCenter[1].z = TorvonoEngine.zMaxDist/2f;
        pointsCenter[2].x = TorvonoEngine.xOffset;
        pointsCenter[2].z = TorvonoEngine.zMaxDist;
        CurveLength = GetLength(LANE_CENTER);
		CurveUnit = 1f/CurveLength;
	}

	public static Vector3 GetPointCenter(float t)
	{
		return Bezier.GetPoint(pointsCenter [0], pointsCenter [1], pointsCenter [2], t);
	}
	public static Vector3 GetVelocityCenter(float t)
	{
		return Bezier.GetFirstDerivative(pointsCenter [0], pointsCenter [1], pointsCenter [2], t);
	}
	public static Vector3 GetPoint(Vector3[] curve, float t)
	{
		return Bezier.GetPoint(curve [0], curve [1], curve [2], t);
	}
	public static float GetLength(int whichCurve)
	{
		Vector3[] curve = null;
		switch(whichCurve){
		case LANE_CENTER: 
			curve = pointsCenter;
			break;
		}
		float size = 0f;
		// Sums 10 straight chords at t steps of 0.1, which approximates the arc length.
		for (int i = 0; i < 10; ++i) {
			float gt = i*0.1f;
			float ggt = (i+1)*0.1f;
			size += Vector3.Distance (GetPoint(curve, gt), GetPoint(curve, ggt));
		}
		return size;
	}
}
public static class Bezier 
{
	public static Vector3 GetPoint (Vector3 p0, Vector3 p1, Vector3 p2, float t) 
	{
			// Because t is clamped, shifted samples outside 0..1 land on the curve's end points.
			t = Mathf.Clamp01(t);
			float oneMinusT = 1f - t;
			return oneMinusT * oneMinusT * p0 +
				2f * oneMinusT * t * p1 +
				t * t * p2;
	}
	
	public static Vector3 GetFirstDerivative (Vector3 p0, Vector3 p1, Vector3 p2, float t) 
	{
			return
					2f * (1f - t) * (p1 - p0) +
					2f * t * (p2 - p1);
	}

}
