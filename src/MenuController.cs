/*
 * Plays queued menu animations one at a time. Queue appends to four parallel static lists, Update
 * starts the head entry when no menu is active or scrolling, and Animate drives it each frame with
 * unscaled time. DoneWithMessage restores the saved position and scale, clears the flags and
 * removes index 0 from every list, which keeps the lists aligned. Start creates the lists, so
 * Queue called before any Start meets null lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuController : MonoBehaviour
{
	/// <summary>
	/// Animation types. Any other value is logged and dropped from the queue without being shown.
	/// </summary>
	public const int WINDOW_TYPE_SLIDE_TOP_IN = 1001;
	public const int WINDOW_TYPE_SLIDE_TOP_OUT = 1002;
	public const int WINDOW_TYPE_CENTER_EXPAND = 1003;
	public const int WINDOW_TYPE_CENTER_SHRINK = 1004;
	
	/// <summary>
	/// Parallel lists filled by Queue and read at index 0, the entry now playing or next to play.
	/// </summary>
	static List<GameObject> menus = null;
	static List<int> types;

	static List<float> animLength;
	static List<bool> animChildren;
	/// <summary>
	/// Per-child scales of the head menu, saved by child position, so children should not be added
	/// or reordered while it animates.
	/// </summary>
	static Vector3[] childScale;
	static float oldTime;
	static float totalTime;
	static bool auto_close;
	static bool menuIsScrolling;
	static bool menuIsActive;

	static GameObject Menu;
	static Vector3 menu_startPosition;
	static Vector3 menu_startScale;

	static float menu_timeStart;
	static float menu_timeLength;
	static float menu_timeWait;

	static Button btn_CENTER_ERROR;

	static Button btn_CENTER_YES;
	static Button btn_CENTER_NO;

	/// <summary>
	/// Length -1 makes the expand and shrink types use 0.5 s, while the slide types always take 0.7
	/// s.
	/// </summary>
	public static void Queue(GameObject menu, int anim_type)
	{
		menus.Add(menu);
		types.Add(anim_type);
		animLength.Add(-1);
		animChildren.Add(false);
	}
	public static void Queue(GameObject menu, int anim_type, float animTime)
	{
		menus.Add(menu);
		types.Add(anim_type);
		animLength.Add(animTime);
		animChildren.Add(false);
	}
	public static void Queue(GameObject menu, int anim_type, float animTime, bool animateChilds)
	{
		menus.Add(menu);
		types.Add(anim_type);
		animLength.Add(animTime);
		animChildren.Add(animateChilds);
	}

	/// <summary>
	/// Restores the position and scale saved when the head entry started. Menu still points at that
	/// menu afterwards, which the callers that then hide it rely on.
	/// </summary>
	static void DoneWithMessage()
	{
		if(Menu!=null){
			Menu.transform.position = menu_startPosition;
			Menu.transform.localScale = menu_startScale;
		}

		menuIsScrolling = false;
		menuIsActive = false;
		auto_close = false;
		menus.RemoveAt(0);
		types.RemoveAt(0);
		animLength.RemoveAt(0);
		animChildren.RemoveAt(0);
	}

	void Start()
	{
		menus = new List<GameObject>();
		types = new List<int>();
		
		animLength = new List<float>();
		animChildren = new List<bool>();
		// A menu still animating when the last scene was left is gone with the old lists.
		menuIsActive = false;
		menuIsScrolling = false;
	}
	
	void Update()
	{
		totalTime += Time.unscaledDeltaTime;
		oldTime = Time.unscaledTime;

		if(!menuIsActive && !menuIsScrolling)
		{
			if(menus!=null && menus.Count>0)
			{
				switch (types[0])
				{
				// Unknown types are popped right away so one bad entry cannot stall the queue.
				default:
					Debug.Log("ERROR: Unknown menu type found in queue. Please use a known type.");
					DoneWithMessage();
					break;
					
				case MenuController.WINDOW_TYPE_SLIDE_TOP_IN:
					Menu = menus[0];
					menu_startPosition = Menu.transform.position;
					menu_startScale = Menu.transform.localScale;
					menu_timeStart = Time.unscaledTime;
					menu_timeLength = 0.7f;
					// This placement holds only until the next frame, when Animate sets the world
					// position from the saved start.
					Menu.transform.localPosition = Vector3.up*DataController.ScreenHeight;
					Menu.SetActive(true);
					menuIsActive = true;
					menuIsScrolling = true;
					auto_close = false;
					break;

				// Slides the menu up from where it stands over 0.7 s. The start is set back by the
				// slide-in and the wait that Animate counts for this type, so the slide begins now.
				case MenuController.WINDOW_TYPE_SLIDE_TOP_OUT:
					Menu = menus[0];
					menu_startPosition = Menu.transform.position;
					menu_startScale = Menu.transform.localScale;
					menu_timeLength = 0.7f;
					menu_timeStart = Time.unscaledTime - menu_timeLength - menu_timeWait;
					menuIsActive = true;
					menuIsScrolling = true;
					break;

				case MenuController.WINDOW_TYPE_CENTER_EXPAND:
				case MenuController.WINDOW_TYPE_CENTER_SHRINK:
					Menu = menus[0];
					menu_startPosition = Menu.transform.position;
					menu_startScale = Menu.transform.localScale;
					menu_timeStart = Time.unscaledTime;
					// For example Queue(m, WINDOW_TYPE_CENTER_EXPAND) stores -1 and runs 0.5 s,
					// while passing 1.2f runs 1.2 s.
					menu_timeLength = (animLength [0] < 0) ? 0.5f : animLength [0];
					if (!animChildren [0]) {
						// Both types start at zero here, and Animate sets the real scale from the
						// next frame.
						Menu.transform.localScale = Vector3.zero;
					}else{
						// With animateChilds set, the children's scales are saved so the expand
						// or shrink can restore them at the end.
						int num = Menu.transform.childCount; 
						childScale = new Vector3[num];
						for (int i = 0; i < num; i++) {
							childScale[i] = Menu.transform.GetChild (i).transform.localScale;
							// Only expanding children start at zero; shrinking ones keep their
							// size until Animate scales them.
							if(types[0]==WINDOW_TYPE_CENTER_EXPAND)
								Menu.transform.GetChild(i).transform.localScale = Vector3.zero;
						}
					}
					Menu.SetActive(true);
					menuIsActive = true;
					menuIsScrolling = true;
					break;
				}
			}
		}
		else
		{
			Animate();
		}
	}

	void Animate()
	{
		if(menuIsScrolling)
		{
			switch (types[0])
			{
			default:
				Debug.Log("ERROR: Unknown menu type found. Please use a known type.");
				break;
				
			case MenuController.WINDOW_TYPE_SLIDE_TOP_IN:
				if(Time.unscaledTime - menu_timeStart < menu_timeLength)
				{
					Vector3 temp_pos = menu_startPosition;
					Vector3 temp_scale = menu_startScale;
					
					// The offset falls from one screen height to zero: with 0.7 s, at 0.35 s the
					// menu is half a screen above its start.
					temp_pos.y += (DataController.ScreenHeight - DataController.ScreenHeight/menu_timeLength*(Time.unscaledTime - menu_timeStart));
					Menu.transform.position = temp_pos;
					Menu.transform.localScale = temp_scale;
				}
				else
				{
					menuIsScrolling = false;
					Menu.transform.position = menu_startPosition;
					DoneWithMessage();
				}
				break;
				
			case MenuController.WINDOW_TYPE_SLIDE_TOP_OUT:
				if(Time.unscaledTime - menu_timeStart-menu_timeLength-menu_timeWait < menu_timeLength)
				{
					Vector3 temp_pos = menu_startPosition;
					Vector3 temp_scale = menu_startScale;
					
					// The offset grows from zero: 0.35 s into the slide it is half a screen height
					// above the start.
					temp_pos.y += DataController.ScreenHeight/menu_timeLength*(Time.unscaledTime - menu_timeStart-menu_timeLength-menu_timeWait);
					Menu.transform.position = temp_pos;
					Menu.transform.localScale = temp_scale;
				}
				else
				{
					// Like the shrink, the menu is hidden once DoneWithMessage has put it back.
					DoneWithMessage();
					Menu.SetActive(false);
				}
				break;
				
			case MenuController.WINDOW_TYPE_CENTER_EXPAND:
				if(Time.unscaledTime - menu_timeStart < menu_timeLength)
				{
					Vector3 temp_scale = menu_startScale;
					// Scale x and y grow linearly toward 1, not toward the saved scale, and z
					// keeps the saved value. At 0.25 s of 0.5 s both are 0.5.
					float inc = (1)/menu_timeLength*(Time.unscaledTime - menu_timeStart);
					temp_scale.x = inc;
					temp_scale.y = inc;
					if (!animChildren [0]) {
						Menu.transform.localScale = temp_scale;
					}else{
						for (int i = 0; i < Menu.transform.childCount; i++) {
							Menu.transform.GetChild (i).transform.localScale = temp_scale;
						}
					}
				}
				else
				{
					menuIsScrolling = false;
					if (!animChildren [0]) {
						// The last animated frame stays below 1, so the exact saved scale is set
						// here.
						Menu.transform.localScale = menu_startScale;
					}else{
						for (int i = 0; i < Menu.transform.childCount; i++) {
							Menu.transform.GetChild (i).transform.localScale = childScale[i];
						}
					}
					DoneWithMessage();
				}
				break;
				
			case MenuController.WINDOW_TYPE_CENTER_SHRINK:
				if(Time.unscaledTime - menu_timeStart < menu_timeLength)
				{
					Vector3 temp_scale = menu_startScale;
					// Scale falls from 1 toward 0. At 0.125 s of 0.5 s it is 0.75.
					float inc = 1-(1)/menu_timeLength*(Time.unscaledTime - menu_timeStart);
					temp_scale.x = inc;
					temp_scale.y = inc;
					if (!animChildren [0]) {
						Menu.transform.localScale = temp_scale;
					}else{
						for (int i = 0; i < Menu.transform.childCount; i++) {
							Menu.transform.GetChild (i).transform.localScale = temp_scale;
						}
					}
				}
				else
				{
					// DoneWithMessage restores the full scale first, then the menu is hidden so it
					// does not show at full size. Children get back their saved scales.
					if (animChildren [0]) {
						for (int i = 0; i < Menu.transform.childCount; i++) {
							Menu.transform.GetChild (i).transform.localScale = childScale[i];
						}
					}
					DoneWithMessage();
					Menu.SetActive(false);
				}
				break;	
			}
		}
		else
		{
			if(auto_close)
			{
				// Once the wait past the animation's end is over, being inactive but scrolling
				// sends the following frames to Animate again for the same head entry.
				if(Time.unscaledTime - (menu_timeStart+menu_timeLength) >= menu_timeWait)
				{
					menuIsActive = false;
					menuIsScrolling = true;
				}
			}
		}
	}
}
