/*
 * Controls a buried gift chest attached to a building. In the player's own stronghold the chest is
 * moved out of sight and a tap starts collection. BeginCollect shows and animates the chest, and
 * Collect runs one second later to award coins, post events and open the received-message panel
 * built from the parent building's data. In every other level the gift plays a bury effect, then
 * after the length of the Idle clip shows the hidden mark and moves the chest away.
 */
using UnityEngine;
using System;

public class SpecialGift : TouchableObject {
    public GameObject m_CollectParticleResource;
    public Animation ChestAnimatorComponent;
    public GameObject ChestRoot;
    /// <summary>
    /// Coins added on collection; a value of 0 or less skips the coin award, the collect message
    /// and the particle.
    /// </summary>
    public int amount = 1;
    public string m_CollectSfx = "coin";

    public Renderer HiddenMarkRenderer;
    public GameObject BuryParticleEffect;

    /// <summary>
    /// Building found among this object's parents; its Data supplies the sender name and the
    /// message shown on collection.
    /// </summary>
    private Building mBuilding;

    /// <summary>
    /// True only in LevelType.STRONGHOLD; it gates tap input, both collection steps and the
    /// unsubscribe in OnDestroy.
    /// </summary>
    bool changesPossible;
	// Use this for initialization

    void Awake()
    {
        Debug.Log("SpecialGift Awake() ----------");
    }

	public override void OnDestroy ()
    {
        base.OnDestroy();

        if (changesPossible)
        {
            StopTapInput();
        }
    }

		public override void Start () {

        if (ChestAnimatorComponent == null)
        {
            Debug.LogWarning("Special Gift ChestAnimatorComponent not set. Hiding it anyways to avoid large objects in world.");
            if (ChestRoot != null)
            {
                // Moving the chest root 10000 units down each axis is how this class hides the
                // chest, and Vector3.zero brings it back.
                ChestRoot.transform.localPosition = Vector3.one * -10000f;
            }
        }
        else if (ChestAnimatorComponent.GetClip("Idle"))
        {
            ChestAnimatorComponent.Play("Idle");
        }
        else
        {
            Debug.LogWarning("Special Gift ChestAnimatorComponent has no Idle animation.");
        }

        mBuilding = NGUITools.FindInParents<Building>(gameObject);

        changesPossible = GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD;

        // special gifts are hidden in player strongholds, while being visible in all other levels
        if (changesPossible)
        {
            // only in player strongholds, hide chest and show hidden mark
            if (ChestRoot != null)
            {
                ChestRoot.transform.localPosition = Vector3.one * -10000f;
            }

            StartTapInput();
        }
        else
        {
            // set hidden mark invisible
            if (HiddenMarkRenderer)
            {
                HiddenMarkRenderer.enabled = false;
            }

            // visitor arrived, play a sound effect
            if (AudioManager.sharedInstance)
            {
                AudioManager.sharedInstance.playSfx("Treasure_Bury", SoundInterruptType.DontInterrupt);
            }

            // start virtual destroy effect
            if (BuryParticleEffect)
            {
                // The effect is placed one unit above the gift and destroyed after 2 seconds.
                GameObject a = Instantiate(BuryParticleEffect, transform.position + Vector3.up, Quaternion.identity) as GameObject;
                Destroy(a, 2f);
            }

            // update with special gift being hidden in the ground
            Invoke("ShowHiddenMark", (ChestAnimatorComponent != null && ChestAnimatorComponent["Idle"] != null) ? ChestAnimatorComponent["Idle"].length : 0f);
        }

        base.Start();
	}

    void StartTapInput()
    {
        // Subscribes to the press event inherited from TouchableObject; StopTapInput removes the
        // same handler.
        onPress += BeginCollect;
    }

