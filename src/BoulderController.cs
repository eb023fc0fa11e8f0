/*
 * Drops a boulder from a height of 200 onto the parent object's position and scales its shadow as
 * it falls. OnEnable resets the drop each time the object is enabled, and Update moves it through
 * three phases. Until TorvonoEngine.hasSmacked is set, height tracks the parent's z. After that it
 * falls at a fixed rate. On landing it plays smoke and a crash sound once.
 */
using UnityEngine;

public class BoulderController : MonoBehaviour {

	public int boulderType;
	GameObject parentObject;
	GameObject shadowObject;
	Vector3 boulderPosition;
	Vector3 shadowScale;
	float shadowMaxSize;
	bool isFalling,
		isFreeFalling;
	float distanceFromPlayer;
	ParticleSystem boulderCrashSmoke;
	AudioSource sfx_Crash;

	// Use this for initialization
	void Start () {
		parentObject = transform.parent.gameObject;
		shadowObject = parentObject.transform.GetChild(0).gameObject;
		shadowScale = shadowObject.transform.localScale;
		boulderCrashSmoke = GameObject.Find("ParticleBoulderCrash").GetComponent<ParticleSystem>();
		sfx_Crash = GetComponent<AudioSource>();
	}
	void OnEnable(){
		Vector3 tempPosition = transform.localPosition;
		tempPosition.y = 200f;
		transform.localPosition = tempPosition;
		boulderPosition = tempPosition;
		isFalling = true;
		isFreeFalling = false;
		// Random offset of 0 to 15, reduced by half the sub-level and clamped at 0. For example, a
		// random value of 0.2 at sub-level 4 gives 3 - 2 = 1.
		distanceFromPlayer = (Random.value*15f)-DataController.CurrentSubLevel/2f;
		if(distanceFromPlayer<0f){
			distanceFromPlayer=0f;
		}
		shadowMaxSize = (boulderType==DataController.TYPE_BOULDER_LARGE)?4f:2f;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 playerPos = parentObject.transform.position;
		if (isFalling) {
			if(TorvonoEngine.hasSmacked){
				isFreeFalling = true;
			}
			if(isFreeFalling && !DataController.isPaused){
				boulderPosition.y-=(Time.unscaledDeltaTime*14f);
			}else if(!isFreeFalling){
				// Until then it tracks the player's z, so it hangs a set distance ahead. A pause
				// holds a free-falling boulder where it is.
				boulderPosition.y = playerPos.z-distanceFromPlayer;
				
			}
			
			// Landing clamps to the ground and clears isFalling, so smoke and sound fire only once
			// per enable.
			if(boulderPosition.y<0f){
				boulderPosition.y = 0f;
				boulderCrashSmoke.transform.position = playerPos;
				boulderCrashSmoke.Play();
				sfx_Crash.Play();
				isFalling=false;
			}
		}else{
			// After landing, the smoke emitter keeps following one unit ahead of the parent in z.
			Vector3 distancePosition=playerPos;
			distancePosition.z+=1f;
			boulderCrashSmoke.transform.position = distancePosition;
		}
		transform.localPosition = boulderPosition;
						
		// The shadow grows linearly as the boulder drops. For a large boulder (max 4), a height of
		// 200 gives 0, 100 gives 2 and 0 gives 4.
		float shadowSize = shadowMaxSize-(shadowMaxSize/200f)*boulderPosition.y;
		shadowScale.x = shadowSize;
		shadowScale.z = shadowSize;
		shadowObject.transform.localScale = shadowScale;
	}
}
