/*
 * Sinks its object at a fixed speed and destroys it once its world height has moved
 * destroyAfterDelta units away from the height it had at Start.
 */
using UnityEngine;

public class SinkingComponent : MonoBehaviour
{
    public float unitsPerSecond = 0.2f;
    public float destroyAfterDelta = 1f;

    private float internalStartPos;

    // Use this for initialization
    void Start()
    {
        // Validate fields
        if (transform != null)
        {
            internalStartPos = transform.position.y;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject != null && transform != null)
        {
            // Translate moves along the object's own down axis, but the check uses world y, so a
            // tilted object travels farther before it is destroyed. With the defaults, 0.2 units
            // per second and a 1-unit drop, an upright object lasts five seconds.
            transform.Translate(-Vector3.up * unitsPerSecond * Time.deltaTime);

            float curPos = transform.position.y;
            if (Mathf.Abs(internalStartPos - curPos) >= destroyAfterDelta)
            {
                Destroy(gameObject);
            }
        }
    }
}