    void StopTapInput()
    {
        onPress -= BeginCollect;
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void BeginCollect(TouchableObject to)
    {
        if (!changesPossible)
        {
            return;
        }

        Debug.Log("SpecialGift BeginCollect() ----------");

        // start collectable gift sound
        if (AudioManager.sharedInstance)
        {
            AudioManager.sharedInstance.playSfx("Treasure_Pickup", SoundInterruptType.DontInterrupt);
        }

        // show chest
        if (ChestRoot != null)
        {
            ChestRoot.transform.localPosition = Vector3.zero;
        }

        // hide hidden mark
        if (HiddenMarkRenderer)
        {
            HiddenMarkRenderer.enabled = false;
        }

        // Unsubscribing at once means further taps during the one-second delay start no second
        // collection.
        StopTapInput();

        if (ChestAnimatorComponent != null && ChestAnimatorComponent.GetClip("Collect") != null)
        {
            ChestAnimatorComponent.Play("Collect");
        }

        // Collect is invoked by name after 1 second, so renaming that method breaks this call
        // without a compile error.
        Invoke("Collect", 1.0f);
    }

    void ShowHiddenMark()
    {
        // set hidden mark visible
        if (HiddenMarkRenderer)
        {
            HiddenMarkRenderer.enabled = true;
        }

        // hide chest
        if (ChestRoot != null)
        {
            ChestRoot.transform.localPosition = Vector3.one * -10000f;
        }
    }

    void Collect()
    {
        // Collect is reached only through BeginCollect, which already requires changesPossible;
        // the same guard is repeated here.
        if (!changesPossible)
        {
            return;
        }

        Debug.Log("SpecialGift Collect() ----------");

        // special gift found, play sound effect
        if (AudioManager.sharedInstance)
        {
            AudioManager.sharedInstance.playSfx(m_CollectSfx, SoundInterruptType.DontInterrupt);
        }

        // get touch position of the last tap (on this touchable object)
        if (GUIManager.Instance != null)
        {
            // show a message (with gold/ducat amount and sender name)
            EventManager.Instance.AddEvent(PirateEventCreator.TreasureTapped(0, "normal"));
            string author = String.Empty;
            if (mBuilding)
            {
                // The message text replaces #USERNAME# with the building's message author name;
                // without a building the author stays empty.
                author = Language.Get("COLLECTED_SPECIAL_GIFT_USER").Replace("#USERNAME#", mBuilding.Data.messageAuthorName);
            }

            if (amount > 0)
            {
                GameManager.Instance.Coins += amount;
                GameManager.Instance.TreasuresFound += 1;

                // The collect message and the particle both sit at the last touch position in UI
                // space; the particle is parented to the UI root and removed after 2 seconds.
                Vector2 point = GUIManager.Instance.CalcLastTouchPosition();
                
				GUIManager.Instance.ShowCollectMessage2D(amount, "COIN", point, author, false);

                // create a particle effect at given position
                if (m_CollectParticleResource)
                {
                    GameObject newParticleGo = Instantiate(m_CollectParticleResource, Vector3.one, Quaternion.identity) as GameObject;
                    newParticleGo.transform.parent = GUIManager.Instance.UIRoot.transform;
                    newParticleGo.transform.localScale = Vector3.zero;
                    newParticleGo.transform.localPosition = point;
                    Destroy(newParticleGo, 2f);
                }
            }
        }

		// Reports whether the building's message has text, together with its author, and then
		// opens the receive-message panel initialised with the same building.
		PirateEventCreator.SendReceivedSpecialGiftEvent(mBuilding.Data.messageText.Length > 0, mBuilding.Data.messageAuthor);

		UIPanel recMsgPanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.RECEIVE_MESSAGE, true);
		if (recMsgPanel)
		{
			ReceiveMessageDialog receiveMessageDialog = recMsgPanel.GetComponent<ReceiveMessageDialog>();
			if (receiveMessageDialog)
			{
				receiveMessageDialog.Init(mBuilding);
			}
		}
    }

    void OutputDistanceMessage(string msg)
    {
        float addToLastInput = 0;
        Vector2 imputPos = UICamera.lastTouchPosition;
        float scrHeight = Screen.height;
        float pixelTransform = (1536f / scrHeight);
        if (imputPos.y < scrHeight * 0.5f)
        {
            addToLastInput = -(scrHeight * 0.5f - imputPos.y);
        }
        else if (imputPos.y > scrHeight * 0.5f)
        {
            addToLastInput = imputPos.y - scrHeight * 0.5f;
        }

        addToLastInput *= pixelTransform;

        // Shows the localised text for the key msg as an important message.
        string message = Language.Get(msg);
        GUIManager.Instance.ShowImportantMessage(ref message);
    }
}
