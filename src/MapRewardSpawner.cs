using UnityEngine;

// Attempting to create a Pseudo Random Set Number of Rewards on the Map.
public class MapRewardSpawner : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		// Always spawns ten rewards at start.
		for(int iSpawnLimit = 0; iSpawnLimit < 10; iSpawnLimit++)
		{
			SpawnRewards();
		}
	}
	
	void SpawnRewards()
	{
		// Spawn
		Object go = Resources.Load("Prefabs/Treasure");
		string name;
	
		// Random Placement Stuff
		Bounds placeholderBounds = gameObject.GetComponent<Collider>().bounds;
		// Each reward lands at a uniformly random point inside this collider's world bounds.
		Vector3 lowerbound = placeholderBounds.min;
		Vector3 upperbound = gameObject.GetComponent<Collider>().bounds.max;
		Vector3 position = new Vector3( Random.Range (lowerbound.x, upperbound.x),
		                               Random.Range (lowerbound.y, upperbound.y), 
		                               Random.Range (lowerbound.z, upperbound.z));
		
		name = "MapReward";
		GameObject clone = Object.Instantiate(go) as GameObject;
		clone.name = name;
		// Rewards become siblings of this spawner, not its children.
		clone.transform.parent = gameObject.transform.parent;
		clone.transform.position = position;
		clone.transform.localScale = Vector3.one;
	}
}
