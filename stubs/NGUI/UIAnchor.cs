// Stands in for the UI widget plug-in's UIAnchor: keeps an object at a side of the screen; callers only hold a reference to one, so it has no members here.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
