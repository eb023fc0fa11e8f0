/*
 * Spins the object about its vertical axis at 200 degrees per second, with a phase set by when it
 * was last enabled.
 */
using UnityEngine;

public class Hover : MonoBehaviour {
	private const float TAU = 2 * Mathf.PI;
	public float hoverDistance;
	public long hoverTime;
	public bool alive = true;
	public float height;

	private float timeBorn;
	private Vector3 offset;

	private void Start() {
	}

	void Awake() {
	}

	void OnEnable() {
		timeBorn = Time.time;
	}

	void Update() {
		// The angle is truncated to whole degrees and wrapped to 0–359; e.g. timeBorn 3 and
		// Time.time 1 give (1+1)*200 = 400, so 40.
		gameObject.transform.rotation = Quaternion.Euler(0, (int)((timeBorn/3.0f + Time.time) * 200)%360, 0);
	}
}
