using UnityEngine;

public class ScrollGroundToCamera : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Unlike the other scrollers, this keeps moving while DataController.isPaused is set.
		Vector3 pos = gameObject.transform.position;
		pos += TorvonoEngine.speed * Time.deltaTime;
		gameObject.transform.position = pos;
	}
}
