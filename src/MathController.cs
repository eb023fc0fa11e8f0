/*
 * Degree-based trigonometry: Init fills a sine table at eighth-degree steps, Sin and Cos read it
 * by truncation with no interpolation, and Atan2 approximates the angle in degrees with a rational
 * formula.
 */
using UnityEngine;

public class MathController {
	/// <summary>
	/// Filled by Init, and until then every lookup returns 0. Index i holds sin(i / 8 degrees).
	/// </summary>
	static private float[] sinlut = new float[lutSize];
	private const int lutSize = 2880;

	private const float degfrac = 0.0174532925f;
	private const float precision = 8f;
	// precision 8 uses 2880 (360 * 8) positions
	// precision 4 uses 1440 (360 * 4) positions

	public static void Init () {
		for (int i = 0; i < sinlut.Length; i++) {
			sinlut [i] = Mathf.Sin (i / precision * degfrac);
		}
	}

	public static float ToDegrees(float radian){
		return radian * 180.0f / Mathf.PI;
	}

	public static float Sin(float angle) {
		if (angle < 0) {
			for (; angle <= -360.0f; angle += 360.0f);
			// For example -30 gives (2880 - 240) % 2880 = 2640, the entry for 330 degrees.
			return sinlut [(lutSize - (int)(-angle * precision)) % lutSize];
		}
		return sinlut [(int)(angle * precision) % lutSize];
	}
	public static float Cos(float angle) {
		if (angle < 0) {
			for (; angle <= -360.0f; angle += 360.0f);
			// Cos reads the sine entry for angle + 90.
			return sinlut [(lutSize - (int)(-(angle + 90) * precision)) % lutSize];
		}
		try {
			return sinlut [(int)((angle + 90) * precision) % lutSize];
		}catch(System.IndexOutOfRangeException){
			string debugerror = "ERROR: LUT val = " + (int)((angle + 90) * precision) % lutSize;
			string debugerror2 = "\nangle was " + angle;
			Debug.Log(debugerror+debugerror2);
			return 0;
		}
	}

	// Rational approximation of atan2, result in degrees
	public static float Atan2(float y, float x)
	{
		float pi = Mathf.PI;
		float halfPi = Mathf.PI / 2f;
		if (x== 0) {
			if(y>0)
				return 90;
			else if(y==0)
				return 0;
			else
				return -90;
		}
		float angle;
		float z = y / x;
		if (Mathf.Abs(z) < 1f) {
			// For |z| < 1, atan(z) ≈ z / (1 + 0.28 z²), shifted by π when x is negative.
			angle = z / (1f + 0.28f * z * z);
			if (x < 0) {
				if (y < 0)
					return ToDegrees(angle - pi);
				return ToDegrees(angle + pi);
			}
		} else {
			angle = halfPi - z / (z * z + 0.28f);
			if (y < 0)
				return ToDegrees(angle - pi);
		}
		return ToDegrees(angle);
	}
}
