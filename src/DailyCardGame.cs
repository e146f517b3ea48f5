/*
 * Runs a daily card-draw panel as a chain of animated stages: intro, an optional building reward,
 * a jackpot preview, the card draw and a countdown to the next day. Each stage's coroutine plays
 * an Animator state, waits, increments step, schedules a named Invoke after 20 seconds and
 * activates the overlay. The overlay's single tap handler then calls the matching exit method,
 * which cancels that Invoke. Card results arrive through OnCardFlipped, which counts draws used,
 * reports them to the server and refreshes the remaining-draw label. Start hides HUD elements, and
 * OnDestroy shows again those that HUDElement reports unlocked.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class DailyCardGame : MonoBehaviour
{
	/// <summary>
	/// Init shows or hides these panel objects, and they are null-checked everywhere, so any of
	/// them may be left unassigned.
	/// </summary>
	public GameObject banner;
	public GameObject next;
	public GameObject cardGame;
	public GameObject rewards;
	public GameObject timelineBar;
	
	/// <summary>
	/// The overlay is the only tap target: Awake attaches OnTapToContinue and OnDestroy detaches
	/// it. Each stage activates the overlay only when it is ready for a tap and deactivates it on
	/// exit, so taps during an animation are not received.
	/// </summary>
	public GameObject overlay;
	
	public GameObject draws;
	
	public GameObject goodbye;
	
	public UILabel streakLabel;
	public UILabel dayLabel;
	public UILabel nextLabel;
	public UILabel drawsLabel;
		
	public Card jackpot;
	public UILabel jackpotLabel;
	public UILabel jackpotCostDesc;
	public UILabel jackpotCostLabel;
	
	public UILabel buildingRewardName;
	public UILabel buildingRewardDescription;
	public UISprite buildingRewardSprite;
	
	public Card[] cards;
	public TimelineBarSlot[] slots;
	
	public GameObject rumRewardParticleRes;
	public GameObject goldRewardParticleRes;
	public GameObject skullRewardParticleRes;	
	public GameObject boostRewardParticleRes;
	public GameObject jackpotRewardParticleRes;
	
	public UIAtlas marketAtlas;
	public UIAtlas miscAtlas;
	public UIAtlas guiAtlas;
	
	public Color highlightColor = Color.white;
	
	private Animator animator;
	
	/// <summary>
	/// These defaults are overwritten in Awake by GameManager.GetCardGameSettings.
	/// </summary>
	private float jackpotChance = 0.02f;
	
	private int jackpotAmount = 1000;
	private int jackpotCost = 1;
	
	private int baseMultiplier = 8;
	private int maxBonus = 100;
	
	/// <summary>
	/// Set by Init. usedDraws grows in OnCardFlipped, and the difference between the two is what
	/// the label and GetDrawsLeft show.
	/// </summary>
	private int totalDraws;
	
	private int usedDraws;
	/// <summary>
	/// Counted by OnJackpotTimeout. The second timeout makes every card non-interactive.
	/// </summary>
	private int jackpotTimeouts;
	
	private int streakDay;
	/// <summary>
	/// Stays 0 through day 7 and is capped at 100 by Init.
	/// </summary>
	private int streakBonus;	
	
	/// <summary>
	/// Holds the reward type and amount that StoreCards passes to Card.SetupData for one card.
	/// </summary>
	public struct CardDetails {
		public CardRewards reward;
		public int amount;
	}

	/// <summary>
	/// Filled from the game settings. PlayCardgameStart shuffles it in place, so card order changes
	/// on every play.
	/// </summary>
	private List<CardDetails> cardDetails;
	
	private bool jackpotWon;
	
	private eBuildingType rewardBuilding;
	
	/// <summary>
	/// Drives the switch in OnTapToContinue. With a reward day the value goes 1 (intro), 2
	/// (rewards), 3 (jackpot preview), 4 (next draw). Without one, PlayExitIntro adds an extra
	/// increment so that value 2 is skipped.
	/// </summary>
	private int step;
	
	/// <summary>
	/// Both flags take priority over step in OnTapToContinue. isSpinning is set after the spin
	/// animation delay, and isExploding is set from EndSpinning until StartMovingOut.
	/// </summary>
	private bool isSpinning;
	private bool isExploding;
	
	/// <summary>
	/// Set by Refresh once no draws remain, and nothing here clears it afterwards.
	/// </summary>
	private bool outOfDraws;

	/// <summary>
	/// Hides HUD elements for as long as the panel exists. OnDestroy restores them.
	/// </summary>
	private void Start()
	{
		HUDElement.HideElement(eHUDElement.BLACK_MARKET);
		HUDElement.HideElement(eHUDElement.CONSTRUCTION);
		HUDElement.HideElement(eHUDElement.TOPLIST);
		HUDElement.HideElement(eHUDElement.SOCIAL_HUB);
		HUDElement.HideElement(eHUDElement.BATTLE_MENU);
		HUDElement.HideElement(eHUDElement.MAP);
		HUDElement.HideElement(eHUDElement.BATTLE_LOG);
		HUDElement.HideElement(eHUDElement.SETTINGS);
		HUDElement.HideElement(eHUDElement.CARPENTERS);
		HUDElement.HideElement(eHUDElement.POPULATION);
		HUDElement.HideElement(eHUDElement.IMMUNITY);
		HUDElement.HideElement(eHUDElement.SHOW_ME_HOW);
		HUDElement.HideElement(eHUDElement.DEFENSIVE_POINTS);
		HUDElement.HideElement(eHUDElement.XP);
		HUDElement.HideElement(eHUDElement.PLAYER_NAME);
		HUDElement.HideElement(eHUDElement.LEADER_XP);
		HUDElement.HideElement(eHUDElement.CHAT);
		HUDElement.HideElement(eHUDElement.SHOW_ME_HOW);
		HUDElement.HideElement(eHUDElement.GOLD);
		HUDElement.HideElement(eHUDElement.RUM);
		HUDElement.HideElement(eHUDElement.SKULLS);
		
		HUDElement.HideElement(eHUDElement.GOLD);
		HUDElement.HideElement(eHUDElement.RUM);
		HUDElement.HideElement(eHUDElement.SKULLS);
		HUDElement.HideElement(eHUDElement.PEARL_SHOP);
		HUDElement.HideElement(eHUDElement.NOTORIETY);
		HUDElement.HideElement(eHUDElement.GANG);
	}
	
	/// <summary>
	/// Re-shows only the elements HUDElement reports as unlocked, so locked ones stay hidden after
	/// the panel closes.
	/// </summary>
	private void OnDestroy()
	{
		if(HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET)) {
			HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION)) {
			HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.TOPLIST)) {
			HUDElement.ShowElement(eHUDElement.TOPLIST);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB)) {
			HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU)) {
			HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.MAP)) {
			HUDElement.ShowElement(eHUDElement.MAP);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG)) {
			HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.SETTINGS)) {
			HUDElement.ShowElement(eHUDElement.SETTINGS);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.CARPENTERS)) {
			HUDElement.ShowElement(eHUDElement.CARPENTERS);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.POPULATION)) {
			HUDElement.ShowElement(eHUDElement.POPULATION);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.IMMUNITY)) {
			HUDElement.ShowElement(eHUDElement.IMMUNITY);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.SHOW_ME_HOW)) {
			HUDElement.ShowElement(eHUDElement.SHOW_ME_HOW);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.DEFENSIVE_POINTS)) {
			HUDElement.ShowElement(eHUDElement.DEFENSIVE_POINTS);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.XP)) {
			HUDElement.ShowElement(eHUDElement.XP);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.PLAYER_NAME)) {
			HUDElement.ShowElement(eHUDElement.PLAYER_NAME);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.LEADER_XP)) {
			HUDElement.ShowElement(eHUDElement.LEADER_XP);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.CHAT)) {
			HUDElement.ShowElement(eHUDElement.CHAT);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.SHOW_ME_HOW)) {
			HUDElement.ShowElement(eHUDElement.SHOW_ME_HOW);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.GOLD)) {
			HUDElement.ShowElement(eHUDElement.GOLD);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.RUM)) {
			HUDElement.ShowElement(eHUDElement.RUM);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.SKULLS)) {
			HUDElement.ShowElement(eHUDElement.SKULLS);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP)) {
			HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.NOTORIETY)) {
			HUDElement.ShowElement(eHUDElement.NOTORIETY);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.GANG)) {
			HUDElement.ShowElement(eHUDElement.GANG);
		}
		
		if(overlay) {
			UIEventListener.Get(overlay).onClick -= OnTapToContinue;
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.GOLD)) {
			HUDElement.ShowElement(eHUDElement.GOLD);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.RUM)) {
			HUDElement.ShowElement(eHUDElement.RUM);
		}
		
		if(HUDElement.IsUnlocked(eHUDElement.SKULLS)) {
			HUDElement.ShowElement(eHUDElement.SKULLS);
		}
	}
	private void Awake()
	{
		this.animator = base.GetComponent<Animator>();
		// Passed as out parameters, so the settings replace every field default before Init runs
		// its streak and draw logic.
		GameManager.Instance.GetCardGameSettings(out this.cardDetails, out this.jackpotChance, out this.jackpotAmount, out this.jackpotCost, out this.baseMultiplier, out this.maxBonus);
		if(this.overlay) {
			UIEventListener.Get(this.overlay).onClick += OnTapToContinue;
		}
	}
	
	/// <summary>
	/// Entry point: stores the draw count and streak day, resets panel visibility, fills the labels
	/// and timeline, and starts the intro.
	/// </summary>
	public void Init(int draws, int streak)
	{
		this.totalDraws = draws;
		streakDay = streak;
		
		if(this.banner) {
			NGUITools.SetActive(this.banner, true);
		}
		
		if(this.timelineBar) {
			NGUITools.SetActive(this.timelineBar, true);
		}
		
		if(this.next) {
			NGUITools.SetActive(this.next, false);
		}
	
		if(this.cardGame) {
			NGUITools.SetActive(this.cardGame, false);
		}
		
		if(this.rewards) {
			NGUITools.SetActive(this.rewards, false);
		}
		
		if(this.goodbye) {
			NGUITools.SetActive(this.goodbye, false);
		}
		
		if(this.draws) {
			NGUITools.SetActive(this.draws, false);
		}
		
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, false);
		}
		
		// The day label uses the streak passed in, while the streak label reads the streak stored
		// in GameManager.
		this.dayLabel.text = Language.Get("DAILY_CARDGAME_DAY", bl.wn(-1075472992)) + " " + streakDay.ToString();
		this.streakLabel.text = Language.Get("DAILY_CARDGAME_STREAK", bl.wn(-1075455300)).Replace("%s", GameManager.Instance.GetDailyRewardStreak().ToString());
		
		// Worked values: day 8 gives 10, day 12 gives 10 + 4*2 = 18, and day 53 reaches the cap of
		// 100.
		if(streakDay > 7) {
			streakBonus = 10 + ((streakDay - 8) * 2);
			
			if(streakBonus > 100) {
				streakBonus = 100;
			}
		}
		
		for(int i = 0; i < slots.Length; i++)
		{
			if(slots[i] == null) {
				continue;
			}
			// Slot i gets day i + streak - 4, so with streak 10, slot 0 shows day 6 and slot 4
			// shows day 10.
			slots[i].Init(i + streak - 4, streak, streak);
		}
		
		Refresh();
		this.StartCoroutine(PlayIntro());
	}
	
	/// <summary>
	/// After 1.35 s the step becomes 1, and the next tap calls ExitIntro, which cancels the Invoke
	/// scheduled here.
	/// </summary>
	private IEnumerator PlayIntro()
	{
		PlayAnimation(bl.wn(-1075453916), true);
		AudioManager.sharedInstance.playSfx(bl.wn(-1075453947));
		yield return new WaitForSeconds(1.35f);
		step++;
		this.Invoke(bl.wn(-1075453843), 20);
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, true);
		}
	}
	
	private void ExitIntro()
	{
		CancelInvoke(bl.wn(-1075453843));
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, false);
		}
		this.StartCoroutine(PlayExitIntro());
	}
	
	private IEnumerator PlayExitIntro()
	{
		PlayAnimation(bl.wn(-1075451984), true);
		yield return new WaitForSeconds(0.1f);
		// A building reward is shown only on days 3, 6, 9, 12 and 15, and only when streakDay is
		// above GameManager's stored streak. For example, day 9 with a stored streak of 8 shows
		// it, and day 10 never does.
		if(streakDay > 0 && streakDay < 16 && streakDay%3 == 0 && streakDay > GameManager.Instance.GetDailyRewardStreak()) {
			ShowRewards();
		}
		else {
			// This extra increment makes the jackpot intro's own increment land on 3, so the next
			// tap starts the card game rather than calling ExitRewards.
			step++;
			ShowJackpotButton();			
		}
	}
	
	private void ShowRewards()
	{
		this.rewardBuilding = GameManager.Instance.GetPremiumBuildingForCount(streakDay);
		GameManager.Instance.UpdateFreePremiumBuildings(streakDay);
		
		if(this.buildingRewardSprite) {
			// The sprite name is the enum name in lower case with "_lrg" appended.
			this.buildingRewardSprite.spriteName = this.rewardBuilding.ToString().ToLower() + "_lrg";
		}
		
		if(this.buildingRewardName) {
			this.buildingRewardName.text = Language.Get(this.rewardBuilding.ToString(), "Buildings").ToUpperInvariant();
		}
		
		if(this.buildingRewardDescription) {
			// Before day 15 the label names the next unlock day, for example 12 + 3 = 15. Day 15
			// has no later reward, so the label is hidden.
			if(this.streakDay < 15) {
				NGUITools.SetActive(this.buildingRewardDescription.gameObject, true);
				this.buildingRewardDescription.text = Language.Get("DAILY_CARDGAME_UNLOCK", bl.wn(-1075455300)).Replace("%s", (this.streakDay + 3).ToString());
			}
			else {
				NGUITools.SetActive(this.buildingRewardDescription.gameObject, false);
			}
		}
		this.StartCoroutine(PlayRewards());
	}
	
	private IEnumerator PlayRewards()
	{
		PlayAnimation(bl.wn(-1075453658), true);
		yield return new WaitForSeconds(1f);
		step++;
		this.Invoke(bl.wn(-1075453671), 20);
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, true);
		}
	}
	
	private void ExitRewards()
	{
		CancelInvoke(bl.wn(-1075453671));
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, false);
		}
		this.StartCoroutine(PlayExitRewards());
	}
	
	private IEnumerator PlayExitRewards()
	{
		PlayAnimation(bl.wn(-1075451928), true);
		yield return new WaitForSeconds(0.2f);
		ShowJackpotButton();
	}
	
	/// <summary>
	/// Sets up the preview. The cards get the unshuffled details, and the jackpot card is always
	/// filled as a jackpot through StoreJackpot(true).
	/// </summary>
	private void ShowJackpotButton()
	{
		if(this.jackpotLabel) {
			NGUITools.SetActive(this.jackpotLabel.gameObject, false);
		}
		
		if(this.jackpotCostDesc) {
			NGUITools.SetActive(this.jackpotCostDesc.gameObject, true);
		}
		
		if(this.jackpotCostLabel) {
			NGUITools.SetActive(this.jackpotCostLabel.gameObject, true);
			this.jackpotCostLabel.text = Language.Get("DAILY_CARDGAME_DRAWS_COST", bl.wn(-1075455300)).Replace("%s", this.jackpotCost.ToString());
		}
		
		if(this.cardDetails != null && cardDetails.Count > 0) {
			StoreCards(cardDetails);
		}
		
		StoreJackpot(true);
		
		foreach(Card tempCard in cards) {
			tempCard.SetFlipped(true);
		}
		this.jackpot.SetFlipped(true);
		
		this.StartCoroutine(PlayJackpotIntro());
	}
	
	/// <summary>
	/// The parameter shadows the field: cards is the detail list, and this.cards holds the Card
	/// components.
	/// </summary>
	private void StoreCards(List<CardDetails> cards)
	{
		if(cards == null || cards.Count <= 0) {
			return;
		}
		
		for(int i = 0; i < this.cards.Length; i++)
		{
			if(!this.cards[i]) {
				continue;
			}
			// Card slots beyond the list length reuse entry 0, so a one-entry list fills every
			// card with the same reward.
			if(i >= cards.Count) {
				// There is not enough cards in list, just default to the first card.
				this.cards[i].SetupData(cards[0].reward, cards[0].amount, streakBonus, false, maxBonus, baseMultiplier);
				this.cards[i].Hasdata = true;
			}
			else {
				this.cards[i].SetupData(cards[i].reward, cards[i].amount, streakBonus, false, maxBonus, baseMultiplier);
				this.cards[i].Hasdata = true;
			}
			// CardNumber is 1-based.
			this.cards[i].CardNumber = i + 1;
		}
	}
	
	/// <summary>
	/// isMega fills the jackpot unconditionally and leaves jackpotWon untouched. Only the random
	/// path sets jackpotWon, which later selects the win or lose label.
	/// </summary>
	private void StoreJackpot(bool isMega)
	{
		if(isMega) {
			this.jackpot.SetupData(CardRewards.JACKPOT, jackpotAmount, streakBonus, true, maxBonus, baseMultiplier * 2);
			this.jackpot.Hasdata = true;
		}
		else {
			// Unity's integer Range excludes the maximum, so this yields 1 to 99. With
			// jackpotChance 0.02 the threshold is 2, so only a roll of 1 wins, a chance of 1 in
			// 99.
			int confidence = UnityEngine.Random.Range(1, 100);
			
			if(confidence < (this.jackpotChance * 100)) {
				this.jackpot.SetupData(CardRewards.JACKPOT, jackpotAmount, streakBonus, true, maxBonus, baseMultiplier * 2);
				jackpotWon = true;
			}
			else {
				// A dud gets a zero amount and a zero streak bonus, but keeps the doubled
				// multiplier.
				this.jackpot.SetupData(CardRewards.DUD, 0, 0, true, maxBonus, baseMultiplier * 2);
				jackpotWon = false;
			}
		}
	}
	
	private IEnumerator PlayJackpotIntro()
	{
		PlayAnimation(bl.wn(-1075453532), true);
		AudioManager.sharedInstance.playSfx(bl.wn(-1075453565));
		yield return new WaitForSeconds(1.1f);
		step++;
		this.Invoke(bl.wn(-1075453461), 20);
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, true);
		}
	}
	
	/// <summary>
	/// Reached on the tap at step 3. It cancels the jackpot-intro Invoke, then turns every card
	/// face down before the shuffle.
	/// </summary>
	private void StartCardgame()
	{
		CancelInvoke(bl.wn(-1075453461));
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, false);
		}
		
		if(this.jackpotLabel) {
			jackpotLabel.text = Language.Get("DAILY_CARDGAME_JACKPOT", bl.wn(-1075455300));
		}
		
		foreach(Card tempCard in cards) {
			tempCard.FlipCardFaceUp(false);
			tempCard.SetFlipped(true);
		}
		
		this.jackpot.FlipCardFaceUp(false);
		this.jackpot.SetFlipped(true);
		
		this.StartCoroutine(PlayCardgameStart());
	}
	
	/// <summary>
	/// Fisher–Yates shuffle in place. For three items, n=2 swaps index 2 with a random index from 0
	/// to 2, then n=1 swaps index 1 with index 0 or 1. Lists of zero or one item are left
	/// unchanged.
	/// </summary>
	private void ShuffleCards<T>(List<T> list)
	{
		System.Random random = new System.Random();
		
		int n = list.Count;
		while (n > 1)
		{
			n--;
			int k = random.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
	
	/// <summary>
	/// The shuffled details are stored after 0.5 s, while the cards are face down. After another 2
	/// s the jackpot outcome is rolled for real, so jackpotWon is fixed before any card is flipped.
	/// </summary>
	private IEnumerator PlayCardgameStart()
	{
		PlayAnimation(bl.wn(-1075453589), true);
		AudioManager.sharedInstance.playSfx(bl.wn(-1075453629));
		yield return new WaitForSeconds(0.5f);
		
		if(cardDetails.Count > 0) {
			ShuffleCards<CardDetails>(cardDetails);
			StoreCards(cardDetails);
		}
		
		yield return new WaitForSeconds(2f);
		
		foreach(Card tempCard in cards) {
			tempCard.SetFlipped(false);
		}
		StoreJackpot(false);
		this.jackpot.SetFlipped(false);
	}
	
	/// <summary>
	/// The card reports back here after a flip. The jackpot card costs jackpotCost draws, and any
	/// other card costs one.
	/// </summary>
	internal void OnCardFlipped(int jackpotResult)
	{
		// -1 means you got a jackpot card, so add your draws like that.
		// Otherwise just add one.
		bool isJackpotCard = (jackpotResult < 0);
		
		if(isJackpotCard) {
			usedDraws += this.jackpotCost;
			GameManager.Instance.AddDailyCardGameDraws(jackpotCost);
			if(this.jackpotLabel) {
				NGUITools.SetActive(this.jackpotLabel.gameObject, true);
				if(jackpotWon) {
					this.jackpotLabel.text = Language.Get("DAILY_CARDGAME_JACKPOT_WIN", bl.wn(-1075455300));
				}
				else {
					this.jackpotLabel.text = Language.Get("DAILY_CARDGAME_JACKPOT_LOSE", bl.wn(-1075455300));
				}
			}
		}
		else {
			usedDraws++;
			GameManager.Instance.AddDailyCardGameDraws(1);
		}
		
		
		// When draws are used up mid-explosion, this step is left to OnCardsExplode, which repeats
		// the same check once the cards have moved out.
		if(usedDraws >= totalDraws && !isExploding) {
			SetCardsInteractive(true);
			PlayAnimation("card", true);
			
		}
		
		
		// Report back to server the draws used and the draws left.
		JSONObject request = new JSONObject(JSONObject.Type.OBJECT);
		// Example: with 3 total draws and 2 used, the request sends draws 1 and claimed 2.
		request.AddField("draws", totalDraws - usedDraws);
		request.AddField("claimed", usedDraws);
		request.AddField("result", isJackpotCard);
		
		// The request name is the encoded prefix followed by GameManager's streak. The trailing
		// null and false go to the RequestDailyDrawCard constructor unchanged.
		NetworkManager.Instance.Send_Request(new RequestDailyDrawCard(bl.wn(-1075453224) + GameManager.Instance.GetDailyRewardStreak(), new Hashtable {
			{"data", request.Print(false)}
		}, null, false));
		
		Refresh();
	}
	
	/// <summary>
	/// Null entries in cards are skipped, but the jackpot card is called directly.
	/// </summary>
	private void SetCardsInteractive(bool interactive)
	{
		
		for(int i = 0; i < this.cards.Length; i++)
		{
			if(!this.cards[i]) {
				continue;
			}
			this.cards[i].SetInteractive(interactive);
		}
		this.jackpot.SetInteractive(interactive);
	}
	
	/// <summary>
	/// A negative howManyRevealed shows the jackpot's win or lose label, the same way OnCardFlipped
	/// does.
	/// </summary>
	internal void OnJackpotTimeout(int howManyRevealed)
	{
		jackpotTimeouts++;
		
		if(howManyRevealed < 0 && jackpotLabel) {
			NGUITools.SetActive(this.jackpotLabel.gameObject, true);
			if(jackpotWon) {
				this.jackpotLabel.text = Language.Get("DAILY_CARDGAME_JACKPOT_WIN", bl.wn(-1075455300));
			}
			else {
				this.jackpotLabel.text = Language.Get("DAILY_CARDGAME_JACKPOT_LOSE", bl.wn(-1075455300));
			}
		}
		if(jackpotTimeouts >= 2) {
			SetCardsInteractive(false);
		}
	}
	
	/// <summary>
	/// Updates the remaining-draw label and latches outOfDraws once the count drops below 1.
	/// </summary>
	public void Refresh()
	{
		this.drawsLabel.text = (totalDraws - usedDraws).ToString();
		if(totalDraws - usedDraws < 1) {
			outOfDraws = true;
		}
	}
	
	/// <summary>
	/// Once out of draws, this returns true whatever the cost. Otherwise the remaining draws must
	/// cover jackpotCost; for example, 2 left with a cost of 1 allows the flip.
	/// </summary>
	internal bool CanFlipJackpotCard()
	{
		if(outOfDraws) {
			return true;
		}
		return (totalDraws - usedDraws) >= this.jackpotCost;
	}
	
	/// <summary>
	/// Locks taps on every card until OnCardsExplode, hides the cost labels and starts the spin.
	/// </summary>
	internal void ActivateJackpotCard()
	{
		if(!CanFlipJackpotCard()) {
			return;
		}
		// Cards should stop reacting to taps.
		
		foreach(Card tempCard in cards) {
			tempCard.DisableTap(true);
		}
		this.jackpot.DisableTap(true);
		
		if(this.jackpotCostDesc) {
			NGUITools.SetActive(this.jackpotCostDesc.gameObject, false);
		}
		
		if(this.jackpotCostLabel) {
			NGUITools.SetActive(this.jackpotCostLabel.gameObject, false);
		}
		StartCoroutine(PlaySpinning());
	}
	
	/// <summary>
	/// The spin ends either on a tap after 0.75 s, once isSpinning is set and the overlay is
	/// active, or through the Invoke after 3 s. EndSpinning cancels that Invoke.
	/// </summary>
	private IEnumerator PlaySpinning()
	{
		PlayAnimation(bl.wn(-1075453827), true);
		AudioManager.sharedInstance.playSfx(bl.wn(-1075453869));
		yield return new WaitForSeconds(0.75f);
		isSpinning = true;
		this.Invoke(bl.wn(-1075453772), 3f);
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, true);
		}
	}
	
	private void EndSpinning()
	{
		CancelInvoke(bl.wn(-1075453772));
		this.isSpinning = false;
		
		PlayAnimation(bl.wn(-1075453138), true);
		
		// Looks up the sound by the same encoded name PlaySpinning played, so the spinning sound
		// stops as the explosion starts.
		AudioSource spinningSound = AudioManager.sharedInstance.getPlayingSfxSource(bl.wn(-1075453869));
		if(spinningSound) {
			spinningSound.Stop();	
		}
		
		this.isExploding = true;
		// The overlay stays active from PlaySpinning, and isExploding is now set, so the next tap
		// calls StartMovingOut.
		this.jackpot.Explode(outOfDraws);
		this.Invoke(bl.wn(-1075453182), 20);
	}
	
	private void StartMovingOut()
	{
		CancelInvoke(bl.wn(-1075453182));
		// Everything moves out.
		this.isExploding = false;
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, false);
		}
		
		this.StartCoroutine(PlayMovingOut());		
	}
	
	private IEnumerator PlayMovingOut()
	{
		PlayAnimation(bl.wn(-1075453818), true);
		yield return new WaitForSeconds(1f);
		OnCardsExplode();
	}
	
	/// <summary>
	/// Restores taps after the move-out animation, then applies the same end-of-draws step as
	/// OnCardFlipped.
	/// </summary>
	private void OnCardsExplode()
	{
		foreach(Card tempCard in cards) {
			tempCard.DisableTap(false);
		}
		this.jackpot.DisableTap(false);
		if(usedDraws >= totalDraws) {
			SetCardsInteractive(true);
			PlayAnimation("card", true);
		}
	}
	
	/// <summary>
	/// Shifts the timeline forward one day: slot i now gets day i + streakDay - 3.
	/// </summary>
	public void ShowNextDraw()
	{
		int j = this.streakDay + 1;
		for(int i = 0; i < this.slots.Length; i++)
		{
			if(this.slots[i] == null) {
				continue;
			}
			this.slots[i].Init(i + j - 4, this.streakDay, j);
		}
		
		if(nextLabel) {			
			System.DateTime serverTime = NetworkManager.GetServerTime();
			// The time of day is removed, so the target is midnight. A server time of 14:30:15
			// gives 00:00:00 the next day, and the label shows 9:29:45.
			System.DateTime nextDay = serverTime.Date.AddDays(1);
			this.nextLabel.text = ToolKit.GetTimeAsString(nextDay.Subtract(serverTime));
		}
		
		this.StartCoroutine(PlayNextDraw());
	}
	
	/// <summary>
	/// After 2 s the step becomes 4, so the next tap calls Close.
	/// </summary>
	private IEnumerator PlayNextDraw()
	{
		PlayAnimation(bl.wn(-1075453708), true);
		yield return new WaitForSeconds(2f);
		this.step++;
		this.Invoke(bl.wn(-1075453742), 20);
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, true);
		}
	}
	
	private void Close()
	{
		CancelInvoke(bl.wn(-1075453742));
		if(this.overlay) {
			NGUITools.SetActive(this.overlay, false);
		}
		
		this.StartCoroutine(PlayClose());
	}
	
	/// <summary>
	/// The panel is hidden only after the 0.4 s closing animation has had time to play.
	/// </summary>
	private IEnumerator PlayClose()
	{
		PlayAnimation(bl.wn(-1075451962), true);
		yield return new WaitForSeconds(0.4f);
		GUIManager.Instance.HideCurrentInGamePanel();
	}
	
	/// <summary>
	/// Spinning is checked first, then exploding, then step. Steps outside 1 to 4 (such as 0 before
	/// the intro ends) ignore the tap.
	/// </summary>
	private void OnTapToContinue(GameObject g)
	{
		if(isSpinning) {
			EndSpinning();
		}
		else if(this.isExploding) {
			StartMovingOut();
		}
		else {
			switch(this.step)
			{
			case 1:
				ExitIntro();
				break;
			case 2:
				ExitRewards();
				break;
			case 3:
				StartCardgame();
				break;
			case 4:
				Close();
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Returns silently when no Animator is attached; otherwise it plays the named state.
	/// </summary>
	internal void PlayAnimation(string stateName, bool force)
	{
		if(this.animator == null) {
			return;
		}
		
		this.animator.Play(stateName);
	}
	
	/// <summary>
	/// Returns the same difference that Refresh shows on the label.
	/// </summary>
	internal int GetDrawsLeft()
	{
		return totalDraws - usedDraws;
	}
}
