/*
 * Moves pooled track objects toward the camera each unpaused frame and bends their x position onto
 * the track's Bezier curve, offset by lane. Init reads the object's tag to set its layer number,
 * lane spacing and whether it keeps its own rotation. OnEnable runs Init on the first enable,
 * because OnEnable comes before Start, and then takes the lane from the sign of x at spawn time.
 * Stampedes also drift sideways over time, and snow boulders move on unscaled time while rolling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScrollToCamera : MonoBehaviour {
	public const int SCENE_LEFT = -2; //SpecialcaseOnly
	public const int LEFT = -1;
	public const int CENTER = 0;
	public const int RIGHT = 1;
	public const int SCENE_RIGHT = 2; //SpecialcaseOnly
	
	private Rigidbody rb;
	private float startTime;
	private Renderer _renderer;
	private Color _color;
	private float sideScaler;
	public int side;
	private bool selfRotate;
	public int selfLayer;
	private bool isObject;
	private float direction;
	public int index;
	public Vector3 point;
	public Vector3 anglePoint;
	public Vector3 objPos;

	private static float curveTileUnit = 0;

	private static Dictionary<string, int> bk;

	void Start() {
		Init();
	}

	void OnEnable () {
		// sideScaler is 0 only before Init has run, so this check catches the first enable.
		if (sideScaler == 0) {
			Init();
		}
		//reset the time
		if (isObject) {
			// Objects get three lanes by the sign of x; scenery gets only the two outer sides, so
			// scenery at exactly x 0 counts as SCENE_RIGHT.
			side = transform.position.x < 0 ? LEFT : transform.position.x > 0 ? RIGHT : CENTER;
		} else {
			side = transform.position.x < 0 ? SCENE_LEFT : SCENE_RIGHT;
		}
		// Negative sides drift toward +x, and all others, CENTER included, drift toward -x.
		direction = side < 0 ? 1 : -1;
		startTime = Time.time;
	}

	private void Init() {
		//dirty hardcode but hey its a game jam :P
		curveTileUnit = 1.0f / (FieldRenderer.tile_height * FieldRenderer.rows);
		sideScaler = 2;
		// A tag not listed here leaves selfLayer, isObject and selfRotate unchanged; selfRotate is
		// only ever set for SceneBlock, Pin and SnowBoulder.
		switch (tag) {
			case "SceneBlock":
				selfLayer = 12;
				selfRotate = false;
				isObject = false;
				sideScaler = 3;
				break;
			case "Pin":
				selfLayer = 14;
				selfRotate = true;
				isObject = true;
				break;
			case "Ground":
				selfLayer = 8;
				isObject = true;
				break;
			case "Obstacle":
				selfLayer = 11;
				isObject = true;
				break;
			case "Shadow":
				selfLayer = 13;
				isObject = true;
				break;
			case "Powerup":
				selfLayer = 16;
				isObject = true;
				break;
			case "Spring":
				selfLayer = 17;
				isObject = true;
				break;
			case "Star":
				selfLayer = 18;
				isObject = true;
				break;
			case "Stampede":
				selfLayer = 19;
				isObject = false;
				break;
			case "Poop":
				selfLayer = 20;
				isObject = true;
				break;
			case "Boulder":
				selfLayer = 21;
				isObject = true;
				// Small boulders keep a spacing of 2 and others use 1.3.
				sideScaler = name.Contains("_SMALL") ? 2 : 1.3f;
				break;
			case "Ground_Detail":
				selfLayer = 22;
				isObject = true;
				break;
			case "SnowBoulder":
				selfLayer = 24;
				isObject = true;
				selfRotate = true;
				break;
		}
	}

	void Update() {
		if (!DataController.isPaused) {
			Transform C = transform;
	
			objPos = C.position;
			if (selfLayer == 24) {
				// Snow boulders ignore timeScale and advance z by the world speed minus 8 units
				// per second.
				objPos.z += TorvonoEngine.speed.z * Time.unscaledDeltaTime - 8.0f * Time.unscaledDeltaTime;
				C.GetChild(0).rotation = Quaternion.Euler(Time.unscaledTime * -150, 0, 0);
			} else {
				objPos += TorvonoEngine.speed * Time.deltaTime;
			}
			Vector3 mid = BezierCurve.GetPointCenter(curveTileUnit * objPos.z - curveTileUnit * 1.5f);
	
			
			//bezier curve
			float xBez = mid.x;
			if (float.IsNaN(xBez)) {
				xBez = 0;
			}
			float angle = MathController.Atan2(xBez, mid.z);
			// Scenery at side ±2 with spacing 3 sits 6·cos(angle) from the curve, and objects at
			// ±1 with spacing 2 sit 2·cos(angle) from it.
			float deltaside = MathController.Cos(angle) * sideScaler * side;
			if (selfLayer != 19) {
				objPos.x = xBez + deltaside;
				if (!selfRotate) {
					C.rotation = Quaternion.Euler(0, angle * 2, 0);
				}
			}
			else { //stampede
				// A stampede slides 5 units per second in its direction from the moment it is
				// enabled; e.g. 2 s after spawning on the left it sits 10 units to the right of
				// its lane.
				objPos.x = xBez + deltaside + direction * (Time.time - startTime) * 5;
				// This adds 0 degrees when heading toward +x and 180 when heading toward -x.
				C.rotation = Quaternion.Euler(0, angle * 2 + (90 - 90 * direction), 0);
			}
	
			C.position = objPos;
		}
	}
}
