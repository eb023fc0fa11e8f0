using UnityEngine;

/// <summary>
/// Has no behaviour; only its presence on an object has any effect.
/// </summary>
public class BoulderSmack : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
