/*
 * Spins a target about the vertical axis while a UI element is held: pointer down starts the
 * rotation and pointer up stops it.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class RotateChar : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	const float rotateSpeed = 80;
	
	public GameObject objToRotate;
	public bool rotateLeft;
	public bool isRotating;

	#region IPointerDownHandler implementation

	public void OnPointerDown (PointerEventData eventData)
	{
		isRotating = true;
	}

	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		isRotating = false;
	}

	#endregion		

	public void Update () {
		if (isRotating) {
			if (rotateLeft) {
				// Turns 80 degrees per second in unscaled time, so it keeps turning during a
				// pause. The x and z tilt are reset to 0.
				objToRotate.transform.rotation = Quaternion.Euler (0, objToRotate.transform.rotation.eulerAngles.y + rotateSpeed * Time.unscaledDeltaTime, 0);
			} else {
				objToRotate.transform.rotation = Quaternion.Euler (0, objToRotate.transform.rotation.eulerAngles.y - rotateSpeed * Time.unscaledDeltaTime, 0);
			}
		}
	}
}
