/*
 * Handles collecting a star, either when it touches an object on layer 9 or when its z position
 * reaches 0. Capture hides the star and its shadow, plays a burst and a sound, and grants one star
 * currency. It also refills the battery and advances the sub-level, which may unlock the next
 * stage and picks the next preferred scene. The particle and engine references are static, so all
 * stars share them.
 */
using UnityEngine;
using Soomla.Store;
public class StarSmack : MonoBehaviour {
	SoundPlayer soundplayer;
	GameObject shadow;
	/// <summary>
	/// Each instance's Start reassigns these shared references to the same scene objects.
	/// </summary>
	static GameObject particleOBJ;
	static ParticleSystem particleBurst;
	static TorvonoEngine zEngine;
	// Use this for initialization
	void Start () {
			soundplayer = GameObject.Find ("Audio").GetComponent<SoundPlayer> ();

			particleOBJ = GameObject.Find ("ParticleStar");
			particleBurst = particleOBJ.GetComponent<ParticleSystem>();
			zEngine = GameObject.Find("TorvonoEngine").GetComponent<TorvonoEngine>();
	}
	void OnEnable(){
		gameObject.layer=18;//With HDR on, we want to make sure that stars do not use final post process.

	}
	void Update(){
		if (gameObject.activeInHierarchy) {
			if(gameObject.transform.position.z<=0f){
				CaptureStar();
			}
		}

	}
	/// <summary>
	/// Layer 9 is the only layer that triggers a capture.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == 9) {
				CaptureStar ();
		}
	}
	void CaptureStar(){
		if (soundplayer != null) {
			if(DataController.SFXOn){
			soundplayer.sfx_StarBoom.Play ();
			}
		} else {
			Debug.Log("Unable to play Star sound. IT IS NULL!");
		}
		gameObject.SetActive (false);
		// The shadow comes from setShadow, so the spawner must call it before the star can be
		// captured.
		shadow.SetActive(false);
		gameObject.layer=18;//With HDR on, we want to make sure that stars do not use final post process.
		Vector3 particleLocation = gameObject.transform.position;
		// The burst is placed one unit closer in z than the star.
		particleLocation.z--;
		particleOBJ.transform.position=particleLocation;
		particleBurst.Play();
		StoreInventory.GiveItem ("id_currency_star", 1);
		DataController.Server_Stars_Add(1);
		TorvonoEngine.collectedStars++;
		StatTracker.setStarsCaptured((StatTracker.getStarsCaptured()+1));
		RZ_Notification.Add(DataController.NOTIFY_COUNTER_STARS, "x "+StoreInventory.GetItemBalance("id_currency_star").ToString());

		// Equipping the battery gear raises the refill by 10 per unlock level, so level 2 gives 80
		// instead of 60.
		DataController.BatteryCharge = DataController.GearEquipped == DataController.GEAR_BATTERY ? 60f + 10f * DataController.GearUnlocked[DataController.GEAR_BATTERY] : 60f;
		if (DataController.CurrentSubLevel < 5) {
			if (DataController.CurrentSubLevel == 1){
				TorvonoEngine.curveStartTime = TorvonoEngine.gameTime;
				// With sub-level 1, this gives a curve lasting 5 to 15 seconds, ending at an angle
				// between -60 and 60.
				TorvonoEngine.curveLengthTime = 6f+Random.value*10f-DataController.CurrentSubLevel;
				TorvonoEngine.curveValStart=0f;
				TorvonoEngine.curveValEnd=Random.value*120f-60f;

			}
			DataController.CurrentSubLevel++;
			DataController.PatternCount=0;
			DataController.displayStageText = true;
			DataController.stageTextStart = Time.time;
		} else{//SubLevel is 5
			// Sub-levels above 5 skip the unlock check and only keep advancing.
			if(DataController.CurrentSubLevel == 5){
				DataController.StageJustBeat = DataController.CurrentLevel;
				// A stage can unlock the next one only if it is at least the current unlock count.
				// The count is capped at 4.
				if(DataController.StageJustBeat >=DataController.StagesUnlocked){
					DataController.StagesUnlocked++;
					if(DataController.StagesUnlocked>4){
						DataController.StagesUnlocked = 4;//WE BEAT THE GAME!
					}
					else{
						// The notice names the stage just unlocked.
						int nextStageIndex = DataController.StagesUnlocked;
						RZ_Notification.Add(DataController.NOTIFY_TEXT_TOP, "Stage "+nextStageIndex.ToString() + " - "+DataController.StageLabels[nextStageIndex]+" is now unlocked!");
					}
					DataController.SaveData();
				}
			}
			DataController.CurrentSubLevel++;
			DataController.PatternCount=0;
			DataController.displayStageText = true;
			DataController.stageTextStart = Time.time;
		}
		switch(DataController.CurrentLevel){
			case 2:{

				// Level 2 has a 30% chance of scene 3 or 4, and otherwise uses scene 1.
				FieldRenderer.sceneIndexPreferred  = (Random.value*100f < 30f) ? (int)(Random.value*2f)+3: 1;
				break;
			}
			default:
			{
				FieldRenderer.sceneIndexPreferred  = 0;
				break;
			}
		}
	}
	/// <summary>
	/// Stores the shadow object that CaptureStar hides together with the star.
	/// </summary>
	public void setShadow(GameObject newShadow){
		shadow = newShadow;
	}
}
