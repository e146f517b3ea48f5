/*
 * Animates a removed building sinking 10 units, then destroys it after two seconds.
 */
using UnityEngine;


public class BuildingRemoved : MonoBehaviour
{
	private Vector3 TargetPosition;
	
	private float jumpSpeed;
	
	private float gravity = 30;
	private float friction = 10;
	
	private float countDown = 2;
	
	
	void Awake()
	{
		if(gameObject != null)
		{
			TargetPosition = gameObject.transform.position;
			
			TargetPosition.y -= 10;
			
			
			jumpSpeed = 0;
			countDown = 2;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 newPos = gameObject.transform.position;
		
		float distance = newPos.y - TargetPosition.y;
		
		// This is a damped spring toward the target: a pull proportional to the remaining height
		// minus friction on speed. At a 10-unit drop the first acceleration is -300.
		float acceleration = distance * -gravity - (jumpSpeed * friction);
		
		jumpSpeed += acceleration * Time.deltaTime;
		
		float offset = jumpSpeed* Time.deltaTime;
		
		
		countDown -= Time.deltaTime;
		// When the timer expires, the building snaps to the target before it is destroyed,
		// wherever the spring had reached.
		if(countDown < 0)
		{
			gameObject.transform.position = TargetPosition;
			
			jumpSpeed = 0;
			
			Destroy(gameObject);
			
			return;
		}
		else
		{
			newPos.y += offset;
			
			gameObject.transform.position = newPos;
		}
	}
}
