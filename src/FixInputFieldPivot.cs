/*
 * When the input field is selected, it looks up the caret child named after this object, and the
 * next Update sets that caret's pivot once, after which isFixed blocks further changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InputField))]
public class FixInputFieldPivot : MonoBehaviour, ISelectHandler
{
	public bool isFixed;

	private RectTransform caretTransform;
	private Vector2 fix = new Vector2(0.5f, 0.25f);

	public void OnSelect(BaseEventData eventData)
	{
		caretTransform = (RectTransform)transform.FindChild(gameObject.name +" Input Caret");
	}

	void Update()
	{
		if(!isFixed && caretTransform != null)
		{
			caretTransform.pivot = fix;
			isFixed = true;
		}
	}
}
