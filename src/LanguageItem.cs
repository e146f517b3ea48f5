/*
 * A MonoBehaviour whose Start and Update callbacks are both empty.
 */
using UnityEngine;

public class LanguageItem : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
