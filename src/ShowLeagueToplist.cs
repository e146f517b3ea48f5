/*
 * A click reads a league number from the object's name and asks the parent's
 * ShowLeagueTopListPanel for that league's top list by zero-based index.
 */
using System;
using UnityEngine;

public class ShowLeagueToplist : MonoBehaviour
{
    public GameObject _activeButton;

    private void OnClick()
    {
        // E.g. DivisionPill_3_Initial becomes 3, passed as 2; a name that leaves no integer makes
        // int.Parse throw.
        string leagueNumber = base.name.Replace("DivisionPill_", string.Empty).Replace("_Initial", string.Empty);
        base.transform.parent.GetComponent<ShowLeagueTopListPanel>().ShowTopFromLeague(int.Parse(leagueNumber) - 1);
    }

    public void Activate(bool active)
    {
        _activeButton.SetActive(active);
    }
}
