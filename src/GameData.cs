/*
 * Hands out increasing integer ids that survive restarts by storing the counter under NextFreeID
 * through GameDataManager, and ResetID forces the next call to reload it.
 */
using UnityEngine;


/// <summary>
/// Running id code System
/// </summary>
public class GameData : MonoBehaviour
{
	// ==========================================
	// Methodes
	// ==========================================

	static int nextID = -1;

	public static void ResetID()
	{
		nextID = -1;
	}

	/// <summary>
	/// Example: with 5 stored, the first call stores 6 and returns 6, and the next call stores 7
	/// and returns 7, so the stored value is always the last id given.
	/// </summary>
	public static int GetNextID()
	{
		if (nextID == -1) // first init
		{

			if (GameDataManager.Instance)
			{
				int last = GameDataManager.Instance.GetDataInt("NextFreeID");
				nextID = last+1;
				GameDataManager.Instance.SetData("NextFreeID", nextID.ToString() );
				GameDataManager.Instance.SaveData();
			}
			return nextID++;
		} else {

			if (GameDataManager.Instance)
			{
				GameDataManager.Instance.SetData("NextFreeID", nextID.ToString() );
				GameDataManager.Instance.SaveData();
				return nextID++;
			}

		}
		return nextID++;
	}
}
