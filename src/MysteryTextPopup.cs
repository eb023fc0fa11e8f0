/*
 * Shows a number that floats upward and fades, then hides itself. Pop resets the text's position
 * and color, sets the number and enables the object, and Update animates it for 0.9 seconds of
 * scaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class MysteryTextPopup : MonoBehaviour {
	
	private Text mysteryText;
	private Vector2 startPosition;
	private Color startColor;
	private Color rtColor;
	
	float startTime;
	float displayLength = 0.9f;

	void Start () {
		mysteryText = gameObject.GetComponent<Text>();
		startPosition = gameObject.transform.localPosition;
		startColor = mysteryText.color;
		rtColor = startColor;
		gameObject.SetActive(false);
	}
	void OnEnable () {
		mysteryText = gameObject.GetComponent<Text>();
		startPosition = gameObject.transform.localPosition;
		startColor = mysteryText.color;
		rtColor = startColor;
		gameObject.transform.localPosition = startPosition;
		mysteryText.color = startColor;
		startTime = Time.time;
	}

	void Update () {
		float animTime = Time.time - startTime;
		if (animTime <= displayLength) {

			// Alpha falls linearly from 1 to 0.3 while y rises 100 units, so at 0.45 s alpha is
			// 0.65 and y is start + 50.
			rtColor.a = 1 - (0.7f/displayLength)*animTime;
			mysteryText.color = rtColor;
			
			Vector2 temp_position = startPosition;
			temp_position.y = startPosition.y + (100.0f/displayLength)*animTime;
			gameObject.transform.localPosition = temp_position;
		}else{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Needs mysteryText, so Start or OnEnable must have run first.
	/// </summary>
	public void Pop(int val){
		gameObject.transform.localPosition = startPosition;
		mysteryText.color = startColor;
		startTime = Time.time;
		mysteryText.text = val.ToString ();
		gameObject.SetActive (true);
	}
}
