/*
 * Spawns one pooled beast the first frame this object's z drops below 13, copying its position and
 * side; the generator is looked up once and cached statically.
 */
using UnityEngine;

public class StampedeController : MonoBehaviour {

    private int side;
    private bool hasLaunched;
    private static ObstacleGenerator objGen;

    void OnEnable() {
        // Cleared on each enable, so a re-enabled object can launch again.
        hasLaunched = false;
        side = gameObject.GetComponent<ScrollToCamera>().side;
        if (objGen == null) {
            objGen = GameObject.Find("Generators").GetComponent<ObstacleGenerator>();
        }
    }

    void Update() {
        Vector3 pos = transform.position;
		if(!hasLaunched && pos.z < 13) {
            hasLaunched = true;
            // Random.value can return 1, so the index is held at 9: one of the pool slots 7 to 9.
            GameObject beast = objGen.cur_obstacles_pool[Mathf.Min((int)(Random.value * 3), 2) + 7].GetObject();
            beast.transform.position = pos;
            // Sides below SCENE_RIGHT turn the beast 180 degrees around y.
            beast.transform.rotation = Quaternion.Euler(0, side < ScrollToCamera.SCENE_RIGHT? 180 : 0, 0);
            beast.GetComponent<ScrollToCamera>().side = side;
            beast.SetActive(true);
            beast.layer = 15;
		}
	}

}
