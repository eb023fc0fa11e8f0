/*
 * Handles collecting a pin when the player's trigger (layer 9) touches it or when CapturePin is
 * called directly. Start finds the shared audio player and a scene particle object chosen by
 * pinType. CapturePin plays the sound and burst, hides the pin and its shadow, and applies the
 * reward for the pin's type: score, a multiplier, a blast or trail progress. setShadow must be
 * called before any capture, because CapturePin deactivates the shadow without checking it.
 */
using UnityEngine;
using Soomla.Store;

public class PinSmack : MonoBehaviour
{
	public int pinType;
	
	private GameObject shadow;
	private SoundPlayer soundplayer;
	public GameObject particleOBJ;
	public ParticleSystem particleBurst;
	
	void Start ()
	{
		soundplayer = GameObject.Find ("Audio").GetComponent<SoundPlayer>();
		
		// Multiplier and trail pins, and any other type, fall back to the greenie particles.
		switch(pinType)
		{
		case DataController.TYPE_PIN_GREENIE:
			particleOBJ = GameObject.Find("ParticleGreenie");
			break;
		case DataController.TYPE_PIN_MYSTERY:
			particleOBJ = GameObject.Find("ParticleMystery");
			break;
		case DataController.TYPE_PIN_BLAST:
			particleOBJ = GameObject.Find("ParticleBlast");
			break;
		default:
			particleOBJ = GameObject.Find("ParticleGreenie");
			break;
		}
		
		particleBurst = particleOBJ.GetComponent<ParticleSystem>();
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 9)
		{
			CapturePin();
		}
	}
	
	public void CapturePin ()
	{
		if (soundplayer != null)
		{
			// Start from 0.5, + 0.05 per item, up to 1.0
			soundplayer.sfx_Collect.pitch = 0.5f + 0.05f * (TorvonoEngine.collectedCount < 10 ? TorvonoEngine.collectedCount : 10f);
			if (DataController.SFXOn)
			{
				switch (pinType)
				{
				case DataController.TYPE_PIN_MYSTERY:
					soundplayer.sfx_CollectMystery.Play ();
					break;
				case DataController.TYPE_PIN_BLAST:
					soundplayer.sfx_StarBoom.Play ();
					break;
				default:
					soundplayer.sfx_Collect.Play ();
					break;
				}
			}
			
			Vector3 tempv = gameObject.transform.position;
			tempv.z -= 1f;
			particleOBJ.transform.position = tempv;
			particleBurst.Play ();
			// collectedTime and collectedCount change only when the audio player was found. So the
			// collect pitch rises only in that case.
			TorvonoEngine.collectedTime = 0f;
			TorvonoEngine.collectedCount++;
		}
		else
		{
			Debug.Log ("Unable to play Pin Collect sound. IT IS NULL!");
		}
		
		gameObject.SetActive (false);
		
		switch (pinType)
		{
		case DataController.TYPE_PIN_GREENIE:
			// A greenie is worth 5 times the current multiplier; under x3 that is 15.
			TorvonoEngine.score += 5 * DataController.Multiplier;
			TorvonoEngine.collectedGreenies++;
			StatTracker.setGreeniesCaptured(StatTracker.getGreeniesCaptured() + 1);
			break;
		case DataController.TYPE_PIN_MYSTERY:
			// Lane for the popup text: negative x gives 0, exactly 0 gives 1, positive x gives 2.
			int laneTextIndex = (transform.position.x < 0 ? 0 : (transform.position.x == 0 ? 1 : 2));
			
			// The bonus runs from 5 to 50 in steps of 5, or 55 if Random.value is exactly 1. For
			// example, 0.37 gives 3 × 5 + 5 = 20, then that is multiplied by Multiplier.
			int mysteryMod = 5 + (int)(Random.value*10)*5;
			DataController.torvonoEngine.MysteryLaneText[laneTextIndex].GetComponent<MysteryTextPopup>().Pop(mysteryMod * DataController.Multiplier);
			TorvonoEngine.score += mysteryMod * DataController.Multiplier;
			TorvonoEngine.collectedMysteries++;
			StatTracker.setMysteriesCaptured(StatTracker.getMysteriesCaptured() + 1);
			break;
		case DataController.TYPE_PIN_MULTIPLY_2:
			// Each multiplier pin sets the multiplier and its label, starts its timer from
			// gameTime, and shows the time bar at 10.
			DataController.Multiplier = 2;
			DataController.torvonoEngine.MultiplierText.text = "x2";
			TorvonoEngine.multiplierTime = TorvonoEngine.gameTime;
			DataController.torvonoEngine.MultiplierTimeBar.gameObject.SetActive(true);
			DataController.torvonoEngine.MultiplierTimeBar.value = 10f;
			break;
		case DataController.TYPE_PIN_MULTIPLY_3:
			DataController.Multiplier = 3;
			DataController.torvonoEngine.MultiplierText.text = "x3";
			TorvonoEngine.multiplierTime = TorvonoEngine.gameTime;
			DataController.torvonoEngine.MultiplierTimeBar.gameObject.SetActive(true);
			DataController.torvonoEngine.MultiplierTimeBar.value = 10f;
			break;
		case DataController.TYPE_PIN_MULTIPLY_4:
			DataController.Multiplier = 4;
			DataController.torvonoEngine.MultiplierText.text = "x4";
			TorvonoEngine.multiplierTime = TorvonoEngine.gameTime;
			DataController.torvonoEngine.MultiplierTimeBar.gameObject.SetActive(true);
			DataController.torvonoEngine.MultiplierTimeBar.value = 10f;
			break;
		case DataController.TYPE_PIN_BLAST:
			DataController.torvonoEngine.StartBlast(this);
			StatTracker.setBlastCapsCaptured(StatTracker.getBlastCapsCaptured() + 1);
			break;
		case DataController.TYPE_PIN_TRAIL:
			CaptureTrail();
			break;
		}
		
		DataController.scoreIsCurrent = false;
		// pinType minus 201 is the slot in PinsCollected, so type 201 counts in slot 0.
		DataController.PinsCollected[pinType - 201]++;
		
		shadow.SetActive(false);
	}

	private void CaptureTrail()
	{
		DataController.capturedTrails++;
		StatTracker.setTrailsCaptured(StatTracker.getTrailsCaptured() + 1);
		if (soundplayer != null && DataController.SFXOn)
			soundplayer.sfx_CollectTrail.Play();
		// The counter notification shows progress as "n / 5".
		RZ_Notification.Add(DataController.NOTIFY_COUNTER_TRAILS, DataController.capturedTrails.ToString() + " / 5");
		// On the fifth trail the player gets one star through the store inventory and the server.
		// The star balance is shown, the count goes back to 0, and the trail and star stats each
		// go up by one.
		if(DataController.capturedTrails >= 5)
		{
			StoreInventory.GiveItem("id_currency_star", 1);
			DataController.Server_Stars_Add(1);
			RZ_Notification.Add(DataController.NOTIFY_COUNTER_STARS, "x " + StoreInventory.GetItemBalance("id_currency_star").ToString());
			DataController.capturedTrails = 0;
			StatTracker.setCompletedTrails(StatTracker.getCompletedTrails() + 1);
			StatTracker.setStarsCaptured(StatTracker.getStarsCaptured() + 1);
		}
	}
	
	public void setShadow (GameObject newShadow)
	{
		shadow = newShadow;
	}
}
