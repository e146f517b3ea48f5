using UnityEngine;

/// <summary>
/// The player's own row above a league top list: name, brawl points and the trophy of the
/// player's league.
/// </summary>
public class MainPlayerDisplay : MonoBehaviour
{
	public UILabel _playerName;
	public UILabel _brawlPoints;
	/// <summary>
	/// One trophy per league, in league order (index 0 is the first league).
	/// </summary>
	public UISprite[] _trophies;

	/// <summary>
	/// Shows only the trophy of the zero-based league index; an index out of range shows none.
	/// </summary>
	public void ShowTrophy(int leagueIndex)
	{
		if (_trophies == null)
		{
			return;
		}
		for (int i = 0; i < _trophies.Length; i++)
		{
			if (_trophies[i] != null)
			{
				NGUITools.SetActive(_trophies[i].gameObject, i == leagueIndex);
			}
		}
	}
}
