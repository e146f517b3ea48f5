// Stand-in for the spline helper's SplineCreator: the scene object whose children, in order, are the
// control points of a path.
using UnityEngine;

public class SplineCreator : MonoBehaviour
{
}
