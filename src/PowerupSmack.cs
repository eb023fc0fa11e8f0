/*
 * Collects a battery powerup on contact with the player's trigger (layer 9) or when Collect is
 * called. Start works out the size from the clone's object name. Collect plays the charge sound
 * and adds charge unless destroyed is true. It then moves and fires the battery particles and
 * hides the powerup and its shadow, which setShadow must have supplied.
 */
using UnityEngine;

public class PowerupSmack : MonoBehaviour
{
	public const int POWERUP_BATTERY_SMALL = 1;
	public const int POWERUP_BATTERY_REG = 2;
	public const int POWERUP_BATTERY_LARGE = 3;
	
	private SoundPlayer soundplayer;
	private GameObject shadow;
	
	private GameObject particleOBJ;
	private ParticleSystem particleBurst;
	
	private static TorvonoEngine zEngine;
	
	private int powerupType;

	void Start ()
	{
		soundplayer = GameObject.Find ("Audio").GetComponent<SoundPlayer>();
		zEngine = GameObject.Find("TorvonoEngine").GetComponent<TorvonoEngine>();
		
		// A name that matches none of the cases leaves powerupType at 0, which still passes the
		// battery checks below.
		switch (name)
		{
		case "Battery_SMALL(Clone)":
			powerupType = POWERUP_BATTERY_SMALL;
			break;
		case "Battery_REG(Clone)":
			powerupType = POWERUP_BATTERY_REG;
			break;
		case "Battery_LARGE(Clone)":
			powerupType = POWERUP_BATTERY_LARGE;
			break;
		}
		
		if (powerupType <= POWERUP_BATTERY_LARGE)
		{
			particleOBJ = GameObject.Find("ParticleBattery");
			particleBurst = particleOBJ.GetComponent<ParticleSystem>();
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 9)
		{
			Collect(false);
		}
	}
	
	public void Collect (bool destroyed)
	{
		if (soundplayer != null)
		{
			if (powerupType <= POWERUP_BATTERY_LARGE)
			{
				if (DataController.SFXOn)
				{
					soundplayer.sfx_BatteryCharge.Play();
				}
				
				// destroyed = true skips the charge but still plays the sound and particles.
				if (!destroyed)
				{
					// Charge adds 5 per size: small 5, regular 10, large 15.
					DataController.BatteryCharge += (5f * powerupType);
					// The cap is 60, or with the battery gear equipped, 60 plus 10 per unlock
					// level; level 2 gives 80.
					float batteryMax = (DataController.GearEquipped == DataController.GEAR_BATTERY) ? (60f + 10f*DataController.GearUnlocked[DataController.GEAR_BATTERY]) : 60f;
					if (DataController.BatteryCharge > (batteryMax)) {
						DataController.BatteryCharge = batteryMax;
					}
				}
				
				Vector3 tempv = gameObject.transform.position;
				tempv.z -= 1f;
				particleOBJ.transform.position = tempv;
				particleBurst.Play ();
			}
		}
		else
		{
			Debug.Log ("Unable to play Powerup sound. IT IS NULL!");
		}
		
		gameObject.SetActive (false);
		
		DataController.scoreIsCurrent = false;
		shadow.SetActive(false);
	}
	
	public void setShadow (GameObject newShadow)
	{
		shadow = newShadow;
	}
}
