/*
 * Retires a whole row once it passes z -9. Every child is deactivated and detached, then the row
 * itself is deactivated.
 */
using UnityEngine;

public class AutoDestroyRow : MonoBehaviour {

	// Update is called once per frame
	void Update ()
	{
		Transform tr = transform;
		
		if (tr.position.z < -9f)
		{
			int l = tr.childCount;
			
			for (int i = 0; i < l; i++)
			{
				tr.GetChild(i).gameObject.SetActive(false);
			}
			
			tr.DetachChildren();
			
			gameObject.SetActive(false);
		}
	}
}
