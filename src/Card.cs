using UnityEngine;

/// <summary>
/// One card of the daily card game. A tap on a face-down card that has data and is not yet flipped
/// turns it face up while draws are left, grants its reward and tells the game; with no draws
/// left and the card interactive, the tap only shows its face. A tap on the jackpot card asks the
/// game to spin, and Explode then shows the jackpot's face.
/// </summary>
public class Card : MonoBehaviour
{
	public GameObject front;
	public GameObject back;
	public UILabel amountLabel;
	public UISprite rewardSprite;

	private DailyCardGame game;
	private CardRewards reward;
	private int amount;
	private bool isJackpot;
	private bool flipped;
	private bool faceUp;
	private bool tapDisabled;
	private bool interactive;

	/// <summary>The card's place on the board, from 1.</summary>
	public int CardNumber { get; set; }

	public bool Hasdata { get; set; }

	void Awake()
	{
		game = GetComponentInParent<DailyCardGame>();
		ShowFace();
	}

	/// <summary>
	/// The card pays amount times multiplier, raised by the streak bonus in percent, which is
	/// capped at maxBonus.
	/// </summary>
	public void SetupData(CardRewards reward, int amount, int streakBonus, bool isJackpot, int maxBonus, int multiplier)
	{
		this.reward = reward;
		this.isJackpot = isJackpot;
		int bonus = Mathf.Clamp(streakBonus, 0, maxBonus);
		this.amount = amount * multiplier * (100 + bonus) / 100;
		if (amountLabel != null)
		{
			amountLabel.text = reward == CardRewards.DUD ? string.Empty : this.amount.ToString();
		}
		if (rewardSprite != null)
		{
			rewardSprite.spriteName = "card_" + reward.ToString().ToLowerInvariant();
		}
	}

	/// <summary>A flipped card has been drawn and takes no more draws.</summary>
	public void SetFlipped(bool flipped)
	{
		this.flipped = flipped;
	}

	public void FlipCardFaceUp(bool faceUp)
	{
		this.faceUp = faceUp;
		ShowFace();
	}

	public void DisableTap(bool disable)
	{
		tapDisabled = disable;
	}

	/// <summary>Whether a tap shows the face of a card once no draws are left.</summary>
	public void SetInteractive(bool interactive)
	{
		this.interactive = interactive;
	}

	/// <summary>
	/// Shows the jackpot card's face. With draws left it grants the jackpot and reports a jackpot
	/// draw; when the game is out of draws it is only shown.
	/// </summary>
	public void Explode(bool outOfDraws)
	{
		flipped = true;
		FlipCardFaceUp(true);
		if (game == null)
		{
			return;
		}
		if (outOfDraws)
		{
			game.OnJackpotTimeout(-1);
			return;
		}
		GrantReward();
		game.OnCardFlipped(-1);
	}

	void OnClick()
	{
		if (tapDisabled || game == null || !Hasdata)
		{
			return;
		}
		if (isJackpot)
		{
			if (!flipped && game.CanFlipJackpotCard())
			{
				game.ActivateJackpotCard();
			}
			return;
		}
		if (flipped)
		{
			return;
		}
		if (game.GetDrawsLeft() > 0)
		{
			flipped = true;
			FlipCardFaceUp(true);
			GrantReward();
			game.OnCardFlipped(CardNumber);
		}
		else if (interactive)
		{
			flipped = true;
			FlipCardFaceUp(true);
		}
	}

	private void GrantReward()
	{
		if (GameManager.Instance == null || amount <= 0)
		{
			return;
		}
		switch (reward)
		{
		case CardRewards.GOLD:
		case CardRewards.JACKPOT:
			GameManager.Instance.AddGold(amount, false);
			break;
		case CardRewards.RUM:
			GameManager.Instance.AddRum(amount, false);
			break;
		case CardRewards.SKULLS:
			GameManager.Instance.SetSkulls(GameManager.Instance.GetSkulls() + amount);
			break;
		}
	}

	private void ShowFace()
	{
		if (front != null)
		{
			NGUITools.SetActive(front, faceUp);
		}
		if (back != null)
		{
			NGUITools.SetActive(back, !faceUp);
		}
	}
}
