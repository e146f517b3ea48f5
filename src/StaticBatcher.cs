/*
 * Component holding a MergeOnParent flag; its constructor and Start are empty.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;


public class StaticBatcher : MonoBehaviour
{
    public bool MergeOnParent;

    public StaticBatcher()
    {
    }

    void Start()
    {
    }
}
