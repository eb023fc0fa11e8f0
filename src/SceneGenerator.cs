/*
 * Picks the left and right scenery prefab sets for DataController.CurrentLevel and builds one
 * ObjectPool per prefab, all sized by one count per level. Level 0 falls back to level 1's sets.
 * Levels 1 and 5 use 10 instances per prefab, level 2 uses 15, level 3 uses 6 and level 4 uses 5.
 * For any other level the sets stay at their serialized values and the count stays 10.
 */
using UnityEngine;

public class SceneGenerator : MonoBehaviour {
	[SerializeField]
	public GameObject[] sceneObject;
	[SerializeField]
	public GameObject[] LVL_01_SceneLeft;
	[SerializeField]
	public GameObject[] LVL_01_SceneRight;
	[SerializeField]
	public GameObject[] LVL_02_SceneLeft;
	[SerializeField]
	public GameObject[] LVL_02_SceneRight;
	[SerializeField]
	public GameObject[] LVL_03_SceneLeft;
	[SerializeField]
	public GameObject[] LVL_03_SceneRight;
	[SerializeField]
	public GameObject[] LVL_04_SceneLeft;
	[SerializeField]
	public GameObject[] LVL_04_SceneRight;
	[SerializeField]
	public GameObject[] LVL_05_SceneLeft;
	[SerializeField]
	public GameObject[] LVL_05_SceneRight;
	[SerializeField]
	public GameObject[] sceneSetLeft;
	[SerializeField]
	public GameObject[] sceneSetRight;
	[SerializeField]
	public ObjectPool[] sceneSetLeft_pool;
	[SerializeField]
	public ObjectPool[] sceneSetRight_pool;
	[SerializeField]
	public static int[] TotalScenes = new int[] {1,2,1,0,0};

	void Start() {
		int count = 10;
		switch(DataController.CurrentLevel)
		{
		case 0:
		case 1:
			sceneSetLeft = LVL_01_SceneLeft;
			sceneSetRight = LVL_01_SceneRight;
			break;

		case 2:
			sceneSetLeft = LVL_02_SceneLeft;
			sceneSetRight = LVL_02_SceneRight;
			count = 15;
			break;

		case 3:
			sceneSetLeft = LVL_03_SceneLeft;
			sceneSetRight = LVL_03_SceneRight;
			count = 6;
			break;

		case 4:
			sceneSetLeft = LVL_04_SceneLeft;
			sceneSetRight = LVL_04_SceneRight;
			count = 5;
			break;
			
		case 5:
			sceneSetLeft = LVL_05_SceneLeft;
			sceneSetRight = LVL_05_SceneRight;
			break;
		}

		// Left and right pools get the same per-prefab count, and an empty set yields an empty
		// pool array.
		sceneSetLeft_pool = new ObjectPool[sceneSetLeft.Length];
		for (int i = 0; i < sceneSetLeft.Length; i++) {
			sceneSetLeft_pool[i] = new ObjectPool();
			sceneSetLeft_pool[i].Init(sceneSetLeft[i], count);
		}

		sceneSetRight_pool = new ObjectPool[sceneSetRight.Length];
		for (int i = 0; i < sceneSetRight.Length; i++) {
			sceneSetRight_pool[i] = new ObjectPool();
			sceneSetRight_pool[i].Init(sceneSetRight[i], count);
		}
	}
}
