/*
 * Adds the configured Amount to the GameManager's experience each time OnClick runs; a negative
 * Amount lowers it.
 */
using UnityEngine;

public class AddExperience : MonoBehaviour
{
    public int Amount = 0;

    void OnClick()
    {
        GameManager gameMgr = GameManager.Instance;
        gameMgr.Experience = gameMgr.Experience + Amount;
    }
}
