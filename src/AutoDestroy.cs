/*
 * Hides scrolled objects once they pass z -9 and picks their render layer on every physics step.
 * Start maps the tag to a layer number in selfLayer. In FixedUpdate, objects whose parent is
 * beyond z 3 go to layer 15. A parentless layer-24 object uses its own z for the same check.
 * Otherwise the layer is the one held by the object's ScrollToCamera component.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
	
	/// <summary>
	/// Lane values for side. ObstacleSmack adds 1 to turn -1..1 into lane indexes 0..2.
	/// </summary>
	public const int LEFT = -1;
	public const int CENTER = 0;
	public const int RIGHT = 1;

	public int side;
	private float sideScaler;
	
	public int selfLayer;
	
	private ScrollToCamera scrollCameraComp;
	
	void Start () {
		scrollCameraComp = GetComponent<ScrollToCamera>();
		
		Init();
	}
	
	void Init ()
	{	
		sideScaler = 2f;
		
		// A tag not listed here leaves selfLayer at its inspector value.
		switch (tag)
		{
		case "Pin":
			selfLayer = 14;
			break;
		case "Ground":
			selfLayer = 8;
			break;
		case "Obstacle":
			selfLayer = 11;
			break;
		case "Shadow":
			selfLayer = 13;
			break;
		case "Powerup":
			selfLayer = 16;
			break;
		case "Spring":
			selfLayer = 17;
			break;
		case "Star":
			selfLayer = 18;
			break;
		case "Stampede":
			selfLayer = 19;
			break;
		case "Poop":
			selfLayer = 20;
			break;
		case "Boulder":
			selfLayer = 21;
			// A boulder whose name contains "_SMALL" keeps the scaler of 2; any other boulder uses
			// 1.
			sideScaler = gameObject.name.Contains("_SMALL") ? 2f : 1f;
			break;
		case "Ground_Detail":
			selfLayer = 22;
			break;
		case "SceneBlock":
			selfLayer = 12;
			sideScaler = 3f;
			break;
		case "SnowBoulder":
			selfLayer = 24;
			break;
		}
	}
	
	
	// FixedUpdate is called every physics cycle.
	void FixedUpdate () {
		// The object is deactivated rather than destroyed.
		if (transform.position.z < -9f)
		{
			gameObject.SetActive(false);
		}
		
		if (transform.parent != null)
		{
			if (transform.parent.position.z > 3f)
			{
				gameObject.layer = 15; //ScrollToBackground layer
			}
			else if (scrollCameraComp != null)
			{
				gameObject.layer = scrollCameraComp.selfLayer;
			}
		}
		else if (selfLayer == 24)
		{
			if (transform.position.z > 3f)
			{
				gameObject.layer = 15;
			}
			else
			{
				gameObject.layer = scrollCameraComp.selfLayer;
			}
		}
		else if (scrollCameraComp != null && scrollCameraComp.selfLayer == 19) //Stampede
		{
			gameObject.layer = scrollCameraComp.selfLayer;
		}
	}
}
