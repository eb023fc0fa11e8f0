/*
 * Holds inspector-assigned AudioSource references for menu and star-shop sound effects.
 */
using UnityEngine;

public class SoundPlayer_StageMap : MonoBehaviour {
	public AudioSource sfx_Menu_ButtonClick,sfx_Menu_GameStart,sfx_Menu_Open,sfx_Menu_Close;
	public AudioSource sfx_Starshop_Buy,sfx_StarShop_Equip,sfx_StarShop_Unequip,sfx_StarShop_IAP_Sucess;
}
