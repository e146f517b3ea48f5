/*
 * Plays a replay from a button. OnClick uses the replay data ReplayManager already holds, or
 * requests it by ReplayId and lets Cycle poll until it arrives. LoadLevel then starts a REPLAY
 * level for UserId in the scene the replay names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadReplay : MonoBehaviour
{
	public string ReplayId = string.Empty;
	public string UserId;
	public int sceneID = 2;
	public bool SuicideIfNoReplay = false;

	bool _requesting = false;

	void Awake()
	{
		// With SuicideIfNoReplay set, the button destroys itself at Awake when no replay is ready.
		if(SuicideIfNoReplay && !ReplayManager.Instance.ReplayOK)
			Destroy(gameObject);
	}

	void OnClick()
	{
		// With no ReplayId, whatever ReplayManager already holds is played.
		if(string.IsNullOrEmpty(ReplayId))
		{
			if(!ReplayManager.Instance.ReplayOK)
				Debug.LogError(name + ": nothing to replay :/");
			else
				LoadLevel();
			return;
		}
		
		// UpdateIfNeeded returning false means the data must come from the server; _requesting
		// keeps a second poll from starting while one runs.
		if(!ReplayManager.Instance.UpdateIfNeeded(ReplayId))
		{
			if(_requesting)
			{
				Debug.LogError(name + ": Busy requesting replay data :S");
				return;
			}
			
			ReplayManager.Instance.RequestReplay(ReplayId);
			StartCoroutine(Cycle());

			Debug.Log(name + ": Requesting replay data...");
			return;
		}

		Debug.Log(name + ": Already assigned, let's go!");
		LoadLevel();
	}

	IEnumerator Cycle()
	{
		_requesting = true;
		float start = Time.time;
		while(!ReplayManager.Instance.ReplayOK)
		{
			// Polls every 0.25 s for at most 10 s, about 40 checks; on timeout it logs and falls
			// through, and the check below loads only if data arrived.
			if(Time.time - start > 10.0f)
			{
				Debug.LogError(name + ": Failed to load from server :S");
				break;
			}
			yield return new WaitForSeconds(0.25f);
		}
		
		_requesting = false;
		
		if(ReplayManager.Instance.ReplayOK)
			LoadLevel();
	}

	void LoadLevel()
	{
		if(!ReplayManager.Instance.ReplayOK)
		{
			Debug.LogError(name + ": Something went wrong :S");
			return;
		}
		
		GUIManager.Instance.CloseAllPanels(null);
		GUIManager.Instance.HideCurrentPanel();
		GUIManager.Instance.HideCurrentInGamePanel();

		// A UserId shorter than 2 characters falls back to the local player.
		if (string.IsNullOrEmpty(this.UserId) || this.UserId.Length < 2)
        {
            this.UserId = GameManager.Instance.GetPlayerId();
        }

        // A scene name in the replay overrides sceneID; otherwise the inspector value, 2 by
        // default, is used.
        if (ReplayManager.Instance.SceneName != string.Empty)
		{
			sceneID = BuildScenes.Instance.GetIndexOfLevel(ReplayManager.Instance.SceneName);
		}

		GameManager.Instance.StartLoadingLevel(
                                sceneID, 
                                LevelType.REPLAY, 
                                this.UserId,
                                string.Empty,
                                string.Empty);

		GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
    }
}
