/*
 * Animates a newly built object rising into place: Awake drops it 10 units below its position, and
 * Update pulls it back with a damped spring for 2 seconds, then snaps it there and removes this
 * component.
 */
using UnityEngine;

public class BuildingConstructed : MonoBehaviour
{
	Vector3 netPos;
	float netSpeed = 0;

    public bool isScaffold = false;

	float posStart = 128.0f;
    float posDampening = 10.0f;
    float disableTime = 2;
	
	void Awake ()
	{
		if( gameObject != null )
		{
            if( transform.position.y > 18 )
                transform.position = new Vector3( 3.713f, 12.05f, 15.279f ); 
			netPos = gameObject.transform.position;
			Vector3 v = gameObject.transform.position;
			v.y = v.y - 10.0f;
			
			gameObject.transform.position = v;
			netSpeed = 0;
            disableTime = 2;
		}
	}
	
	void Start()
	{
        if (isScaffold)
            AudioManager.sharedInstance.PlaySound("sfx_scaffold", true);
		else
            AudioManager.sharedInstance.PlaySound("sfx_start_construction", true); 
			
	}

	
	// Update is called once per frame
	void Update ()
	{
		Vector3 v = gameObject.transform.position;
		float offset = v.y - netPos.y;
		// The spring force is 128 per unit of offset minus 10 times the speed; e.g. offset -10 at
		// rest with deltaTime 0.02 gives force 1280, speed 25.6 and a rise of 0.512.
		float forceY = offset * -posStart - netSpeed * posDampening;
		netSpeed += forceY * Time.deltaTime;
		float posy = netSpeed * Time.deltaTime;

        disableTime -= Time.deltaTime;
        if (disableTime < 0)
        {
            gameObject.transform.position = netPos;
            netSpeed = 0;
            Destroy(this);
        }
        else
        {
            v.y = v.y + posy;
            gameObject.transform.position = v;
        }
	}


}
