using UnityEngine;
using System;

public class SwarmCenter : MonoBehaviour {
	public float speed;
	// Use this for initialization
	void Start () {
		// Sets a random starting yaw, then turns at speed degrees per second about local y.
		transform.Rotate (new Vector3 (0, UnityEngine.Random.Range(0,360.0f), 0));
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate (new Vector3 (0, speed * Time.deltaTime, 0));
	}
}
