/*
 * Queues on-screen notifications and shows them one at a time, keeping its state in static fields
 * so any code can call Add without a reference. Three parallel lists hold each message's type,
 * text and enqueue time, with index 0 as the message on screen. Update picks the window for the
 * front message, and Animate moves it through entering, holding and leaving. At the end
 * DoneWithMessage pops the front entry so the next Update can show the next one. Top banners close
 * by themselves, while centered error and yes/no dialogs wait for their buttons, whose handlers
 * start the closing animation.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class RZ_Notification : MonoBehaviour {

	/// <summary>
	/// These lists stay the same length: Add appends to all three, and DoneWithMessage removes
	/// index 0 from each.
	/// </summary>
	static private List <int>		types;
	static private List <string>	messages;
	static private List <float>		msgTimes;
	
	static private float			oldTime;
	
	static private float			totalTime;
	
	/// <summary>
	/// Set only for top banners; it lets Animate start the exit once the wait has passed.
	/// </summary>
	static private bool				auto_close;
	
	/// <summary>
	/// Together with menuIsActive this forms the display state. Both are true while entering, only
	/// active while held on screen, only scrolling while leaving, and neither when idle.
	/// </summary>
	static private bool				menuIsScrolling;
	
	static private bool menuIsActive; // true = sliding down, false = sliding up
	static private GameObject Menu;
	static private Text		Menu_Text;

	//animation variables
	static private Vector3 menu_startPosition;
	static private Vector3 menu_startScale;
	static private float menu_timeStart;
	static private float menu_timeLength;
	/// <summary>
	/// Seconds a banner is held after it has entered. It is -1 for the centered dialogs, which
	/// close only from a button.
	/// </summary>
	static private float menu_timeWait;


	static private GameObject Window_TOP_TEXT_Notification;
	static private GameObject Window_TOP_STARS_Notification;
	static private GameObject Window_TOP_TRAILS_Notification;
	static private GameObject Window_CENTER_ERROR_Notification;
	static private GameObject Window_CENTER_YESNO_Notification;
	static private GameObject BlackFade;

	
	static private Button	  btn_CENTER_ERROR;
	static private Button	  btn_CENTER_YES;
	static private Button	  btn_CENTER_NO;
	
	
	
	static private GameObject self = null;
	static public GameObject GetSelf () {
		return self;
	}
	
	static public int GetQueued () {
		return messages.Count;
	}
	
	static public bool isDisplayingMessage () {
		// True from the moment a message starts entering until it has fully left.
		return menuIsActive | menuIsScrolling;
	}
	
	static public void Add (int type, string message) {		
		// Creates the lists if Start has not yet done so.
		if (types == null) {
			types		= new List <int>	();
			messages	= new List <string>	();
			msgTimes	= new List <float>	();
		}
		
		types.Add (type);
		messages.Add (message);
		msgTimes.Add (Time.unscaledTime);
	}
	
	private static void DoneWithMessage () {
		// Restores the position and scale captured when the message was shown, so the window
		// starts from its layout pose next time.
		if (Menu != null) {
			Menu.transform.position = menu_startPosition;
			Menu.transform.localScale = menu_startScale;
			Menu.SetActive (false);
		}

		menuIsScrolling = false;
		menuIsActive = false;
		auto_close = false;
		
		// Each removal is guarded, so popping an empty queue does nothing.
		if (types.Count > 0) {
			types.RemoveAt (0);
		}
		if (messages.Count > 0) {
			messages.RemoveAt (0);
		}
		if (msgTimes.Count > 0) {
			msgTimes.RemoveAt (0);
		}
	}

	// use this for initialization
	void Start () {
		self = gameObject;
		types		= new List <int>	();
		messages	= new List <string>	();
		msgTimes	= new List <float>	();

		BlackFade = transform.FindChild ("Blackfade_WALL").gameObject;

		Window_TOP_TEXT_Notification = transform.FindChild ("Top_Notification").gameObject;
		// The stars and trail windows exist only in GameMain; elsewhere those types get a null
		// Menu, and Update drops them.
		if (Application.loadedLevelName == "GameMain") {
			Window_TOP_STARS_Notification = transform.FindChild ("Top_Stars").gameObject;
			Window_TOP_TRAILS_Notification = transform.FindChild ("Top_Trail").gameObject;
		}
		Window_CENTER_ERROR_Notification = transform.FindChild ("Center_ERROR_Notification").gameObject;
		btn_CENTER_ERROR = Window_CENTER_ERROR_Notification.transform.FindChild ("Button").GetComponent <Button> ();
		btn_CENTER_ERROR.onClick.AddListener (CloseCenterERROR);

		Window_CENTER_YESNO_Notification = transform.FindChild ("Center_YESNO_Notification").gameObject;
		btn_CENTER_YES = Window_CENTER_YESNO_Notification.transform.FindChild ("Button_YES").GetComponent <Button> ();
		btn_CENTER_NO = Window_CENTER_YESNO_Notification.transform.FindChild ("Button_NO").GetComponent <Button> ();
		btn_CENTER_YES.onClick.AddListener (CloseCenterYES);
		btn_CENTER_NO.onClick.AddListener (CloseCenterNO);


	}
	
	
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps notifications moving while Time.timeScale is 0, for example while
		// gameplay is paused.
		totalTime += Time.unscaledDeltaTime;
		oldTime = Time.unscaledTime;
		
		// if we're not scrolling, but also no message has been shown, display a new one
		if (!menuIsActive && !menuIsScrolling) {
			if (messages != null && messages.Count > 0) {
				switch (types [0]) {
					case DataController.NOTIFY_TEXT_TOP:
						Menu = Window_TOP_TEXT_Notification;
						Menu_Text = Menu.transform.FindChild ("text").GetComponent <Text> ();
						Menu_Text.text = messages [0];
						// The resting pose is captured before the window is moved ScreenHeight
						// above the screen, so Animate slides it down to this position.
						menu_startPosition = Menu.transform.position;
						menu_startScale = Menu.transform.localScale;
						menu_timeStart = Time.unscaledTime;
						menu_timeLength = 0.7f; // .7 seconds to slide in
						menu_timeWait = 3f; // wait 3 seconds before sliding away
						Menu.transform.localPosition = Vector3.up * DataController.ScreenHeight;
						Menu.SetActive (true);
						menuIsActive = true;
						menuIsScrolling = true;
						auto_close = true;
						break;
					case DataController.NOTIFY_COUNTER_STARS:
						Menu = Window_TOP_STARS_Notification;
						if (Menu == null) {
							DoneWithMessage ();
							break;
						}
						Menu_Text = Menu.transform.FindChild ("text").GetComponent <Text> ();
						Menu_Text.text = messages [0];
						menu_startPosition = Menu.transform.position;
						menu_startScale = Menu.transform.localScale;
						menu_timeStart = Time.unscaledTime;
						menu_timeLength = 0.7f; // .7 seconds to slide in
						menu_timeWait = 2f; // wait 2 seconds before sliding away
						Menu.transform.localPosition = Vector3.up * DataController.ScreenHeight;
						Menu.SetActive (true);
						menuIsActive = true;
						menuIsScrolling = true;
						auto_close = true;
						break;
					case DataController.NOTIFY_COUNTER_TRAILS:
						Menu = Window_TOP_TRAILS_Notification;
						if (Menu == null) {
							DoneWithMessage ();
							break;
						}
						Menu_Text = Menu.transform.FindChild ("text").GetComponent <Text> ();
						Menu_Text.text = messages [0];
						menu_startPosition = Menu.transform.position;
						menu_startScale = Menu.transform.localScale;
						menu_timeStart = Time.unscaledTime;
						menu_timeLength = 0.7f; // .7 seconds to slide in
						menu_timeWait = 2f; // wait 2 seconds before sliding away
						Menu.transform.localPosition = Vector3.up * DataController.ScreenHeight;
						Menu.SetActive (true);
						menuIsActive = true;
						menuIsScrolling = true;
						auto_close = true;
						break;

					case DataController.NOTIFY_ERROR_CENTER:
						Menu = Window_CENTER_ERROR_Notification;
						Menu_Text = Menu.transform.FindChild ("text").GetComponent <Text> ();
						Menu_Text.text = messages [0];
						menu_startPosition = Menu.transform.position;
						menu_startScale = Menu.transform.localScale;
						menu_timeStart = Time.unscaledTime;
						menu_timeLength = 0.2f; // .2 seconds to grow in
						menu_timeWait = -1; // wait indefinitely before closing
						// Centered dialogs start at zero scale over a transparent backdrop, and
						// Animate fades the backdrop in with them.
						Menu.transform.localScale = Vector3.zero;
						Menu.SetActive (true);
						BlackFade.GetComponent <Image> ().color = Color.clear;
						BlackFade.SetActive (true);
						menuIsActive = true;
						menuIsScrolling = true;
						break;
				
					// All three prompts share one window. The type stays at index 0 so that
					// CloseCenterYES can pick the action.
					case DataController.NOTIFY_YESNO_STOPRUN:
					case DataController.NOTIFY_YESNO_LOGOUT:
					case DataController.NOTIFY_YESNO_EXITAPP:
						Menu = Window_CENTER_YESNO_Notification;
						Menu_Text = Menu.transform.FindChild ("text").GetComponent <Text> ();
						Menu_Text.text = messages [0];
						menu_startPosition = Menu.transform.position;
						menu_startScale = Menu.transform.localScale;
						menu_timeStart = Time.unscaledTime;
						menu_timeLength = 0.2f; // .2 seconds to grow in
						menu_timeWait = -1; // wait indefinitely before closing
						Menu.transform.localScale = Vector3.zero;
						Menu.SetActive (true);
						BlackFade.GetComponent <Image> ().color = Color.clear;
						BlackFade.SetActive (true);
						menuIsActive = true;
						menuIsScrolling = true;
						break;
				
					default:
						Debug.Log ("ERROR: Unknown notification type found. Please use a known type.");
						
						Debug.Log ("*** Notification id " + types [0].ToString () + " was fed into the message queue and reads as \"" + messages [0] + "\"");
					
						// An unknown type is dropped so it cannot block the queue.
						DoneWithMessage ();
						break;
				}
			}
		} else { // animate existing message
			Animate ();
		}
	}

	private void CloseCenterERROR () {
		// Clicks are ignored while the dialog is still growing in or already closing, so one
		// dialog cannot start its exit twice.
		if (!menuIsScrolling) {
			// Resetting the start time makes the shrink run its full menu_timeLength from now.
			menu_timeStart = Time.unscaledTime;
			menuIsActive = false;
			menuIsScrolling = true;
			
		}
	}

	private void CloseCenterYES () {
		if (!menuIsScrolling) {
			menu_timeStart = Time.unscaledTime;
			menuIsActive = false;
			menuIsScrolling = true;

			// The chosen action runs at once while the dialog shrinks. The entry is removed only
			// when the shrink ends.
			switch (types [0]) {
			case DataController.NOTIFY_YESNO_STOPRUN:
				DataController.torvonoEngine.EndTheStage (DataController.END_CONDITION_STOPRUN);
				break;
			case DataController.NOTIFY_YESNO_LOGOUT:
				DataController.stageControl.ZalverenAccountLogoff ();
				break;
			case DataController.NOTIFY_YESNO_EXITAPP:
				Application.Quit ();
				break;
			default:
				Debug.Log ("Unknown YES/NO prompt type attempted. Type code " + types [0]);
				break;
			}
		}
	}
	
	private void CloseCenterNO () {
		if (!menuIsScrolling) {
			menu_timeStart = Time.unscaledTime;
			menuIsActive = false;
			menuIsScrolling = true;
		}
	}
	
	
	private void Animate () {
		if (menuIsScrolling) {
			if (Menu != null) {
				switch (types [0]) {
					case DataController.NOTIFY_TEXT_TOP:
					case DataController.NOTIFY_COUNTER_STARS:
					case DataController.NOTIFY_COUNTER_TRAILS:
					
						if (menuIsActive) {
							if (Time.unscaledTime - menu_timeStart < menu_timeLength) {
								Vector3 startPosition = menu_startPosition;
								Vector3 startScale = menu_startScale;
								// While entering, the offset falls linearly from ScreenHeight to 0
								// over menu_timeLength. With a height of 1000 and 0.7 seconds, at
								// 0.35 seconds the window sits 500 above its resting position.
								startPosition.y = startPosition.y + (DataController.ScreenHeight - (DataController.ScreenHeight / menu_timeLength) * (Time.unscaledTime - menu_timeStart));
								Menu.transform.position = startPosition;
								Menu.transform.localScale = startScale;
							} else {
								menuIsScrolling = false;
								Menu.transform.position = menu_startPosition;
							}
						} else {
							// Leaving reuses the original start time, so exit time is counted
							// after the entry and the wait. A text banner shown at time 10 enters
							// until 10.7, holds until 13.7 and slides up until 14.4.
							if (Time.unscaledTime - menu_timeStart - menu_timeLength - menu_timeWait < menu_timeLength) {
								Vector3 startPosition = menu_startPosition;
								Vector3 startScale = menu_startScale;
								startPosition.y = startPosition.y + (DataController.ScreenHeight / menu_timeLength) * (Time.unscaledTime - (menu_timeStart) - menu_timeLength - menu_timeWait);
								Menu.transform.position = startPosition;
								Menu.transform.localScale = startScale;
							} else {
								DoneWithMessage ();
							}
						}
						break;	
					case DataController.NOTIFY_ERROR_CENTER:
					case DataController.NOTIFY_YESNO_STOPRUN:
					case DataController.NOTIFY_YESNO_LOGOUT:
					case DataController.NOTIFY_YESNO_EXITAPP:
						if (menuIsActive) {
							if (Time.unscaledTime - menu_timeStart < menu_timeLength) {
								Vector3 startScale = menu_startScale;
								Color fadeColor = BlackFade.GetComponent <Image> ().color;
								// Scale grows from 0 to 1 over menu_timeLength, and the backdrop
								// alpha follows at half that, reaching 0.5. At 0.1 of 0.2 seconds
								// the scale is 0.5 and the alpha is 0.25.
								float tempScale = (1f / menu_timeLength) * (Time.unscaledTime - menu_timeStart);
								startScale.x = tempScale;
								startScale.y = tempScale;
								fadeColor.a = tempScale / 2f;
								Menu.transform.localScale = startScale;
								BlackFade.GetComponent <Image> ().color = fadeColor;
							} else {
								menuIsScrolling = false;
								// Snaps to the captured scale so the last frame's partial value
								// does not remain.
								Menu.transform.localScale = menu_startScale;
							}
						} else {
							if (Time.unscaledTime - menu_timeStart < menu_timeLength) {
								Vector3 startScale = menu_startScale;
								Color fadeColor = BlackFade.GetComponent <Image> ().color;
								// This mirrors the entry: scale falls from 1 to 0, and the
								// backdrop alpha falls from 0.5 to 0.
								float tempScale = 1f - (1f / menu_timeLength) * (Time.unscaledTime - menu_timeStart);
								startScale.x = tempScale;
								startScale.y = tempScale;
								fadeColor.a = tempScale / 2f;
								Menu.transform.localScale = startScale;
								BlackFade.GetComponent <Image> ().color = fadeColor;
							} else {
								BlackFade.SetActive (false);
								DoneWithMessage ();
							}
						
						
						}
						break;
					
					default:
						Debug.Log ("ERROR: Unknown notification type attempted to be animated. Please use a known type. Type code " + types [0]);
						break;
				}
			} else {
				//no menu window object found
				DoneWithMessage ();
			}
		} else { //not scrolling
			if (auto_close) {
				// Once menu_timeWait seconds have passed since the entry finished, the banner
				// switches to leaving. The start time is left unchanged, as the exit timing in the
				// branch above expects.
				if (Time.unscaledTime - (menu_timeStart + menu_timeLength) >= menu_timeWait) {
					menuIsActive = false;
					menuIsScrolling = true;
				}
			}
		}
	}	
	
}
