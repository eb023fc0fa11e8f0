/*
 * Runs the launch flow from the title screen through an optional beta agreement and a gender
 * choice to the LevelSelect scene. Start measures the screen, initializes the analytics and store
 * plugins, loads saved data and starts loading LevelSelect in the background with activation held
 * back. Update shows the tap-to-play button once that load is ready. Each button handler hides its
 * panel and calls the next step, and every path ends in StartTheGame, which grants and equips
 * default costumes before loading the scene.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;

public class PreGameController : MonoBehaviour {	
	
	public GameObject TitleScreen, title_blinker, title_textLoading, title_texTapToPlay;
	public Button title_btn_continue;
	public Text title_txt_versionNum;
	
	public GameObject BetaAgreement;
	public Button btn_Accept;
	
	public GameObject GenderSelect;
	public Button btn_Male, btn_Female;
	
	public GameObject LoadingScreen;
	public Text LoadingTip;
	
	private AsyncOperation async;


	/// <summary>
	/// Static and set once in Start; Update measures the delay for the beta Accept button from this
	/// value.
	/// </summary>
	private static float timeLaunched;

	// Use this for initialization
	void Start () {
		timeLaunched = Time.time;
		// Screen diagonal in inches: a 1080 by 1920 screen at 440 dpi gives sqrt(1080² + 1920²) ≈
		// 2203 pixels, and 2203 / 440 is about 5.0.
		DataController.PhysicalScreenSize = Mathf.Sqrt (Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi;
		DataController.ScreenScalar = .21789388f * DataController.PhysicalScreenSize;
		Screen.sleepTimeout = 15;

		if (!Application.isEditor) {
			Grow.Highway.GrowHighway.Initialize();
			Grow.Insights.GrowInsights.Initialize();
		}
		
        Soomla.Store.SoomlaStore.Initialize(new RunzeeStoreAssets());
        Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += RunzeeStoreAssets.onRestoreTransactionsFinished;
        Soomla.Store.StoreEvents.OnMarketPurchase += RunzeeStoreAssets.onMarketPurchase;

		// Saved data is loaded before the costumes are set up, before FPS_Fast picks the frame
		// rate below, and before any later Gender or BetaTermAccepted check.
		DataController.GetSavedData();

		DataController.InitCostumes();
		
		// StartCoroutine runs load up to its first yield at once, so async is already set when the
		// first Update reads it.
		StartLoading ();
		
		Application.targetFrameRate = DataController.FPS_Fast ? 200 : 30;
		
		title_btn_continue.onClick.AddListener (DoneWithTitlescreen);
	}
	
	
	
	private void DoneWithTitlescreen () {
		title_btn_continue.GetComponent <AudioSource>().Play ();
		
		TitleScreen.SetActive(false);
		
		// Non-beta builds and players who already accepted go straight to AcceptBeta. Otherwise
		// the agreement shows with its Accept button hidden until Update reveals it.
		if (!DataController.BETA) {
			AcceptBeta ();
		} else if (!DataController.BetaTermAccepted) {
			BetaAgreement.SetActive(true);
			btn_Accept.onClick.AddListener(AcceptBeta);
			btn_Accept.gameObject.SetActive(false);
		} else {
			// beta has already been accepted
			AcceptBeta ();
		}
	}
	
	void Update () {
		if (TitleScreen.activeInHierarchy) {
			// While scene activation is held back, Unity reports load progress of at most 0.9, so
			// reaching 0.9 means LevelSelect is loaded and the player may continue.
			if (async.progress < 0.9f) {
				title_textLoading.gameObject.SetActive (true);
				title_texTapToPlay.gameObject.SetActive (false);
				title_btn_continue.gameObject.SetActive(false);
			} else {
				title_textLoading.gameObject.SetActive (false);
				title_texTapToPlay.gameObject.SetActive (true);
				title_btn_continue.gameObject.SetActive(true);
				// Blinks once per second: during whole seconds 0, 2 and 4 the blinker is shown,
				// and during 1, 3 and 5 it is hidden.
				title_blinker.SetActive (((int) Time.time % 2) == 0);
			}
		}
		
		if (BetaAgreement.activeInHierarchy) {
			if (!btn_Accept.gameObject.activeInHierarchy) {
				// The 4 seconds count from launch, not from when the agreement appears, so a
				// player who stayed on the title screen longer sees the button at once.
				if (Time.time - timeLaunched > 4) {
					btn_Accept.gameObject.SetActive (true);
				}
			}
		}
	}
	
	private void AcceptBeta () {
		DataController.BetaTermAccepted = true;
		DataController.SaveData ();

		BetaAgreement.SetActive (false);
		
		// A negative Gender means no gender has been chosen yet.
		if (DataController.Gender < 0) {
			SelectGenderPrompt();
		} else {
			// Player has already selected a gender
			StartTheGame ();
		}
	}
	
	private void SelectGenderPrompt () {
		GenderSelect.SetActive (true);
		btn_Male.onClick.AddListener(SelectMALE);
		btn_Female.onClick.AddListener(SelectFEMALE);
	}
	
	private void SelectMALE () {
		DataController.Gender = DataController.Gender_MALE;
		DataController.SaveData ();
		StartTheGame ();
	}
	
	private void SelectFEMALE () {
		DataController.Gender = DataController.Gender_FEMALE;
		DataController.SaveData ();
		StartTheGame ();
	}
	
	
	
	
	/// <summary>
	/// For each gender, if the player holds none of its first costume, that costume goes through
	/// the store's BuyItem and is equipped when it matches the player's gender. If nothing in the
	/// costume category is equipped afterwards, the current gender's default is equipped.
	/// </summary>
	private void EnsureDefaultCostumesUnlocked () {
		if (Soomla.Store.StoreInventory.GetItemBalance(DataController.CostumeMaleData[0].getVirtualGood().ItemId) < 1) {
			Soomla.Store.StoreInventory.BuyItem(DataController.CostumeMaleData[0].getVirtualGood().ItemId);
			
			if (DataController.Gender == DataController.Gender_MALE) {
				Soomla.Store.StoreInventory.EquipVirtualGood(DataController.CostumeMaleData[0].getVirtualGood().ItemId);
			}
		}
		if (Soomla.Store.StoreInventory.GetItemBalance(DataController.CostumeFemaleData[0].getVirtualGood().ItemId) < 1) {
			Soomla.Store.StoreInventory.BuyItem(DataController.CostumeFemaleData[0].getVirtualGood().ItemId);
			
			if (DataController.Gender == DataController.Gender_FEMALE) {
				Soomla.Store.StoreInventory.EquipVirtualGood(DataController.CostumeFemaleData[0].getVirtualGood().ItemId);
			}
		}
		
		if (DataController.EquippedSoomlaGood(RunzeeStoreAssets.CATEGORY_COSTUMES) == null) {
			// no current items equipped, so equip the default based on the player's gender
			switch (DataController.Gender) {
				case DataController.Gender_MALE:
					Soomla.Store.StoreInventory.EquipVirtualGood(DataController.CostumeMaleData[0].getVirtualGood().ItemId);
				break;
				case DataController.Gender_FEMALE:
					Soomla.Store.StoreInventory.EquipVirtualGood(DataController.CostumeFemaleData[0].getVirtualGood().ItemId);
				break;
				default:
					Debug.Log ("No gender selected, unable to equip default costume. Application data may be corrupt?"); 
				break;
			}
		}
	}
	
	
	
	/* Start the game proper */
	private void StartTheGame () {
		EnsureDefaultCostumesUnlocked ();
		
		LoadingScreen.SetActive (true);
		// Random.value can be 1.0, which gives an index equal to Length, so the index is kept below it.
		LoadingTip.text = DataController.GameTips[Mathf.Min ((int) (Random.value * DataController.GameTips.Length), DataController.GameTips.Length - 1)];
		Application.LoadLevel ("LevelSelect");
	}
	
	private void StartLoading () {
		StartCoroutine ("load");
	}
	
	private IEnumerator load () {
		async = Application.LoadLevelAsync ("LevelSelect");
		async.allowSceneActivation = false;		
		yield return async;
	}

	public void ActivateScene () {
		async.allowSceneActivation = true;
	}
	
}
