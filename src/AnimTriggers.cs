/*
 * Sets the Animator's "JumpDown" flag while this object's trigger overlaps an object named exactly
 * "JumpTrigger", and clears it on exit; Start must cache the Animator first.
 */
using UnityEngine;

public class AnimTriggers : MonoBehaviour {

	Animator animator;

	// Use this for initialization
	void Start ()
    {
        animator = gameObject.GetComponent<Animator>();
	}


    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "JumpTrigger")
        {
            animator.SetBool("JumpDown", true);
        }
    }


    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "JumpTrigger")
        {
            animator.SetBool("JumpDown", false);
        }
    }

}
