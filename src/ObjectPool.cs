/*
 * Reuses game objects instead of destroying them. Recycle deactivates an object, parents it under
 * the pool and queues it. Instanciate hands back a queued object, or clones the prefab when the
 * queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectPool : MonoBehaviour
{
	private GameObject prefab;
	private Queue<GameObject> queue;


	public GameObject Prefab {
		get {
			return prefab;
		}
		set {
			prefab = value;
		}
	}

	public int Count { 
		get {
			return queue.Count;
		}
	}

	public void Awake ()
	{
		queue = new Queue<GameObject> ();
	}

	public GameObject Instanciate (Vector3 position, Quaternion rotation)
	{
		GameObject instance;

		if (queue.Count < 1) {
			if (prefab == null) {
				Debug.LogWarning (StringTable.LookupString(-1075513994));
				return null;
			}

			instance = Instantiate (prefab, position, rotation) as GameObject;

		} else {
			instance = queue.Dequeue ();

			// A queued object destroyed elsewhere fails this check and is returned unchanged,
			// still testing as null.
			if (instance) {
				instance.transform.parent = null;
				instance.transform.position = position;
				instance.transform.rotation = rotation;
				instance.SetActive (true);
				// The message lets reused objects reset themselves; receivers are optional.
				instance.SendMessage (StringTable.LookupString(-1075513938), SendMessageOptions.DontRequireReceiver);
			}
		}

		return instance;
	}

	public void Recycle (GameObject gameObject)
	{
		if (gameObject == null)
			return;

		gameObject.SetActive (false);
		gameObject.transform.parent = base.gameObject.transform;
		queue.Enqueue (gameObject);
	}
}
