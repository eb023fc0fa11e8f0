/*
 * Gives each child grass mesh a random tile from a texture atlas whose cells are a quarter wide
 * and a quarter high. It does this by replacing the mesh's UV array. Start fills six four-corner
 * UV sets held in static arrays shared by every instance, then calls UpdateMeshes. UpdateMeshes
 * picks one set per child and can be called again to re-roll the tiles.
 */
using UnityEngine;

public class GrassAtlasAdjuster : MonoBehaviour
{
	public bool isShadowedPrefab;
	
	private static bool hasInited = false;
	
	private static Vector2[] uv_Grass1;
	private static Vector2[] uv_Grass2;
	private static Vector2[] uv_Grass3;
	private static Vector2[] uv_Grass4;
	private static Vector2[] uv_Grass5;
	private static Vector2[] uv_Grass6;
	
	void Start ()
	{
		if (!hasInited)
		{
			uv_Grass1 = new Vector2[4];
			uv_Grass2 = new Vector2[4];
			uv_Grass3 = new Vector2[4];
			uv_Grass4 = new Vector2[4];
			uv_Grass5 = new Vector2[4];
			uv_Grass6 = new Vector2[4];
			
			// Corner order is lower-left, upper-right, lower-right, upper-left (indexes 0, 1, 2,
			// 3). It must line up with the four vertices of each child mesh. Tiles 1 to 4 cover
			// the lower-left two-by-two cells; tiles 5 and 6 are the third and fourth cells of the
			// bottom row.
			uv_Grass1[0] = new Vector2(0f,0f);
			uv_Grass1[2] = new Vector2(0.25f,0f);
			uv_Grass1[3] = new Vector2(0f,0.25f);
			uv_Grass1[1] = new Vector2(0.25f,0.25f);
			
			uv_Grass2[0] = new Vector2(0.25f,0f);
			uv_Grass2[2] = new Vector2(0.5f,0f);
			uv_Grass2[3] = new Vector2(0.25f,0.25f);
			uv_Grass2[1] = new Vector2(0.5f,0.25f);
			
			uv_Grass3[0] = new Vector2(0f,0.25f);
			uv_Grass3[2] = new Vector2(0.25f,0.25f);
			uv_Grass3[3] = new Vector2(0f,0.5f);
			uv_Grass3[1] = new Vector2(0.25f,0.5f);
			
			uv_Grass4[0] = new Vector2(0.25f,0.25f);
			uv_Grass4[2] = new Vector2(0.5f,0.25f);
			uv_Grass4[3] = new Vector2(0.25f,0.5f);
			uv_Grass4[1] = new Vector2(0.5f,0.5f);
			
			uv_Grass5[0] = new Vector2(0.5f,0f);
			uv_Grass5[2] = new Vector2(0.75f,0f);
			uv_Grass5[3] = new Vector2(0.5f,0.25f);
			uv_Grass5[1] = new Vector2(0.75f,0.25f);
			
			uv_Grass6[0] = new Vector2(0.75f,0f);
			uv_Grass6[2] = new Vector2(1f,0f);
			uv_Grass6[3] = new Vector2(0.75f,0.25f);
			uv_Grass6[1] = new Vector2(1f,0.25f);	
		}
				
		UpdateMeshes ();
	}
	
	
	public void UpdateMeshes ()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			
			MeshFilter meshFilter = child.GetComponent<MeshFilter>();
			// MeshFilter.mesh gives this child its own mesh instance, so the new UVs do not change
			// other objects built from the same asset.
			Mesh mesh = meshFilter.mesh;
			
			// Random.value can be exactly 1. That gives 6, which matches no case and leaves the
			// child's UVs as they were.
			int tile = (int)(Random.value * 6f);
			
			switch(tile)
			{
				case 0:
					mesh.uv = uv_Grass1;
					break;
				case 1:
					mesh.uv = uv_Grass2;
					break;
				case 2:
					mesh.uv = uv_Grass3;
					break;
				case 3:
					mesh.uv = uv_Grass4;
					break;
				case 4:
					mesh.uv = uv_Grass5;
					break;
				case 5:
					mesh.uv = uv_Grass6;
					break;
			}
			
			meshFilter.mesh = mesh;
		}
	}
}
