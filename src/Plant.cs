/*
 * Touchable scenery object with no behaviour beyond TouchableObject.
 */
using UnityEngine;

public class Plant : TouchableObject
{
}
