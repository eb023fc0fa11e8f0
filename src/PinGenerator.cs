/*
 * Creates one pool per pin prefab, sized by its index, plus a single shadow pool when the
 * component starts.
 */
using UnityEngine;

public class PinGenerator : MonoBehaviour {
	[SerializeField]
	public GameObject[] pinObject;
	[SerializeField]
	public GameObject shadowObject;
	[SerializeField]
	public ObjectPool[] pinPool;
	[SerializeField]
	public ObjectPool shadowPool;

	void Start() {

		int count = pinObject.Length;
		pinPool = new ObjectPool[count];
		for (int i = 0; i < count; i++) {
			pinPool[i] = new ObjectPool();

			// Index 0 gets 20 instances, index 1 gets 5, and every later index gets 2, because the
			// explicit 2–4 case matches the default.
			switch(i)
			{
			case 0:
				pinPool[i].Init(pinObject[i], 20);
				break;
			case 1:
				pinPool[i].Init(pinObject[i], 5);
				break;
			case 2: case 3: case 4: 
				pinPool[i].Init(pinObject[i], 2);
				break;
			default:
				pinPool[i].Init(pinObject[i], 2);
				break;
			}

		}

		shadowPool = new ObjectPool();
		// With no count given, the shadow pool uses Init's default size.
		shadowPool.Init(shadowObject);
	}
}
