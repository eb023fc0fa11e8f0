/*
 * Draws an immediate-mode button labelled by whether the "rewardedVideo" placement is ready; a
 * click shows that ad and logs its result.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class DisplayAdTest : MonoBehaviour 
{
	void OnGUI () {
		if (GUI.Button (new Rect (10, 10, 150, 50), Advertisement.IsReady ("rewardedVideo") ? "Show Ad" : "Waiting...")) {
			Advertisement.Show ("rewardedVideo", new ShowOptions
				{
					resultCallback = result => 
					{
						Debug.Log (result.ToString ());
					}
				});
		}
	}
}
