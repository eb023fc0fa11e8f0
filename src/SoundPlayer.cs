/*
 * Holds inspector-assigned AudioSource references for gameplay sound effects and has no behaviour
 * of its own.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour {
    public AudioSource sfx_Collect, sfx_CollectMystery, sfx_CollectTrail, sfx_StarBoom, sfx_Powerup, sfx_BatteryCharge, sfx_Pickaxe, sfx_WoodChop, sfx_JetBoot, sfx_SpringBoing, sfx_HaySmack, sfx_Player_Hop, sfx_Player_Fall, sfx_Player_Ouch_Male, sfx_Player_Ouch_Female, sfx_Player_Fart, sfx_Player_Ew_Male, sfx_Player_Ew_Female;
}
