/*
 * Carries a blast object along the track curve while the game is not paused, and deactivates it
 * once it passes z 30. Its trigger acts on the AutoDestroy layer of whatever it touches: pins are
 * captured, obstacles explode, batteries are collected and layer-17 objects are switched off.
 * OnEnable must set the shared curve scale before Update samples the curve.
 */
using UnityEngine;
using System;

public class ScrollBlastAwayFromCamera : MonoBehaviour {
	public const int LEFT = -1;
	public const int CENTER = 0;
	public const int RIGHT = 1;
	
	private Rigidbody rb;
	private float startTime;
	private Renderer _renderer;
	private Color _color;
	public int side;
	public int selfLayer;
	public Vector3 point;
	public Vector3 anglePoint;
	public Vector3 objPos;

	private float sideScaler = 2;

	/// <summary>
	/// This is the curve parameter per unit of z, shared by every instance; e.g. tile_height 2 and
	/// rows 10 give 0.05.
	/// </summary>
	private static float curveTileUnit = 0;

	void OnEnable () {
		//reset the time
		//dirty hardcode but hey its a game jam :P
		curveTileUnit = 1.0f / (FieldRenderer.tile_height * FieldRenderer.rows);
		startTime = Time.time;
	}

	void OnTriggerEnter(Collider other) {
		GameObject obj = other.gameObject;
		
		AutoDestroy ad = obj.GetComponent<AutoDestroy>();
		// Objects without AutoDestroy count as layer 0 and are ignored.
		int layer = 0;
		if (ad != null) {
			layer = ad.selfLayer;
		}
		
		switch(layer)
		{
		case 0:
			break;

		case 14:
			obj.GetComponent<PinSmack>().CapturePin();
			break;
			
		case 11:
			obj.GetComponent<ObstacleSmack>().Explode(false);
			break;
			
		case 13:
			break;
			
		case 16:
			// On layer 16 only objects whose name contains "Battery_" are collected; other
			// powerups pass through.
			if (obj.name.Contains("Battery_")) {
				obj.GetComponent<PowerupSmack>().Collect(true);
			}
			break;
			
		case 20:
			break;

		case 21:
			break;

		case 15:
			break;
			
		case 17:
			obj.SetActive(false);
			break;

		default:
			break;
		}
	}

	// Update is called once per frame
	void Update () {
		if (!DataController.isPaused)
		{
			Transform C = transform;
	
			objPos = C.position;
			// Subtracting -18 moves the object forward by 18 units per second, ignoring
			// TorvonoEngine.speed.
			objPos.z -= -18.0f * Time.deltaTime;
			// The curve is sampled 1.5 z units behind the object, so at z 10 the parameter is
			// curveTileUnit * 8.5.
			Vector3 mid = BezierCurve.GetPointCenter(curveTileUnit * objPos.z - curveTileUnit * 1.5f);
			
			//bezier curve
			float xBez = mid.x;
			if (float.IsNaN(xBez)) {
				xBez = 0;
			}

			float angle = MathController.Atan2(xBez, mid.z);
			// side (-1, 0 or 1) times sideScaler 2 sets the lane offset across the curve, so
			// CENTER stays on the curve itself.
			float deltaside = MathController.Cos(angle) * sideScaler * side;
			objPos.x = xBez + deltaside;
			C.rotation = Quaternion.Euler(0, angle * 2, 0);
			
			C.position = objPos;
	
			if (C.position.z > 30) {
				base.gameObject.SetActive(false);
			}
		}
	}
}
