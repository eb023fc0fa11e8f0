/*
 * Handles an obstacle being hit, either through the player's trigger (layer 9) or when another
 * script calls Explode(false). Start caches shared static references and a six-entry table of
 * named burst particle systems, then turns the ParticleBurstUse ids into material flags. Explode
 * clears the obstacle's tile in FieldRenderer and checks whether the equipped gear cancels the
 * hit: pickaxe on rock, axe on wood, no-stick on poop. It then hides the obstacle. Finally it
 * either stops the player and plays the smack animation or spends battery charge, then moves and
 * fires the bursts and plays sounds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class ObstacleSmack : MonoBehaviour
{
	/// <summary>
	/// Burst ids also index ParticleExploder and ParticleBursts, so they must stay within 0 to 5
	/// and match the find order in Start.
	/// </summary>
	public const int BURST_ROCK = 0;
	public const int BURST_PLANT = 1;
	public const int BURST_WOOD = 2;
	public const int BURST_STRAW = 3;
	public const int BURST_POOP = 4;
	public const int BURST_SNOW = 5;
	
	/// <summary>
	/// Burst ids set in the inspector; a null or empty array gives no material flags and plays no
	/// bursts.
	/// </summary>
	public int[] ParticleBurstUse;
	
	
	/// <summary>
	/// Shared by every obstacle; -1 means unset. The first Start to run sets it.
	/// </summary>
	private static float timeLastSmacked = -1f;
	
	private int numExploders = 0;
	
	private bool isPickAxed = false;
	private bool isChopped = false;
	private bool isNonStick = false;
	private bool isPoop;
	private bool isRock;
	private bool isWood;
	private bool isHay;
	private bool isPlant;
	private bool isSnow;
	
	private static GameObject player;
	private static Animator anim;
	private static PlayerController playerController;
	
	private AudioSource soundEffect;
	
	private static GameObject[] ParticleExploder;
	private static ParticleSystem[] ParticleBursts;
	
	private static SoundPlayer soundplayer;
	
	private AutoDestroy autoDestroyer;
	
	private static TorvonoEngine zEngine;
	
	void Start ()
	{
		// The player, engine, sound and animator references are static and looked up once for all
		// obstacles, and again once a scene load has destroyed them.
		if (player == null || soundplayer == null)
		{
			player = GameObject.Find ("Player");
			zEngine = GameObject.Find("TorvonoEngine").GetComponent<TorvonoEngine>();
			soundplayer = GameObject.Find ("Audio").GetComponent<SoundPlayer>();
			anim = player.GetComponentInChildren<Animator>();
			playerController = player.GetComponent<PlayerController>();
		}
		
		autoDestroyer = GetComponent<AutoDestroy>();
		
		soundEffect = GetComponent<AudioSource>();
		
		isPickAxed = false;
		isPoop = false;
		isRock = false;
		
		// The table is rebuilt when it is missing or its first entry has been destroyed, as
		// happens after a scene reload.
		if (ParticleExploder == null || ParticleExploder[0] == null)
		{
			ParticleExploder = new GameObject[6];
			ParticleBursts = new ParticleSystem[6];
			
			ParticleExploder[0] = GameObject.Find ("SmackRock");
			ParticleBursts[0] = ParticleExploder[0].GetComponent<ParticleSystem>();
			
			ParticleExploder[1] = GameObject.Find ("SmackPlant");
			ParticleBursts[1] = ParticleExploder[1].GetComponent<ParticleSystem>();
			
			ParticleExploder[2] = GameObject.Find ("SmackWood");
			ParticleBursts[2] = ParticleExploder[2].GetComponent<ParticleSystem>();
			
			ParticleExploder[3] = GameObject.Find ("SmackStraw");
			ParticleBursts[3] = ParticleExploder[3].GetComponent<ParticleSystem>();
			
			ParticleExploder[4] = GameObject.Find ("SmackPoop");
			ParticleBursts[4] = ParticleExploder[4].GetComponent<ParticleSystem>();
			
			ParticleExploder[5] = GameObject.Find ("SmackSnow");
			ParticleBursts[5] = ParticleExploder[5].GetComponent<ParticleSystem>();
		}
		
		if (ParticleBurstUse != null)
		{
			numExploders = ParticleBurstUse.Length;
		}
		
		// An id outside 0 to 5 matches no case and sets no flag.
		for (int i = 0; i < numExploders; i++)
		{
			switch(ParticleBurstUse[i])
			{
			case BURST_POOP:
				isPoop = true;
				break;
			case BURST_ROCK:
				isRock = true;
				break;
			case BURST_WOOD:
				isWood = true;
				break;
			case BURST_STRAW:
				isHay = true;
				break;
			case BURST_PLANT:
				isPlant = true;
				break;
			case BURST_SNOW:
				isSnow = true;
				break;
			}
		}
		
		if(timeLastSmacked < 0)
		{
			timeLastSmacked = Time.time;
		}
	}
	

	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 9)
		{
			// The hit counts only if the obstacle's z is more than 0.3 beyond the player's. The
			// tile cleared is row 16 in the player's lane, PlayerController.location + 1.
			if (transform.position.z - 0.3f > other.gameObject.transform.position.z)
			{
				Explode(true);
				FieldRenderer.SetTileCollision(PlayerController.location + 1, 16, false);
			}
		}
	}
	
	public void Explode (bool hitPlayer)
	{
		if(hitPlayer == true)
		{
			StatTracker.setObstaclesHitOnStage(DataController.CurrentLevel, StatTracker.getObstaclesHitOnStage(DataController.CurrentLevel) + 1);
		}else
		{
			// Row is 20 - (int)(z + 10.5) / 3 with integer division. For z = 1.5: 12 / 3 = 4, row
			// 16. For z = 6: 16 / 3 = 5, row 15. side + 1 gives lane 0 to 2.
			FieldRenderer.SetTileCollision(autoDestroyer.side + 1, 20 - (int)(transform.position.z + 10.5f)/3, false);
		}
	
		
		// A gear match marks the hit as absorbed. That skips the stop, the smack animation and the
		// ouch sound, and costs battery instead.
		if (DataController.GearEquipped == DataController.GEAR_PICKAXE && isRock)
		{
			isPickAxed = true;
		}
		if (DataController.GearEquipped == DataController.GEAR_AXE && isWood)
		{
			isChopped = true;
		}
		if (DataController.GearEquipped == DataController.GEAR_NOSTICK && isPoop)
		{
			isNonStick = true;
		}
		
		
		// Layer 19 (stampede) stays active and only plays its own sound on a player hit. Layer 21
		// (boulder) hides its parent, so the whole boulder group goes. Anything else hides itself.
		if (gameObject.layer == 19)
		{
			if (DataController.SFXOn && hitPlayer && soundEffect != null)
			{
				soundEffect.Play ();
			}
		}
		else if(gameObject.layer == 21) //boulder
		{
			gameObject.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}
		
		// A poop hit without the no-stick gear sets TorvonoEngine's pooDrag and pooSmackTime and
		// starts the player's gas effect.
		if (hitPlayer && isPoop && !isNonStick)
		{
			if (DataController.SFXOn)
				soundplayer.sfx_Player_Fart.Play ();
			
			if (DataController.SFXOn && DataController.Gender == DataController.Gender_MALE)
			{
				soundplayer.sfx_Player_Ew_Male.Play ();
			}
			if (DataController.SFXOn && DataController.Gender == DataController.Gender_FEMALE)
			{
				soundplayer.sfx_Player_Ew_Female.Play ();
			}
			
			TorvonoEngine.pooDrag = true;
			TorvonoEngine.pooSmackTime = Time.time;
			playerController.PooGas.Play ();
		}
		
		if (!isPickAxed && !isChopped && !isNonStick)
		{
			if (hitPlayer)
			{
				anim.StopPlayback ();
				anim.SetBool("SmackInto", true);
				anim.speed = 20f;
				
				// Seconds since the last smack (before the first, since the first obstacle started).
				float smackDelta = (Time.time - timeLastSmacked);
				timeLastSmacked = Time.time;
				
				if(smackDelta < 500)
				{
					Analytics.CustomEvent("HitObstacle5Secs", new Dictionary<string, object>
					{
						{ "SmackTimeDelta", smackDelta }
					});
				}
				
				// Forward (z) speed is zeroed while x and y are kept. The engine is told the
				// player has smacked and cannot move.
				Vector3 speedv = TorvonoEngine.speed;
				speedv.z = 0f;
				
				TorvonoEngine.canMove = false;
				TorvonoEngine.hasSmacked = true;
				TorvonoEngine.smackTime = Time.time;
				
				TorvonoEngine.speed = speedv;
			}
		}
		else
		{
			if (isPickAxed)
			{
				if (DataController.SFXOn)
				{
					soundplayer.sfx_Pickaxe.Play();
				}
				// Cost is 1.6 minus 0.4 per unlock level: level 1 costs 1.2 and level 2 costs 0.8.
				DataController.BatteryCharge -= (1.6f - 0.4f * DataController.GearUnlocked[DataController.GEAR_PICKAXE]);             
			}
			if (isChopped)
			{
				if (DataController.SFXOn)
				{
					soundplayer.sfx_WoodChop.Play();
				}
				DataController.BatteryCharge -= (1.6f - 0.4f * DataController.GearUnlocked[DataController.GEAR_AXE]);             
			}
		}

		// With jet shoes, any player hit sets jetPackMode and restores the original gravity on
		// both the engine and Physics. It also stops the jet fumes and their sound if they are
		// playing.
		if (hitPlayer && DataController.GearEquipped == DataController.GEAR_JETSHOES) // Jetboots Equipped
		{
			PlayerController.jetPackMode = true;
			
			TorvonoEngine.gravity = TorvonoEngine.gravity_orig;
			
			Physics.gravity = TorvonoEngine.gravity;
			
			if (TorvonoEngine.playerControl.JetFumes.isPlaying)
			{
				TorvonoEngine.playerControl.JetFumes.Stop();
				soundplayer.sfx_JetBoot.Stop();
			}
		}
		
		
		Vector3 tempv = transform.position;
		int d, g;		
		
		// The burst systems are shared scene objects. Each one is moved to this obstacle before it
		// plays, so two hits in the same frame both burst at the later position.
		for (d = 0; d < numExploders; d++)
		{
			g = ParticleBurstUse[d];
		
			if (ParticleExploder[g] != null)
			{
				ParticleExploder[g].transform.position = tempv;
				
				if (ParticleBursts[g] != null)
				{
					ParticleBursts[g].Play ();
				}
			}
		}
		
		if (hitPlayer)
		{
			if (soundplayer == null)
			{
				Debug.LogError ("Soundplayer script is missing! Please fix this.");
			}
			else if (soundplayer.sfx_Player_Ouch_Male == null)
			{
				Debug.LogError ("Player SFX_OUCH audio source is missing! Unable to play audio clip.");
			}
			else if (DataController.SFXOn && !isPickAxed && !isChopped && !isNonStick) {
				soundplayer.sfx_Player_Ouch_Male.Play ();

				if (isHay || isPlant) {
					soundplayer.sfx_HaySmack.Play();
				}
				if (isWood || isSnow) {
					soundplayer.sfx_WoodChop.Play();
				}
			}
			
			if (DataController.VibrateOn)
			{
				Handheld.Vibrate ();
			}
		}
	}
}
