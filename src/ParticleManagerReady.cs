/*
 * An empty marker component; ParticleManager warns when a spawned particle prefab lacks it.
 */
using UnityEngine;

public class ParticleManagerReady : MonoBehaviour {
}
