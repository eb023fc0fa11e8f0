/*
 * Builds and scrolls a ground strip of 3 columns by 20 rows as one mesh, bends its vertices every
 * frame along BezierCurve lookup tables, and picks each tile's look from a 4 by 4 texture atlas.
 * Start allocates the mesh, the tile and collision maps and the first rows of side scenery, then
 * picks the first level pattern. Each unpaused frame, Update calls AttemptRowScroll. For every 3
 * units of negative scroll, it shifts all rows one step, fills row 0 from the current pattern row
 * and spawns that row's pooled objects and scenery. It then moves on to the next pattern row or
 * pattern. The static map, collisionMap and thisRenderer let other code read and change tiles and
 * drive scrolling, so they hold data only after Start has run.
 */
using UnityEngine;

[RequireComponent(typeof(Material))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class FieldRenderer : MonoBehaviour {
	/// <summary>
	/// Side codes stored in AutoDestroy.side and multiplied by 2 for a column's local x offset:
	/// column 0 sits at x = -2, column 1 at 0 and column 2 at 2.
	/// </summary>
	public const int LEFT = -1;
	public const int CENTER = 0;
	public const int RIGHT = 1;

	public static TorvonoEngine zEngine;
	/// <summary>
	/// Set in Start and used by the static AttemptRowScroll to reach instance state; if several
	/// renderers start, the last one started is the one used.
	/// </summary>
	private static FieldRenderer thisRenderer;

	//object prefabs/pools
	public GameObject shadowObject;

	public GameObject rowObject;
	/// <summary>
	/// Holds parent objects for spawned rows, created with rows (20) entries in Start; each row's
	/// obstacles, pins, details and powerups are parented to one of these.
	/// </summary>
	private ObjectPool rowObjectPool;

	/// <summary>
	/// Scene pool index used on level 2 for both sides of any row that holds no stampede obstacle.
	/// </summary>
	public static int sceneIndexPreferred = 0;

	public GameObject LeftScene;
	public GameObject RightScene;

	public Material[] stageMaterial;
	private Material fieldMaterial;

	private SceneBlockRenderer LeftSceneScript;
	private SceneBlockRenderer RightSceneScript;

	private MeshFilter mesh_filter;
	private MeshRenderer mesh_renderer;
	private Mesh mesh;

	//Grid Information
	public static int columns = 3;
	public static int rows = 20;
	public static float tile_width = 2.0f;
	public static float tile_height = 3f;
	/// <summary>
	/// Evaluated once when the class loads, so it stays 60 (3 * 20) even if rows or tile_height
	/// change later; CurveMesh places row 0's far edge at this z.
	/// </summary>
	public static float zOffset = tile_height * rows;

	private int total_textures = 16;
	public int texLimit = 6;

	/// <summary>
	/// Mesh buffers shared by BuildMesh, CurveMesh and SetTileTexture. Each tile owns four unshared
	/// vertices: tile (x, z) uses index = z * 12 + x * 2 and index + 1 on one edge, and index + 6
	/// and index + 7 on the other, because vsize_x is 6.
	/// </summary>
	private Vector3[] vertices;
	private int[] triangles;
	private Vector3[] normals;
	private Vector2[] uv;

	private Vector3[] sceneLeft_vertices;
	private int[] sceneLeft_triangles;
	private Vector3[] sceneLeft_normals;
	private Vector2[] sceneLeft_uv;

	private Vector3[] sceneRight_vertices;
	private int[] sceneRight_triangles;
	private Vector3[] sceneRight_normals;
	private Vector2[] sceneRight_uv;

	private int numVerts;
	/// <summary>
	/// Vertices per edge line of a tile row: two per column, so 6 for three columns; each tile row
	/// spans two such lines, 12 vertices.
	/// </summary>
	private int vsize_x;

	/// <summary>
	/// Changed outside this class toward negative values; AttemptRowScroll folds it back above -3
	/// and copies it to SceneBlockRenderer.scroll.
	/// </summary>
	public static float scroll;

	/// <summary>
	/// Four UV corners per atlas cell, 64 entries for 16 cells, filled by BuildTextureData.
	/// </summary>
	private Vector2[] texData;

	//Grid map information
	private static int[,] map;
	/// <summary>
	/// True where AttemptRowScroll found a nonzero obstacle id or GenerateScenes placed a border
	/// object; shifted together with map.
	/// </summary>
	private static bool[,] collisionMap;
	public static Vector3[,] centerMap;

	/// <summary>
	/// Width and height of one atlas cell in UV space, which makes the atlas a 4 by 4 grid matching
	/// total_textures.
	/// </summary>
	private float tex_ScaleX = 0.25f;
	private float tex_ScaleY = 0.25f;

	/// <summary>
	/// Atlas cell numbers: cell n lies in column n % 4 and row n / 4, so TEX_FARM01 = 5 uses UVs
	/// from 0.25 to 0.5 on both axes, less the inset.
	/// </summary>
	public static int TEX_PITFALL = 0;
	public static int TEX_GRASS01 = 1;
	public static int TEX_GRASS02 = 2;
	public static int TEX_DIRT01 = 3;
	public static int TEX_DIRT02 = 4;
	public static int TEX_FARM01 = 5;

	/// <summary>
	/// BuildMesh paints every tile with this value before Start's level switch runs, so the first
	/// UVs use TEX_GRASS01; the map loop in Start then repaints each tile.
	/// </summary>
	private int currentTexture = TEX_GRASS01;

	private ObstacleGenerator objGen;
	private PinGenerator pinGen;
	private SceneGenerator sceneGen;
	private PowerupGenerator powerGen;
	private GroundDetailGenerator detailGen;

	private Vector3 newPosition = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Order matters here. texData must exist before BuildMesh reads it, and the maps must be
	/// allocated before SetTileTexture and GenerateScenes write to them. The generator lookups must
	/// also run before GenerateScenes takes objects from their pools. numVerts works out to 20 * 2
	/// * 6 = 240. SetRandomPattern runs last so the first AttemptRowScroll has a curPattern to
	/// read.
	/// </summary>
	private void Start () {
		zEngine = GameObject.Find("TorvonoEngine").GetComponent<TorvonoEngine>();
		thisRenderer = this;

		// reset the pattern count
		DataController.PatternCount = 0;

		numVerts = rows * 2 * (columns * 2);
		vsize_x = (columns * 2);
		scroll = 0.0f;

		rowObjectPool = new ObjectPool();
		rowObjectPool.Init(rowObject, rows);

		BuildTextureData();
		BuildMesh();

		switch(DataController.CurrentLevel) {
		case 1:
			currentTexture = TEX_GRASS01;
			break;
		case 2:
			currentTexture = TEX_DIRT01;
			break;
		case 3:
			currentTexture = TEX_DIRT01;
			break;
		}

		//init grid maps
		map = new int[columns, rows];
		collisionMap = new bool[columns, rows];
		centerMap = new Vector3[columns, rows];

		for(var i=0; i<rows; i++) {
			for (var j=0; j<columns; j++) {
				// Level 2 paints columns 0, 1 and 2 with atlas cells 8, 3 and 9 on every row;
				// other levels use the single texture chosen above.
				if(DataController.CurrentLevel == 2) {
					switch(j) {
					case 0:
						currentTexture = 8;
						break;
					case 1:
						currentTexture = 3;
						break;
					case 2:
						currentTexture = 9;
						break;
					}
				}

				map [j, i] = currentTexture;
				collisionMap [j,i] = false;
				centerMap [j,i] = new Vector3 (0f, 0f, 0f);
				SetTileTexture (j, i, map [j, i]);
			}
		}

		//--------------------------------------------------
		// Get access to the object Generator component
		objGen = FindObjectOfType( typeof(ObstacleGenerator) ) as ObstacleGenerator;

		//--------------------------------------------------
		// Get access to the pin Generator component
		pinGen = FindObjectOfType( typeof(PinGenerator) ) as PinGenerator;

		//--------------------------------------------------
		// Get access to the scene Generator component
		sceneGen = FindObjectOfType( typeof(SceneGenerator) ) as SceneGenerator;

		//--------------------------------------------------
		// Get access to the powerup Generator component
		powerGen = FindObjectOfType( typeof(PowerupGenerator) ) as PowerupGenerator;

		//--------------------------------------------------
		// Get access to the detail Generator component
		detailGen = FindObjectOfType( typeof(GroundDetailGenerator) ) as GroundDetailGenerator;

		LeftSceneScript = LeftScene.GetComponent<SceneBlockRenderer>();
		RightSceneScript = RightScene.GetComponent<SceneBlockRenderer>();

		GenerateScenes();
		SetRandomPattern();
	}

	/// <summary>
	/// Scrolling runs only while unpaused. After AttemptRowScroll, a negative scroll lies in (-3,
	/// 0], and scroll % 3 keeps that value. For example, scroll -4.5 becomes -1.5 and the parent
	/// sits at z = -1.5. Each whole 3-unit step is shown by shifting tile data rather than by
	/// moving the parent further.
	/// </summary>
	private void Update() {
		if (!DataController.isPaused) {
			AttemptRowScroll ();

			Vector3 newPos = gameObject.transform.parent.position;
			newPos.z = scroll % 3f;
			gameObject.transform.parent.position = newPos;
			Refresh ();
		}
	}

	/// <summary>
	/// Consumes scroll in steps of 3, the tile height. Each step adds one distance unit for the
	/// stage and shifts this grid and both side scene blocks by one row. It then fills row 0 from
	/// the current pattern row, spawns that row's objects and advances patternRow.
	/// GenerateRowObjects must run before TryNextPattern because both read
	/// GroundGenerator.patternRow. A jump from -0.5 to -7 runs the loop twice and leaves scroll at
	/// -1.
	/// </summary>
	public static void AttemptRowScroll() {
		while (scroll <= -3f) {
			scroll += 3f;
			StatTracker.setDistanceRanOnStage(DataController.CurrentLevel, StatTracker.getDistanceRanOnStage(DataController.CurrentLevel) + 1);
			thisRenderer.ShiftMap ();
			thisRenderer.LeftSceneScript.ShiftMap ();
			thisRenderer.RightSceneScript.ShiftMap ();

			for (int i = 0; i < columns; i++) {
				// When mirrored, column i is written to column 2 - i; ground is read at the
				// written column x while obstacles are read at i, so only the obstacle flags move
				// to the opposite side.
				int x = DataController.MirroredPattern ? (columns - 1) - i : i;
				int g = GroundGenerator.curPattern.Ground [GroundGenerator.patternRow, x];
				int o = GroundGenerator.curPattern.Obstacles [GroundGenerator.patternRow, i];

				// Negative ground ids are stored as 0, the TEX_PITFALL cell.
				map [x, 0] = (g > 0 ? g : 0);
				collisionMap [x, 0] = (o == 0 ? false : true);
	
				thisRenderer.SetTileTexture (x, 0, map [x, 0]);
				// The side blocks take one texture per row, so after the loop they hold the last
				// column written: column 2, or column 0 when mirrored.
				thisRenderer.LeftSceneScript.SetTileTexture (0, map [x, 0]);
				thisRenderer.RightSceneScript.SetTileTexture (0, map [x, 0]);
			}
			thisRenderer.GenerateRowObjects ();
			thisRenderer.TryNextPattern();
		}
		SceneBlockRenderer.scroll = scroll;
	}

	/// <summary>
	/// Moves to the next row of the current pattern and, past its last row, picks the next pattern.
	/// Below a count of 99 it takes a random pattern and raises the count. At 99 it takes the outro
	/// and the count becomes 100. Above 99 it keeps taking the intro and leaves the count
	/// unchanged. At counts 15 and 70, or 30, 50 and 80, battery pattern 1 or 2 replaces the choice
	/// and restarts the battery timer. Mirroring is then rolled at about even odds for patterns
	/// that allow it.
	/// </summary>
	private void TryNextPattern () {
		GroundGenerator.patternRow++;

		if (GroundGenerator.patternRow >= GroundGenerator.curPattern.rows) {
			// get next pattern ------------------------
			// are we on the last pattern?
			if (DataController.PatternCount > 99) {
				// if so, get intro pattern for next level

				GroundGenerator.curPattern = GroundGenerator.GetIntroPattern();
			} else {
				// if not, are we about to get the last pattern?
				if (DataController.PatternCount == 99) {
					// get the outro pattern
					GroundGenerator.curPattern = GroundGenerator.GetOutroPattern();
				} else { // regular patterns
					SetRandomPattern ();
				}

				// update the pattern count
				DataController.PatternCount++;
			}

			GroundGenerator.patternRow = 0;

			zEngine.SetPatternCounter(DataController.PatternCount);

			// regen battery special patterns after specific counts
			switch(DataController.PatternCount) {
			case 15:
			case 70:
				GroundGenerator.curPattern = GroundGenerator.GetBatteryPattern(1);	// push intentional
				TorvonoEngine.timeGenBattery = TorvonoEngine.gameTime;
				break;
			case 30:
			case 50:
			case 80:
				GroundGenerator.curPattern = GroundGenerator.GetBatteryPattern(2);	// regular regen
				TorvonoEngine.timeGenBattery = TorvonoEngine.gameTime;
				break;
			}

			DataController.MirroredPattern = ((GroundGenerator.curPattern.canBeMirrored && ((int) (Random.value * 2)) == 1) ? true : false);
		}
	}

	/// <summary>
	/// Runs every unpaused frame: refreshes the curve tables, recomputes all vertex positions from
	/// them and uploads vertices and UVs; the triangles and normals set in BuildMesh stay as they
	/// are.
	/// </summary>
	private void Refresh()
	{
		BezierCurve.UpdateCurveTable ();
		CurveMesh ();

		mesh.vertices = vertices;
		mesh.uv = uv;
	}
	
	/// <summary>
	/// Writes the four atlas corners of cell texture into tile (x, z), using BuildMesh's vertex
	/// layout; texture must be 0 to 15 because texData has 64 entries. Example: tile (1, 2) with
	/// cell 3 writes uv[26], uv[27], uv[32] and uv[33] from texData[12] to texData[15].
	/// </summary>
	private void SetTileTexture(int x, int z, int texture) {
		texture = texture * 4;
		int index = z * (vsize_x * 2) + (x*2);
		uv[index] = texData[texture];
		uv[index+1] = texData[texture+1];
		uv[index+vsize_x] = texData[texture+2];
		uv[index+1+vsize_x] = texData[texture+3];
	}
	
	/// <summary>
	/// Valid indices follow the arrays: x from 0 to 2 and z from 0 to 19, with z 0 the row that new
	/// pattern data enters.
	/// </summary>
	public static int GetMapTile(int x, int z) {
		return map[x,z];
	}
	
	public static bool GetMapObject(int x, int z) {
		return collisionMap[x,z];
	}
	
	/// <summary>
	/// Stores the value as given; true is what AttemptRowScroll writes for tiles that hold an
	/// obstacle.
	/// </summary>
	public static void SetTileCollision(int x, int z, bool permissable) {
		collisionMap[x, z] = permissable;
	}
	
	/// <summary>
	/// Copies each row into the next, starting from row 19 so each source row is read before it is
	/// overwritten; the old row 19 is dropped and row 0 keeps its old contents until the caller
	/// refills it.
	/// </summary>
	private void ShiftMap () {
		for(int z=rows-1; z>0; z--) {
			for (int x=0; x<columns; x++) {
				map[x,z] = map[x,z-1];
				collisionMap[x, z] = collisionMap[x, z-1];
				SetTileTexture(x, z, map[x,z]);
			}
		}
	}
	
	/// <summary>
	/// Rebuilds every vertex from BezierCurve's tile-edge tables. Row z reads entries z and z + 1,
	/// so the tables need rows + 1 entries. Each column is offset by relative = x - 1 times twice
	/// the edge tangent, with its two corners one tangent to either side. With tangent 1 and point
	/// 0, the +3 shift gives columns spanning x 0 to 2, 2 to 4 and 4 to 6, which matches
	/// BuildMesh's flat grid.
	/// </summary>
	private void CurveMesh() {
		for (int z = 0; z < rows; z++) {
			for (int x = 0; x < columns; x++) {
				int index = 	z * (vsize_x * 2) + (x*2);
				int relative = x-1;

				float v0_Yoffset = 0;
				float v1_Yoffset = 0;
				float v2_Yoffset = 0;
				float v3_Yoffset = 0;

				float t0 = BezierCurve.LUT_TileEdge_Tangent[z];
				float t1 = BezierCurve.LUT_TileEdge_Tangent[z + 1];
				float p0 = BezierCurve.LUT_TileEdge_Point[z].x;
				float p1 = BezierCurve.LUT_TileEdge_Point[z + 1].x;

				// For x0, v0 and v2
				// Determine centerpoint based on the tangent (slope is dx=2, dz=1)
				float v0_Xoffset = p0 + (t0 * 2 * relative) - (t0);
				float v1_Xoffset = p0 + (t0 * 2 * relative) + (t0);
				float v2_Xoffset = p1 + (t1 * 2 * relative) - (t1);
				float v3_Xoffset = p1 + (t1 * 2 * relative) + (t1);

				vertices[index].x = v0_Xoffset + 3;
				vertices[index].y = v0_Yoffset;
				// Row z's first edge sits at z = 60 - 3z and its second edge 3 lower, so row 19
				// ends at 0; all heights stay 0.
				vertices[index].z = zOffset - (z * tile_height);

				vertices[index+1].x = v1_Xoffset + 3;
				vertices[index+1].y = v1_Yoffset;
				vertices[index+1].z = zOffset - (z * tile_height);

				vertices[index+vsize_x].x = v2_Xoffset + 3;
				vertices[index+vsize_x].y = v2_Yoffset;
				vertices[index+vsize_x].z = zOffset - ((z + 1) * tile_height);

				vertices[index+vsize_x+1].x = v3_Xoffset + 3;
				vertices[index+vsize_x+1].y = v3_Yoffset;
				vertices[index+vsize_x+1].z = zOffset - ((z + 1) * tile_height);
			}
		}
	}

	/// <summary>
	/// Loops until a pattern is accepted. Test mode uses the fixed test pattern. While the stage
	/// text shows, the first quarter of stageTextDelay gives the intro pattern, and after that a
	/// random pick is used. Otherwise the loop rejects a random pick that equals the current
	/// pattern. Once the battery cooldown has passed, a roll of 0 to 3 out of 100 swaps in battery
	/// pattern 0.
	/// </summary>
	private void SetRandomPattern() {
		LevelPattern pTest;
		bool okay = false;

		while(!okay) {
			// temp for testing
			if (TorvonoEngine.test) {
				pTest = GroundGenerator.CurrentLevelSet [TorvonoEngine.testPattern];
				GroundGenerator.curPattern = pTest;
				okay = true;

			} else {	// normal

				if (DataController.displayStageText) {
					if (Time.time - DataController.stageTextStart < DataController.stageTextDelay / 4) {
						GroundGenerator.curPattern = GroundGenerator.GetIntroPattern();
						DataController.MirroredPattern = false;	// can't be mirrored, maybe?
						okay = true;
					} else {
						pTest = GroundGenerator.CurrentLevelSet [(int) (Random.value * DataController.PatternLimits [DataController.CurrentLevel - 1, Mathf.Min (DataController.SubStagePatternLimit [DataController.CurrentLevel - 1], DataController.CurrentSubLevel) - 1])];
						GroundGenerator.curPattern = pTest;
						okay = true;
					}
				} else {
					// twitch game design - :>
					int plim = DataController.PatternLimits [DataController.CurrentLevel - 1, Mathf.Min (DataController.SubStagePatternLimit [DataController.CurrentLevel - 1], DataController.CurrentSubLevel) - 1];
					pTest = GroundGenerator.CurrentLevelSet [(int)(Random.value * plim)];

					if (pTest != GroundGenerator.curPattern) {	// not same pattern as before
						
						// is there a battery in play?
						if ((TorvonoEngine.timeGenBattery + TorvonoEngine.delayTimeBattery) <= TorvonoEngine.gameTime) {
							if ((int) (Random.value * 100) < 4) {
								LevelPattern p = GroundGenerator.GetBatteryPattern (0);
								// If battery pattern 0 is already current, nothing is accepted,
								// but the timer still restarts below, so the next pass finds the
								// cooldown running and takes a regular pattern.
								if (GroundGenerator.curPattern != p) {
									okay = true;
									GroundGenerator.curPattern = p;
								}
								TorvonoEngine.timeGenBattery = TorvonoEngine.gameTime;
							} else {
								okay = true;
								GroundGenerator.curPattern = pTest;
							}
						} else {
							okay = true;
							GroundGenerator.curPattern = pTest;
						} // battery in play OR NOT
					}
				} // normal progress
			}
		}
	}
	
	/// <summary>
	/// Spawns everything for the row that just entered row 0, reading GroundGenerator.patternRow of
	/// the current pattern. A pooled row parent goes to z = groundRows * 3 - 10.5 plus the
	/// fractional part of scroll, so scroll -1.5 adds -0.5. Obstacles, pins, details and powerups
	/// are parented to it at local x -2, 0 or 2. Special obstacles and side scenery are placed in
	/// world space.
	/// </summary>
	private void GenerateRowObjects() {
		// isSpecial, isLeft and sceneStyle stay set for the rest of the row once a column sets
		// them, so obstacles in later columns skip the normal placement, and the scenery switch
		// below reads them.
		bool isSpecial = false;
		bool isLeft = false;
		int sceneStyle = 0;
		
		GameObject o = rowObjectPool.GetObject(); // parent
		
		newPosition.x = 0;
		newPosition.y = 0f;
		newPosition.z = -10.5f + (TorvonoEngine.groundRows * 3f) + (scroll - (int)scroll);
		o.transform.position = newPosition;
		
		o.SetActive(true);
		
		for(int c=0; c<columns; c++) {
			bool unOccupied = false;

			GameObject obstacle = null;
			GameObject pin = null;
			GameObject powerup = null;
			GameObject detail = null;

			// Pattern data is read at the mirrored column c2, but side and position come from c,
			// so a mirrored row puts pattern column 0 on the right.
			int c2 = DataController.MirroredPattern ? (columns - 1) - c : c;
			int side = (c - 1) < 0 ? LEFT : (c - 1) > 0 ? RIGHT : CENTER;

			newPosition.x = side * 2;
			newPosition.z = 0;
			// rotation for mirrored stuff? 
			Quaternion rotation = Quaternion.identity;
			// object placement based on parent
			
			int obstacle_id = GroundGenerator.curPattern.Obstacles[GroundGenerator.patternRow, c2];
			if(obstacle_id > 0) {
				// stage-specific functions
				switch(DataController.CurrentLevel) {
				case 1:
					break;
				case 2:
					// big ol' truck bois
					if(obstacle_id >= 8 && obstacle_id <= 10) {
						isSpecial = true;
						isLeft = (((int) (Random.value * 2)) == 1);
						sceneStyle = DataController.TYPE_OBSTACLE_SPECIAL_STAMPEDE;
					} // special case
					break;
				case 4:
					// std ship
					if(obstacle_id == 5 || obstacle_id == 6) {	// aquarium special
						isSpecial = true;
						sceneStyle = DataController.TYPE_OBSTACLE_SPECIAL_SNOWBALL;

						// Placed in world space, without the row's fractional scroll and without a
						// row parent.
						obstacle = objGen.cur_obstacles_pool[obstacle_id - 1].GetObject();

						newPosition.z = -10.5f + (TorvonoEngine.groundRows * 3f);
						obstacle.transform.position = newPosition;
						obstacle.GetComponent<AutoDestroy>().side = side;
						obstacle.SetActive(true);
						obstacle.layer = 15;
					} // special case
					break;
				} // level specific
				
				if(!isSpecial) {
					obstacle = objGen.cur_obstacles_pool[obstacle_id - 1].GetObject();

					obstacle.transform.SetParent((o.transform));
					obstacle.transform.localPosition = newPosition;
					obstacle.transform.rotation = rotation;
					obstacle.GetComponent<AutoDestroy>().side = side;
					obstacle.SetActive(true);
					obstacle.layer = 15;
				} // not special case
			} // not empty

			// pin generation
			float pin_id = GroundGenerator.curPattern.Pins[GroundGenerator.patternRow, c2];
			if(pin_id > 0) {

				// The integer part of pin_id plus TYPE_PIN picks the pin kind and the fraction
				// sets the height: pin_id 1.3 gives TYPE_PIN + 1 and raises y by 0.3 * 10 + 1 = 4.
				int pinType = (int) (pin_id + DataController.TYPE_PIN);
				newPosition.y += ((pin_id - (int)pin_id) * 10) + 1;

				// object
				int r = (int) (Random.value * 1000);
				switch(pinType) {
				case DataController.TYPE_PIN_GREENIE:
					if(r > (50 + (DataController.GearEquipped == DataController.GEAR_MYSTERYMAC ? 50 : 0))) {
						pin = pinGen.pinPool[0].GetObject();
					} else if(r > 25) {
						pin = pinGen.pinPool[1].GetObject();
					} else if(r >= 15) {	// multiplier bonus
						if((TorvonoEngine.timeGenMultiplier + TorvonoEngine.delayTimeMultiplier) <= TorvonoEngine.gameTime) {
							TorvonoEngine.timeGenMultiplier = TorvonoEngine.gameTime;
							// The pool is Multiplier + 1 capped at 4: Multiplier 2 gives pool 3
							// and Multiplier 4 stays at pool 4.
							int n = (DataController.Multiplier == 4 ? 4 : (1 + DataController.Multiplier));
							pin = pinGen.pinPool[n].GetObject();
						} else {
							pin = pinGen.pinPool[0].GetObject();
						}
					} else {	// life powerup
						if((TorvonoEngine.timeGenPowerup + TorvonoEngine.delayTimePowerup) <= TorvonoEngine.gameTime) {	// powerups every 15 seconds
							TorvonoEngine.timeGenPowerup = TorvonoEngine.gameTime;
							// Within the life band, r from 4 to 14 takes pool 5 and r from 0 to 3
							// takes pool 6.
							if(r >= 4) {
								pin = pinGen.pinPool[5].GetObject();
							} else {
								pin = pinGen.pinPool[6].GetObject();
							}
						} else {	// cant get too many powerups too fast
							pin = pinGen.pinPool[0].GetObject();
						}
					}
					break;
				case DataController.TYPE_PIN_MYSTERY:
					pin = pinGen.pinPool[1].GetObject();
					break;
				default:
					pin = pinGen.pinPool[0].GetObject();
					break;
				}

				pin.transform.SetParent((o.transform));
				pin.transform.localPosition = newPosition;
				pin.transform.rotation = rotation;
				pin.GetComponent<AutoDestroy>().side = side;
				pin.SetActive(true);
				pin.layer = 15;

				// shadow
				GameObject shadow = pinGen.shadowPool.GetObject();

				// The shadow keeps the pin's x and z at a fixed height of 0.25 and is handed to
				// the pin's PinSmack.
				newPosition.y = 0.25f;
				shadow.transform.SetParent((o.transform));
				shadow.transform.localPosition = newPosition;

				shadow.GetComponent<AutoDestroy>().side = side;
				pin.GetComponent<PinSmack>().setShadow(shadow);

				shadow.SetActive(true);
				shadow.layer = 15;
			}

			// Every column gets a detail on level 1; on other levels only columns without an
			// obstacle object get one, and a level 2 stampede column counts as one of these.
			if(DataController.CurrentLevel == 1 || obstacle == null || unOccupied) {
				switch(DataController.CurrentLevel) {
				case 1:
					// details
					detail = detailGen.detailPool[0].GetObject();
					detail.transform.SetParent((o.transform));
					detail.transform.localPosition = newPosition;
					detail.transform.rotation = rotation;
					detail.GetComponent<AutoDestroy>().side = side;
					detail.SetActive(true);
					detail.layer = 15;
					break;
				case 2:
					// Level 2 puts a detail from pool 1 or 2 on about 5% of these columns; level 3
					// uses pools 2 to 7 on about 12%.
					if(Random.value * 100 < 5) {
						detail = detailGen.detailPool[(int) (Random.value * 2) + 1].GetObject();
						detail.transform.SetParent((o.transform));
						detail.transform.localPosition = newPosition;
						detail.transform.rotation = rotation;
						detail.GetComponent<AutoDestroy>().side = side;
						detail.SetActive(true);
						detail.layer = 15;
					}
					break;
				case 3:
					if(Random.value * 100 < 12) {
						detail = detailGen.detailPool[(int) (Random.value * 6) + 2].GetObject();
						detail.transform.SetParent((o.transform));
						detail.transform.localPosition = newPosition;
						detail.transform.rotation = rotation;
						detail.GetComponent<AutoDestroy>().side = side;
						detail.SetActive(true);
						detail.layer = 15;
					}
					break;
				} //DataController.CurrentLevel specific
			}
				
			// powerups
			float powerup_id = GroundGenerator.curPattern.Powerups[GroundGenerator.patternRow, c2];
			if(powerup_id > 0) {
				// As with pins, the fraction of powerup_id sets the height and the integer part
				// minus 1 picks the pool: 2.5 takes pool 1 and raises y by 6.
				newPosition.y += ((powerup_id - (int)powerup_id) * 10) + 1;
				
				// object
				powerup = powerGen.powerupPool[(int)powerup_id - 1].GetObject();
				powerup.transform.SetParent((o.transform));
				powerup.transform.localPosition = newPosition;
				powerup.transform.rotation = rotation;

				// shadow
				GameObject shadow = powerGen.shadowPool.GetObject();
				
				newPosition.y = 0.25f;
				shadow.transform.SetParent((o.transform));
				shadow.transform.localPosition = newPosition;
				shadow.GetComponent<AutoDestroy>().side = side;
				
				// The Star tag marks star powerups, whose shadow is handled by StarSmack instead of
				// PowerupSmack. Their layer is no mark: it is set to 15 below and by AutoDestroy.
				if(powerup.tag == "Star") {
					powerup.GetComponent<StarSmack>().setShadow(shadow);
				} else {
					powerup.GetComponent<PowerupSmack>().setShadow(shadow);
				}
				shadow.SetActive(true);
				
				// smack collision script
				powerup.GetComponent<AutoDestroy>().side = side;
				powerup.SetActive(true);
				powerup.layer = 15;
			}
		}
		
		// generate wall and scenery -------------
		int tmpL = 0;
		int tmpR = 0;
		// Fractional scroll as a z offset, so side scenery lines up with the row parent placed
		// above.
		Vector3 shiftPosition = (Vector3.forward * (scroll - (int)scroll));
		
		// Scene pool index for each side; -1 leaves that side empty this row. On level 1, each
		// side independently gets index 1 or 2 about 5% of the time and index 0 otherwise. Levels
		// 3 and 4 pick 0 to 2 and 0 to 3.
		switch(DataController.CurrentLevel) {
		case 1:
			// check existance of rabbit - only on stage 1
			int t1 = (int)(Random.value * 100);
			int t2 = (int)(Random.value * 100);
			if(t1 < 5) {
				tmpL = (int) (Random.value * 2) + 1;
			} else {
				tmpL = 0;
			}

			if(t2 < 5) {
				tmpR = (int) (Random.value * 2) + 1;
			} else {
				tmpR = 0;
			}
			
			break;
		case 2:							
			if(isSpecial) {
				if(sceneStyle == DataController.TYPE_OBSTACLE_SPECIAL_STAMPEDE) {					
					if(isLeft) {
						tmpL = 2;
						tmpR = -1;
					} else {
						tmpL = -1;
						tmpR = 2;
					}
				}
			} else {
				tmpL = sceneIndexPreferred;
				tmpR = sceneIndexPreferred;
			}
			break;
		case 3:
			tmpL = (int) (Random.value * 3);
			tmpR = (int) (Random.value * 3);
			break;
		case 4:
			tmpL = (int) (Random.value * 4);
			tmpR = (int) (Random.value * 4);
			break;
		default:
			tmpL = 0;
			tmpR = 0;
			break;
		}

		// should left and right be scenes?
		newPosition.z = (TorvonoEngine.groundRows * 3f) + (-10.5f);
		newPosition += shiftPosition;
		if(tmpL >= 0) {
			GameObject scene = sceneGen.sceneSetLeft_pool[tmpL].GetObject();
			
			newPosition.x = -6f;
			scene.transform.position = newPosition;
			scene.GetComponent<AutoDestroy>().side = ScrollToCamera.SCENE_LEFT;
			
			scene.SetActive(true);
			scene.layer = 15;
		}
		
		if(tmpR >= 0) {
			GameObject scene = sceneGen.sceneSetRight_pool[tmpR].GetObject();
			
			newPosition.x = 6f;
			scene.transform.position = newPosition;
			scene.GetComponent<AutoDestroy>().side = ScrollToCamera.SCENE_RIGHT;
			
			scene.SetActive(true);
			scene.layer = 15;
		}
		
	}
	
	/// <summary>
	/// Fills all 20 rows with side scenery before play starts, placing row i at z = groundRows * 3
	/// - 7.5 - 3i. Both sides use the same index: 0 on level 1, 1 on level 2, and a random 0 to 2
	/// or 0 to 3 on levels 3 and 4. On level 1, each row also gets a pooled row parent 3 units
	/// lower in z, a detail from pool 0 and two border obstacles on layer 11.
	/// </summary>
	private void GenerateScenes() {
		int sceneIndex = 0;
		newPosition.y = 0;

		for(int i=0; i<rows; i++) {
			switch(DataController.CurrentLevel) {
			case 2:
				sceneIndex = 1;
				break;
			case 3:
				sceneIndex = (int) (Random.value * 3);
				break;
			case 4:
				sceneIndex = (int) (Random.value * 4);
				break;
			}
			
			
			newPosition.z = ((TorvonoEngine.groundRows * 3f) + 3f) + (-10.5f) - (i * 3f);
			
			GameObject scene = sceneGen.sceneSetLeft_pool[sceneIndex].GetObject();
			newPosition.x = -6f;
			scene.transform.position = newPosition;
			scene.GetComponent<AutoDestroy>().side = ScrollToCamera.SCENE_LEFT;
			scene.layer = 15;
			scene.SetActive(true);
			
			GameObject scene2 = sceneGen.sceneSetRight_pool[sceneIndex].GetObject();
			newPosition.x = 6f;
			scene2.transform.position = newPosition;
			scene2.GetComponent<AutoDestroy>().side = ScrollToCamera.SCENE_RIGHT;
			scene2.layer = 15;
			scene2.SetActive(true);

			if(DataController.CurrentLevel == 1) {
			
				GameObject r = rowObjectPool.GetObject();
				
				newPosition.x = 0;
				newPosition.y = 0f;
				newPosition.z = (TorvonoEngine.groundRows * 3f) + (-10.5f) - (i * 3f);
				
				r.transform.position = newPosition;
				
				r.SetActive(true);
				
				//stage dependant objects
				switch(DataController.CurrentLevel) {
				case 1:
					GameObject obj = detailGen.detailPool[0].GetObject();
					obj.transform.SetParent((r.transform));

					newPosition.z = 0;
					obj.transform.localPosition = newPosition;
					obj.GetComponent<AutoDestroy>().side = 1;
					obj.SetActive(true);
					break;
				}

				// border violation generation for extra levels
				for(int k=-1; k < 2; k+=2) {
					// k runs -1 and then 1, so the left border takes pool 6 and the right one pool
					// 7, and collisionMap columns 0 and 2 of row i are set true.
					GameObject obj = objGen.cur_obstacles_pool[(k < 0 ? 6 : 7)].GetObject();
					newPosition.x = k * 2;
					obj.transform.SetParent((r.transform));
					obj.transform.localPosition = newPosition;
					obj.GetComponent<AutoDestroy>().side = k;
					obj.layer = 11;
					obj.SetActive(true);

					// collision for border
					collisionMap[k + 1, i] = true;
				}
			
			}
		}
	}
	
	/// <summary>
	/// Fills texData with the corners of each cell of a 4 by 4 atlas, where cell n = j * 4 + i sits
	/// at column i and row j. Corners go in the order lower-left, lower-right, upper-left,
	/// upper-right, matching a tile's vertices index, index + 1, index + 6 and index + 7. Each
	/// corner is pulled 0.00048828125 inward, so cell 0 spans about 0.00049 to 0.24951 on both
	/// axes.
	/// </summary>
	private void BuildTextureData() {
		texData = new Vector2[total_textures * 4];
		float offset = 0.000048828125f * 10;
		for(int j=0; j<4; j++) {
			for(int i=0; i<4; i++) {
				int index = (j*4 + i) * 4;
				texData[index] 		= new Vector2(((float) i) * tex_ScaleX + offset, ((float) j) * tex_ScaleY + offset);
				texData[index+1]	= new Vector2(((float) i) * tex_ScaleX + tex_ScaleX - offset, ((float) j) * tex_ScaleY + offset );
				texData[index+2]	= new Vector2(((float) i) * tex_ScaleX + offset, ((float) j)* tex_ScaleY + tex_ScaleY - offset);
				texData[index+3]	= new Vector2(((float) i) * tex_ScaleX + tex_ScaleX - offset, ((float) j) * tex_ScaleY + tex_ScaleY - offset);
			}
		}
	}
	
	/// <summary>
	/// Lays out a flat grid of 20 rows by 3 columns, with tiles 2 wide and 3 deep running from z =
	/// 60 down to 0. It sets up normals, UVs for currentTexture and two triangles per tile. An
	/// existing Mesh is reused if present. The stage material is indexed by CurrentLevel itself, so
	/// stageMaterial needs at least CurrentLevel + 1 entries.
	/// </summary>
	private void BuildMesh() {
		
		vertices = new Vector3[numVerts];
		normals = new Vector3[numVerts];
		uv = new Vector2[numVerts];
		
		// vertices ----
		float zStart = tile_height * rows;

		for(int i = 0; i < rows; i++) {
			for(int j = 0; j < columns; j++) {
				int index = 	i * (vsize_x * 2) + (j*2);
				float p = 0;
				vertices[index] 				= new Vector3((float)j * tile_width, p, zStart - ((float)i * (tile_height)));
				vertices[index+1] 				= new Vector3((float)(j+1) * tile_width, p, zStart - ((float)i * (tile_height)));
				vertices[index+vsize_x] 		= new Vector3((float)j * tile_width, p, zStart- ((float)(i+1) * (tile_height)));
				vertices[index+vsize_x+1] 		= new Vector3((float)(j+1) * tile_width, p, zStart - ((float)(i+1) * (tile_height)));
				
				normals[index] 								= Vector3.up;
				normals[index+1] 							= Vector3.up;
				normals[index+vsize_x] 						= Vector3.up;
				normals[index+vsize_x+1] 					= Vector3.up;
			}
		}
		
		// sets all tiles to the current texture
		for(int i = 0; i < rows; i++) {
			for(int j = 0; j < columns; j++) {
				int index = 	i * (vsize_x * 2) + (j*2);
				uv[index] 				= texData[currentTexture * 4];
				uv[index+1] 			= texData[(currentTexture * 4) + 1];
				uv[index+vsize_x] 		= texData[(currentTexture * 4) + 2];
				uv[index+1+vsize_x] 	= texData[(currentTexture * 4) + 3];
			}
		}
		
		//Triangles ----
		triangles = new int[rows * columns * 6];
		for(int z = 0; z < rows; z++) {
			for(int x = 0; x < columns; x++) {
				int square = z * columns + x;
				int index = z * (vsize_x * 2) + (x*2);
				// vsize_x serves as the six triangle indices each tile needs, which holds while
				// columns is 3: tile number square fills triangles[6 * square] to triangles[6 *
				// square + 5].
				int triangleOffset = square * vsize_x;
				triangles[0+triangleOffset] = index;
				triangles[1+triangleOffset] = index+1;
				triangles[2+triangleOffset] = index+vsize_x+1;
				triangles[3+triangleOffset] = index+vsize_x+1;
				triangles[4+triangleOffset] = index+vsize_x;
				triangles[5+triangleOffset] = index;
			}
		}
		
		mesh_filter = GetComponent<MeshFilter>();
		mesh_renderer = GetComponent<MeshRenderer>();
		
		// check to recycle old mesh, otherwise create a new one!
		if(mesh == null) {
			mesh = new Mesh();
		}
		
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh_filter.mesh = mesh;
		
		// material from array based on stage number
		mesh_renderer.material = stageMaterial[DataController.CurrentLevel];
	}
}
