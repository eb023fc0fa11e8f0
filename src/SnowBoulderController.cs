/*
 * Animates a boulder whose height follows its parent, with a shadow that shrinks as it rises.
 * OnEnable resets it to height 0 and draws a random distance. Update sets its local height to the
 * parent's world z minus that distance. When that value drops below 0, it clamps to the ground,
 * plays the crash particles and sound once, and from then on keeps the particles 1 unit ahead of
 * the parent in z.
 */
using UnityEngine;

public class SnowBoulderController : MonoBehaviour {
	public int boulderType;
	private GameObject parentObject, shadowObject;
	private Vector3 boulderPosition, shadowScale;
	private float shadowMaxSize;
	private bool isFalling;
	private float distanceFromPlayer;

	private ParticleSystem rollingSnowBits;
	private AudioSource sfx_Crash;
	
	// Use this for initialization
	void Start () {
		parentObject = transform.parent.gameObject;
		shadowObject = parentObject.transform.GetChild (0).gameObject;
		shadowScale = shadowObject.transform.localScale;
		rollingSnowBits = GameObject.Find ("ParticleBoulderCrash").GetComponent <ParticleSystem> ();
		sfx_Crash = GetComponent <AudioSource> ();
	}
	
	void OnEnable () {
		Vector3 thisPosition = transform.localPosition;
		thisPosition.y = 0;
		transform.localPosition = thisPosition;
		boulderPosition = thisPosition;
		isFalling = true;
		// The distance is a random 0 to 15 minus half the sublevel, clamped at 0. At sublevel 10
		// the range is -5 to 10, so a third of draws give 0.
		distanceFromPlayer = (Random.value * 15f)  - (DataController.CurrentSubLevel / 2f);
		if (distanceFromPlayer < 0f) {
			distanceFromPlayer = 0f;
		}
		shadowMaxSize = (boulderType == DataController.TYPE_BOULDER_LARGE ? 4 : 2);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 playerPosition = parentObject.transform.position;
		
		// move the boulder up or down
		if (isFalling) {
			boulderPosition.y = playerPosition.z - distanceFromPlayer;
			if (boulderPosition.y < 0) {
				boulderPosition.y = 0;
				
				rollingSnowBits.transform.position = playerPosition;
				rollingSnowBits.Play ();
				
				sfx_Crash.Play ();
				
				isFalling = false;
			}
		} else {
			Vector3 tempPos = playerPosition;
			tempPos.z += 1f;
			rollingSnowBits.transform.position = tempPos;
		}
		
		transform.localPosition = boulderPosition;
		
		// scale the shadow
		float shadowSize = shadowMaxSize - (shadowMaxSize / 200) * boulderPosition.y;
		shadowScale.x = shadowSize;
		shadowScale.z = shadowSize;
		shadowObject.transform.localScale = shadowScale;
	}
}
