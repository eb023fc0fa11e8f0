/*
 * Launches the player off a spring. On contact with the player's trigger (layer 9), it hides
 * itself, calls PlayerController.Jump(true, false) and plays the boing sound fetched at Start.
 */
using UnityEngine;

public class SpringSmack : MonoBehaviour
{
	private GameObject player;
	private PlayerController pController;
	private AudioSource sfx_Boing;
	
	void Start ()
	{
		player = GameObject.Find ("Player");
		pController = player.GetComponent<PlayerController>();
		SoundPlayer soundplayer = GameObject.Find ("Audio").GetComponent<SoundPlayer>();
		sfx_Boing = soundplayer.sfx_SpringBoing;
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.layer == 9)
		{
			gameObject.SetActive(false);
			pController.Jump(true, false);
			sfx_Boing.Play();
		}
	}
}
