/*
 * Marks a cannon object with the side it is mounted on.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{   
	public bool leftSide;
}
