/*
 * Builds one ObjectPool per detail prefab when the scene starts; the current level decides each
 * pool's size and whether that pool is built at all.
 */
using UnityEngine;
public class GroundDetailGenerator : MonoBehaviour {

    public GameObject[] detailObject;

    public ObjectPool[] detailPool;


    void Start() {
        detailPool = new ObjectPool[detailObject.Length];
        int poolSize=10;
        for (int i = 0; i < detailObject.Length; i++) {
            switch (i) {
                case 0:
                case 8:
                    poolSize = 25;
                    break;
                default:
                    poolSize = 4;
                    break;
            }
            // Slots 0 and 8 hold 25 objects and are pooled only on level 1 or lower, and slot 1 (4
            // objects) only on level 2; a skipped slot stays null in detailPool.
            bool init = true;
            if (i == 0 || i == 8) {               
                if (DataController.CurrentLevel > 1) {
                    init = false;
                }
            }
            if (i == 1&& DataController.CurrentLevel != 2) {
                init = false;
            }
            if (init) {
                detailPool[i] = new ObjectPool();
                detailPool[i].Init(detailObject[i], poolSize);
            }
        }
    }
}
