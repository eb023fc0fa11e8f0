/*
 * Builds one ObjectPool per obstacle prefab when the component starts, for the current level only,
 * and exposes that level's array through cur_obstacles_pool. DataController.CurrentLevel picks the
 * prefab array, with level 0 handled as level 1. A level outside 0–5 builds nothing and leaves
 * cur_obstacles_pool at its serialized value. Some prefab indices get an explicit pool count and
 * the rest use Init's default, so reordering a level's prefabs in the inspector changes which
 * prefab gets the larger pool.
 */
using UnityEngine;

public class ObstacleGenerator : MonoBehaviour {
	[SerializeField]
	public GameObject[] LVL01_obstacles;
	[SerializeField]
	public GameObject[] LVL02_obstacles;
	[SerializeField]
	public GameObject[] LVL03_obstacles;
	[SerializeField]
	public GameObject[] LVL04_obstacles;
	[SerializeField]
	public GameObject[] LVL05_obstacles;
	[SerializeField]
	public ObjectPool[] LVL01_obstacles_pool;
	[SerializeField]
	public ObjectPool[] LVL02_obstacles_pool;
	[SerializeField]
	public ObjectPool[] LVL03_obstacles_pool;
	[SerializeField]
	public ObjectPool[] LVL04_obstacles_pool;
	[SerializeField]
	public ObjectPool[] LVL05_obstacles_pool;
	[SerializeField]
	public ObjectPool[] cur_obstacles_pool;

	/// <summary>
	/// Any reader of cur_obstacles_pool depends on this having run, because the pool arrays are
	/// replaced here.
	/// </summary>
	void Start() {

		switch(DataController.CurrentLevel)
		{
		case 0:
		case 1:
			LVL01_obstacles_pool = new ObjectPool[LVL01_obstacles.Length];
			for (int i = 0; i < LVL01_obstacles.Length; i++) {
				LVL01_obstacles_pool[i] = new ObjectPool();
				switch(i)
				{
				// Level 1 gives index 1 four instances and indices 2 and 5 three each; an array
				// shorter than six never reaches the higher cases.
				case 1: LVL01_obstacles_pool[i].Init(LVL01_obstacles[i], 4); break;
				case 2: LVL01_obstacles_pool[i].Init(LVL01_obstacles[i], 3); break;
				case 5: LVL01_obstacles_pool[i].Init(LVL01_obstacles[i], 3); break;
				default: LVL01_obstacles_pool[i].Init(LVL01_obstacles[i]); break;
				}
			}
			cur_obstacles_pool = LVL01_obstacles_pool;
			break;

		case 2:
			LVL02_obstacles_pool = new ObjectPool[LVL02_obstacles.Length];
			for (int i = 0; i < LVL02_obstacles.Length; i++) {
				LVL02_obstacles_pool[i] = new ObjectPool();
				switch(i)
				{
				case 3: LVL02_obstacles_pool[i].Init(LVL02_obstacles[i], 3); break;
				// Level 2 gives index 3 three instances and indices 4, 7, 8 and 9 two each.
				case 4: case 7: case 8: case 9: LVL02_obstacles_pool[i].Init(LVL02_obstacles[i], 2); break;
				default: LVL02_obstacles_pool[i].Init(LVL02_obstacles[i]); break;
				}
			}
			cur_obstacles_pool = LVL02_obstacles_pool;
			break;

		case 3:
			LVL03_obstacles_pool = new ObjectPool[LVL03_obstacles.Length];
			for (int i = 0; i < LVL03_obstacles.Length; i++) {
				LVL03_obstacles_pool[i] = new ObjectPool();
				switch(i)
				{
				case 2: LVL03_obstacles_pool[i].Init(LVL03_obstacles[i], 3); break;
				case 3: LVL03_obstacles_pool[i].Init(LVL03_obstacles[i], 4); break;
				default: LVL03_obstacles_pool[i].Init(LVL03_obstacles[i]); break;
				}
			}
			cur_obstacles_pool = LVL03_obstacles_pool;
			
			break;

		case 4:
			LVL04_obstacles_pool = new ObjectPool[LVL04_obstacles.Length];
			for (int i = 0; i < LVL04_obstacles.Length; i++) {
				LVL04_obstacles_pool[i] = new ObjectPool();
				switch(i)
				{
				// Level 4 gives indices 5 and 6 two instances each.
				case 5: case 6: LVL04_obstacles_pool[i].Init(LVL04_obstacles[i], 2); break;
				default: LVL04_obstacles_pool[i].Init(LVL04_obstacles[i]); break;
				}
			}
			cur_obstacles_pool = LVL04_obstacles_pool;
			break;

		case 5:
			LVL05_obstacles_pool = new ObjectPool[LVL05_obstacles.Length];
			for (int i = 0; i < LVL05_obstacles.Length; i++) {
				LVL05_obstacles_pool[i] = new ObjectPool();
				// Level 5 uses Init's default count for every prefab.
				LVL05_obstacles_pool[i].Init(LVL05_obstacles[i]);
			}
			cur_obstacles_pool = LVL05_obstacles_pool;
			break;
		}
	}
}
