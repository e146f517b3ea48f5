/*
 * Keeps a static list of scene names shared by all instances and empties it whenever a new level
 * is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class VertexColorChanger : MonoBehaviour
{
	private static List<string> scenes = new List<string>();

	void Awake()
	{
	}

	void OnLevelWasLoaded(int level)
	{
		scenes.Clear();
	}
}
