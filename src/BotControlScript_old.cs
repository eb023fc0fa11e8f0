using UnityEngine;

// Require these components when using this script
[RequireComponent(typeof(Animator))]
public class BotControlScript_old : MonoBehaviour {
	private Animator anim;							// a reference to the animator on the character
	private AnimatorStateInfo currentBaseState;			// a reference to the current state of the animator, used for base layer
	private bool isLevelSelect;

	/// <summary>
	/// Hashes are built once and shared by all instances.
	/// </summary>
	static int locoState = Animator.StringToHash("Base Layer.Locomotion");		// these integers are references to our animator's states
	static int jumpState = Animator.StringToHash("Base Layer.Jump");			// and are used to check state for various actions to occur
	
	public float lookSmoother = 3f;				// a smoothing setting for camera motion

	// Use this for initialization
	void Start () {
		anim = gameObject.GetComponent<Animator>();		// get the animator reference
		// Layer 1 is only weighted when the animator has exactly two layers.
		if(anim.layerCount ==2)
			anim.SetLayerWeight(1, 1);					// Initialize the layer 1 to be fully weighted
	}
	/// <summary>
	/// Both hooks refresh the flag so it matches the scene loaded now.
	/// </summary>
	void OnLevelWasLoaded()
	{
		isLevelSelect = Application.loadedLevelName =="LevelSelect";
	}
	void OnEnable(){
		isLevelSelect = Application.loadedLevelName =="LevelSelect";
	}
	// Update is called once per frame
	void FixedUpdate () {
		if (isLevelSelect) {
						// In level select the bot walks only while the stage marker moves; in play
						// it always runs.
						if (StageController.isMoving) {
								anim.SetFloat ("Speed", 2f); //WALK
						} else {
								anim.SetFloat ("Speed", 0f); //IDLE
						}
				} else {
						anim.SetFloat ("Speed", 2f); //RUN
				}
		// Speed 0 freezes the animation during pause without touching the Speed parameter.
		anim.speed = (DataController.isPaused)?0f: PlayerController.animSpeed;

		
		
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);	// set our currentState variable to the current state of the Base Layer (0) of animation
	}
}
