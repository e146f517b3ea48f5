/*
 * A point that starts at a target's position and can then be rotated around a point or in place,
 * while reporting its distance to that target. Create builds the GameObject and stores the
 * threshold squared, so isNear compares squared lengths without a square root: a distance of 3
 * gives a threshold of 9.
 */
using UnityEngine;

public class RallyPoint : MonoBehaviour
{
    private Transform mTarget;
    private float mDistance = 5.0f;

    public RallyPoint()
    {
    }

    public static RallyPoint Create(Transform target, float distance)
    {
        GameObject newObj = new GameObject("RallyPoint of " + target.gameObject.name + " target");
        RallyPoint newR = (RallyPoint)newObj.AddComponent(typeof(RallyPoint));
        newR.setup(target, distance);

        return newR;
    }

    public bool isNear
    {
        get
        {
            return (transform.position - mTarget.position).sqrMagnitude < mDistance;
        }
    }

    public float distance
    {
        get
        {
            return Vector3.Distance(transform.position, mTarget.position);
        }
    }

    private void setup(Transform target, float distance)
    {
        mTarget = target;
        mDistance = distance * distance;

        transform.position = target.position;
    }

    public void RotateAround(Vector3 target, float angle)
    {
        transform.RotateAround(target, Vector3.up, angle);
    }

    public void Rotate(Vector3 dir)
    {
        transform.Rotate(dir, Space.Self);
    }

    public void Inverse()
    {
        // A half turn about the local up axis.
        Rotate(Vector3.up * 180);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public bool IsCloserThan(Vector3 pos, float distance)
    {
        // Checks the target's position against pos, not this point's own position.
        return Utils.IsDistanceLow(mTarget.position, pos, distance);
    }
}
