/*
 * Creates a five-instance shadow pool, one pool per powerup prefab and a single-instance blast-cap
 * collider pool when the component starts.
 */
using UnityEngine;

public class PowerupGenerator : MonoBehaviour {
	[SerializeField]
	public GameObject[] powerupObject;
	[SerializeField]
	public GameObject shadowObject;
	[SerializeField]
	public ObjectPool[] powerupPool;
	[SerializeField]
	public ObjectPool shadowPool;
	[SerializeField]
	public GameObject blastCapCollider;
	[SerializeField]
	public ObjectPool blastCapColliderPool;

	void Start() {

		powerupPool = new ObjectPool[powerupObject.Length];
		shadowPool = new ObjectPool();
		shadowPool.Init(shadowObject, 5);

		// count carries over between iterations: index 0 gets 2, indices 1–3 get 1, and index 4
		// onward keeps the 1 left by index 3, so the initial 10 never reaches Init once index 0
		// exists.
		int count = 10;
		for (int i = 0; i < powerupObject.Length; i++) {
			switch(i)
			{
			case 0: count = 2; break;
			case 1: case 2: case 3: count = 1; break;
			}
			powerupPool[i] = new ObjectPool();
			powerupPool[i].Init(powerupObject[i], count);
		}

		blastCapColliderPool = new ObjectPool();
		blastCapColliderPool.Init(blastCapCollider, 1);
	}
}
