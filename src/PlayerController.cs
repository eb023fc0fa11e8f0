/*
 * Drives the player in two scenes. In the main game it checks for pits, animates lane changes and
 * applies jumps and landings; in the level-select scene it walks the player along z, fades the
 * stage lights and stops at level markers. Much of its state is static and shared with
 * TorvonoEngine, StageController, DataController and FieldRenderer, which supply input, flags and
 * map data. RefreshScene resets that state and rebinds scene objects.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	/// <summary>
	/// Lane values. ScrollPosition and UpdatePosition place lane n at x = 2n, so at -2, 0 and 2.
	/// </summary>
	public const int LEFT = -1;
	public const int CENTER = 0;
	public const int RIGHT = 1;

	public static bool invalid = false;
	public static bool laneChange = false;

	public static int location;
	public static int laneOldLoc;
	/// <summary>
	/// Target lane, read by ScrollPosition together with laneChangeTime while laneChange is set.
	/// </summary>
	public static int laneNewLoc;

	public static bool onGround;

	public static Vector3 movementSpeed = new Vector3(0, 0, 1);
	public static float animSpeed = 1.8f;

	public static float laneChangeTime;

	public static bool forceFalling;
	public static bool jetPackMode = false;

	SoundPlayer soundplayer;

	public Rigidbody rb;
	public Animator anim;
	public ParticleSystem PooGas;
	public ParticleSystem JetFumes;
	public float jumpPower;
		
	bool jumpLeft = true;
	
		
	public static bool inLevelSelect;
	StageController stageControl;
	public float moveDelayLimit;
	public Light light_Costume;
	Vector3 jumpVector;

	/// <summary>
	/// Set by Jump and cleared in LateUpdate, so at most one jump is applied per frame.
	/// </summary>
	bool jumpedThisFrame;
    public bool jumpedBySpring;
    public float timeJumped;
	int jumpType=0;
	
	
	// Use this for initialization
	void Start () {
		// The player and its children survive scene loads, so Start, and the RefreshScene call in
		// it, run only once.
		DontDestroyOnLoad(gameObject);
		RefreshScene();
	}

	public void RefreshScene()
	{		
		TorvonoEngine.playerAlive = true;
		rb = GetComponent<Rigidbody>();
		// Picks the animator on the child whose index is DataController.Gender, so child order
		// must match those values.
		anim = transform.GetChild(DataController.Gender).GetComponent<Animator>();
		// Restores the collision between layers 8 and 9 that CheckPitfall turns off when the
		// player falls.
		Physics.IgnoreLayerCollision (8, 9, false);
		location = CENTER;
		jumpVector = new Vector3 (0, jumpPower, 0);
		jumpedThisFrame = false;
		timeJumped = 0;
		forceFalling = false;
		jetPackMode = false;
		onGround = true;
		
		inLevelSelect = Application.loadedLevelName == "LevelSelect";
		if(inLevelSelect)
		{
			stageControl = GameObject.Find("StageController").GetComponent<StageController>();
			StageController.isMoving = false;
			int childCount = transform.childCount;
			
			// The main-game setup appends two particle objects as the player's last children. When
			// more than three children exist here, the last two are destroyed.
			if(childCount>3)
			{
				Destroy(transform.GetChild(childCount-1).gameObject);
				Destroy(transform.GetChild(childCount-2).gameObject);
			}
		}
		else if (DataController.isMainGame)
		{
			transform.position = new Vector3(0, 0, 0);
			transform.rotation = Quaternion.Euler(0, 0, 0);
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			GameObject go_poo = GameObject.Find("Particles").transform.FindChild("PooGas").gameObject;
			GameObject go_jet = GameObject.Find("Particles").transform.FindChild("JetFumes").gameObject;

			PooGas = go_poo.GetComponent<ParticleSystem>();
			JetFumes = go_jet.GetComponent<ParticleSystem>();
			go_poo.transform.parent = gameObject.transform;
			go_jet.transform.parent = gameObject.transform;

			soundplayer = GameObject.Find("Audio").GetComponent<SoundPlayer>();
		}
	}
	// Update is called once per frame
	void Update () {
		if (DataController.isMainGame) {
	
			CheckPitfall ();
			
			if (laneChange) {
				ScrollPosition(); 
			}
			
		}
		else if (inLevelSelect) {
			Vector3 playerPos = transform.position;

			if (StageController.isMoving) {
				// Moves 30 units per second along z, against directionMoving.
				playerPos.z -= StageController.directionMoving * Time.deltaTime * 30;
				transform.position = playerPos;

				float fadeDistance = 20;
				// Phase 0 dims the start light as the player leaves startMovePos: 5 units away it
				// is at 75%. Past 20 units the next light takes over, starting black.
				if (StageController.moveLightFadePhase == 0) {
					float distance = Mathf.Abs (StageController.startMovePos.z - playerPos.z);
					if (distance <= fadeDistance) {
						StageController.sceneLightFadeColor = StageController.sceneLightStartColor * (1f - (1f / fadeDistance) * distance);
						StageController.startLight.color = StageController.sceneLightFadeColor;
					} else {
						StageController.startLight.color = StageController.sceneLightStartColor;
						StageController.startLight.gameObject.SetActive (false);
						StageController.nextLight.gameObject.SetActive (true);
						StageController.sceneLightStartColor = StageController.nextLight.color;
						StageController.nextLight.color = new Color (0, 0, 0, 0);
						StageController.moveLightFadePhase = 1;
					}
				}

				fadeDistance = 150;
				// Phase 1 brightens the next light within 150 units of nextMovePos, so 30 units
				// away gives 80%. Farther than that, it is set to full color and phase 2 ends the
				// fade.
				if (StageController.moveLightFadePhase == 1) {
					float distance = Mathf.Abs (StageController.nextMovePos.z - playerPos.z);
					if (distance <= fadeDistance) {
						StageController.sceneLightFadeColor = StageController.sceneLightStartColor * (1f - (1f / fadeDistance) * distance);
						StageController.nextLight.color = StageController.sceneLightFadeColor;
						StageController.nextLight.gameObject.SetActive (true);
					} else {
						StageController.nextLight.color = StageController.sceneLightStartColor;
						StageController.moveLightFadePhase = 2;
					}
				}
			}

			// The camera follows 40 units above the player and 18 units behind in z.
			Camera.main.transform.position = new Vector3(playerPos.x, playerPos.y+40, playerPos.z-18);
		}
		// Input values are cleared at the end of each Update, so they don't carry into the next
		// frame unless set again.
		TorvonoEngine.horizontal = 0;
		TorvonoEngine.vertical = 0;
	}
	
	public void UpdatePosition()
	{
		Vector3 temp_pos = transform.position;
		temp_pos.x = location * 2.0f;
		transform.position = temp_pos;
	}
	
	public void ScrollPosition() {
		Vector3 temp_pos = transform.position;
		Quaternion temp_rot = transform.rotation;
		
		int changeDir =  laneNewLoc - location;
		float diffTime = TorvonoEngine.unscaledGameTime-laneChangeTime;
		// The change lasts 0.05 s. Moving right from lane 0, at 0.025 s fracTime is 0.5, x is 1
		// and yaw is 20 degrees; a two-lane change doubles both.
		float fracTime = 20f*diffTime;
		temp_pos.x = location * 2.0f + (fracTime*2f*changeDir);
		temp_rot = Quaternion.Euler (0, (1f - fracTime) * 40f * changeDir, 0);
		
		// Once 0.05 s have passed, position and rotation snap to the new lane, so no overshoot
		// from the formula remains.
		if (TorvonoEngine.unscaledGameTime - laneChangeTime >= 0.05f) {
			location = laneNewLoc;
			temp_pos.x = location * 2.0f;
			temp_rot = Quaternion.identity;
			laneChange = false;
		}
		transform.position = temp_pos;
		transform.rotation = temp_rot;
	}
	
	//JUMPING
	public void TryJump()
	{
		// Vertical input is consumed even when the jump is refused.
		if (TorvonoEngine.vertical != 0) {
			if (onGround && !forceFalling) {
				Jump(false, true);
			}
			TorvonoEngine.vertical = 0;
		}
	}
	
	public void Jump(bool fromSpring, bool playSound)
	{
		// Refused while falling into a pit, twice in one frame, or within 0.1 s of the last jump.
		// A spring jump works in the air.
		if ((onGround || fromSpring) && !forceFalling && !jumpedThisFrame && (Time.time-timeJumped)>0.1f) {
			if(DataController.SFXOn && playSound){
				if(TorvonoEngine.pooDrag){
					soundplayer.sfx_Player_Fart.Play();
				}else{
					soundplayer.sfx_Player_Hop.Play();
				}
			}
			anim.StopPlayback ();
			anim.SetInteger("Jump", jumpType);
			// The upward push doubles for springs and drops to 0.7 for pooDrag, minus the current
			// velocity. With jumpPower 10 and both set, y is 14.
			rb.AddForce(jumpVector*(fromSpring?2:1)*(TorvonoEngine.pooDrag?0.7f:1.0f) - rb.velocity);
			onGround = false;
			jumpedThisFrame = true;
			jumpedBySpring = fromSpring;
			TorvonoEngine.vertical = 0;
			timeJumped = Time.time;
			if (jumpType == 0) {
				// jumpLeft flips before the test, so successive jumps send 0, 2, 0, 1, 0, 2 to the
				// animator.
				jumpType = ((jumpLeft^=true)?1:2);
			} else {
				jumpType = 0;
			}
		}
	}
	
	void OnCollisionEnter(Collision hit)
	{
		// Layer 8 counts as ground. Landing resets the jump animation and allows vertical swipes
		// again.
		if(hit.gameObject.layer == 8)
		{
			onGround = true;
			anim.StopPlayback ();
			anim.SetInteger ("Jump", 0);
			jetPackMode = false;
			// With the jet shoes equipped, landing stops their fumes and gravity is
			// reset to its original value.
			if(!inLevelSelect && DataController.GearEquipped == DataController.GEAR_JETSHOES){
				jetPackMode = false;
				TorvonoEngine.gravity = TorvonoEngine.gravity_orig;
				Physics.gravity = TorvonoEngine.gravity;
				TorvonoEngine.playerControl.JetFumes.Stop();
				soundplayer.sfx_JetBoot.Stop();
			}
			TorvonoEngine.swipeLockVertical = false;
		}
	}
	
	void CheckPitfall() {
		// location + 1 maps lanes -1..1 to tile columns 0..2. A tile at or below 0 counts as a pit
		// while |FieldRenderer.scroll| exceeds 0.2.
		if (onGround && FieldRenderer.GetMapTile(location+1, 16) <= 0 && Mathf.Abs(FieldRenderer.scroll) > 0.2f && TorvonoEngine.playerAlive) {
			// Turning off collision between layers 8 and 9 lets the player drop through, and
			// RefreshScene turns it back on.
			Physics.IgnoreLayerCollision (8, 9, true);
			forceFalling = true;
			TorvonoEngine.speed.z = 0f;
			if (DataController.SFXOn) {
				soundplayer.sfx_Player_Fall.Play();
			}
			anim.SetBool ("SmackInto", true);

			TorvonoEngine.deathTime = Time.time;
			TorvonoEngine.playerAlive = false;
		}
	}
	
	void OnTriggerEnter (Collider other) {
		// Each marker stops the walk, sets CurrentLevel, centres the player on the marker in z and
		// sets a fixed rotation. Level n hides StageContent at indices n - 2 and n where they
		// exist, the neighbours of index n - 1.
		if(inLevelSelect && StageController.isMoving)
		{
			Vector3 movement = movementSpeed;
			
			if (other.gameObject.name == "LVL_Marker_01") {
				StageController.isMoving = false;
				DataController.CurrentLevel = 1;
				movement.z = 0;
				movementSpeed = movement;
				Vector3 tempPos = transform.position;
				tempPos.z = other.transform.position.z;
				transform.position = tempPos;
				transform.rotation = Quaternion.Euler (-30, 180, 0);
				stageControl.StageContent [1].gameObject.SetActive (false);
				stageControl.StageReady.gameObject.SetActive (true);
				stageControl.DetermineArrows();
			}

			if (other.gameObject.name == "LVL_Marker_02") {
				StageController.isMoving = false;
				DataController.CurrentLevel = 2;
				movement.z = 0;
				movementSpeed = movement;
				Vector3 tempPos = transform.position;
				tempPos.z = other.transform.position.z;
				transform.position = tempPos;
				transform.rotation = Quaternion.Euler (-30, 180, 0);
				stageControl.StageContent [0].gameObject.SetActive (false);
				stageControl.StageContent [2].gameObject.SetActive (false);
				stageControl.StageReady.gameObject.SetActive (true);
				stageControl.DetermineArrows();
			}

			if (other.gameObject.name == "LVL_Marker_03") {
				StageController.isMoving = false;
				DataController.CurrentLevel = 3;
				movement.z = 0;
				movementSpeed = movement;
				Vector3 tempPos = transform.position;
				tempPos.z = other.transform.position.z;
				transform.position = tempPos;
				transform.rotation = Quaternion.Euler (-30, 180, 0);
				stageControl.StageContent [1].gameObject.SetActive (false);
				stageControl.StageContent [3].gameObject.SetActive (false);
				stageControl.StageReady.gameObject.SetActive (true);
				stageControl.DetermineArrows();
			}

			if (other.gameObject.name == "LVL_Marker_04") {
				StageController.isMoving = false;
				DataController.CurrentLevel = 4;
				movement.z = 0;
				movementSpeed = movement;
				Vector3 tempPos = transform.position;
				tempPos.z = other.transform.position.z;
				transform.position = tempPos;
				transform.rotation = Quaternion.Euler (-30, 180, 0);
				stageControl.StageContent [2].gameObject.SetActive (false);
				stageControl.StageContent [4].gameObject.SetActive (false);
				stageControl.StageReady.gameObject.SetActive (true);
				stageControl.DetermineArrows();
			}
			
			if (other.gameObject.name == "LVL_Marker_05") {
				StageController.isMoving = false;
				DataController.CurrentLevel = 5;
				movement.z = 0;
				movementSpeed = movement;
				Vector3 tempPos = transform.position;
				tempPos.z = other.transform.position.z;
				transform.position = tempPos;
				transform.rotation = Quaternion.Euler (-30, 180, 0);
				stageControl.StageContent [3].gameObject.SetActive (false);
				stageControl.StageReady.gameObject.SetActive (true);
				stageControl.DetermineArrows();
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.gameObject.layer == 8) {
			// Leaving a layer-8 trigger clears onGround, and OnCollisionEnter sets it again.
			onGround = false;
		}
	}
	
    void LateUpdate() {
        jumpedThisFrame = false;   
	}

	public void setJumpPower(float newPower){
		jumpPower = newPower;
		jumpVector.y = jumpPower;
	}
}
