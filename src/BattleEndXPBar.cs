/*
 * Animates the leader XP bar from the XP and level held before the battle to the current ones.
 * Fill blanks the bar when there is no leader; otherwise it starts FillRoutine. FillRoutine shows
 * the old progress, waits, then fills the bar with a glow and a looping sound, pausing at each
 * level threshold for a burst, a banner and a sound. XP and each level's requiredxp share one
 * running scale, so the bar shows progress between the current level's requirement and the next
 * one's.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class BattleEndXPBar : MonoBehaviour {
	public UISlider xpSlider;
	public UILabel xpLabel;
	public UILabel xpLevel;
	public Transform master;
	
	public void Fill()
	{
        // A Leader value of 0 blanks the bar and both labels, and no routine runs.
        if ((int)LeaderManager.Instance.Leader == 0)
        {
            xpSlider.value = 0f;
            xpLabel.text = string.Empty;
            xpLevel.text = string.Empty;
            return;
        }
        StartCoroutine(FillRoutine());
	}
	
	IEnumerator FillRoutine()
	{
        float currentXP = LeaderManager.Instance.previousXP;
        int currentLevel = LeaderManager.Instance.previousLevel;
        // At max level there is no next entry in leaderXPLevels, so the bar is shown full and the
        // routine ends before indexing currentLevel + 1.
        if (currentLevel == LeaderManager.LEADER_MAX_LEVEL)
        {
            xpSlider.value = 1f;
            xpLevel.text = string.Empty + currentLevel;
            xpLabel.text = Language.Get("XP_MAX_LEVEL_TOP");
            yield break;
        }
        float speed = 0.25f;
        // Example: if level 2 requires 100 and level 3 requires 300, then at 150 XP totalXP is
        // 200, the slider reads 0.25 and the label shows "150/300".
        int totalXP = LeaderManager.Instance.leaderXPLevels[currentLevel + 1].requiredxp - LeaderManager.Instance.leaderXPLevels[currentLevel].requiredxp;
        xpSlider.value = (float)(currentXP - LeaderManager.Instance.leaderXPLevels[currentLevel].requiredxp) / totalXP;
        xpLabel.text = Mathf.CeilToInt(currentXP) + "/" + LeaderManager.Instance.leaderXPLevels[currentLevel+1].requiredxp;
        xpLevel.text = string.Empty + currentLevel;
        yield return new WaitForSeconds(3f);
        GameObject fill = (GameObject)Instantiate(Resources.Load("xpbar_glow"));
        fill.transform.parent = xpSlider.thumb.transform;
        fill.transform.localPosition = Vector3.zero;
        Transform fx = fill.transform.GetChild(0);
        fx.localPosition = new Vector3(fx.localPosition.x + 0.01f, fx.localPosition.y, fx.localPosition.z);
        GameObject fillAudio = new GameObject();
		fillAudio.transform.position = Vector3.zero;
        AudioSource fillloop = fillAudio.AddComponent<AudioSource>();
        fillloop.clip = Resources.Load("SFX/UI/hud_bonus_bar_fill") as AudioClip;
        fillloop.loop = true;
        fillloop.Play();
        // Runs until both the rounded XP and the level reach the leader's current values.
        while (Mathf.CeilToInt(currentXP) < LeaderManager.Instance.Leader_XP || currentLevel < LeaderManager.Instance.Leader_XPLevel)
		{
            // Adds totalXP * 0.25 per second, so each level takes about four seconds to fill
            // whatever its size.
            currentXP += totalXP * speed * Time.deltaTime;
            if (LeaderManager.Instance.leaderXPLevels[currentLevel + 1].requiredxp <= currentXP)
            {
                xpSlider.value = 1f;
                xpLabel.text = LeaderManager.Instance.leaderXPLevels[currentLevel + 1].requiredxp + "/" + LeaderManager.Instance.leaderXPLevels[currentLevel+1].requiredxp;
                GameObject burst = (GameObject)Instantiate(Resources.Load("xp_bar_ring_burst"));
                burst.transform.parent = xpLevel.transform.parent;
                burst.transform.localPosition = Vector3.zero;
                GameObject banner = (GameObject)Instantiate(Resources.Load("levelup_banner"));
                banner.transform.parent = master;
                banner.transform.localPosition = Vector3.zero;
                AudioManager.sharedInstance.PlaySound("bonusslider_levelup", true);
                fillloop.Pause();              
                yield return new WaitForSeconds(2f);
                currentLevel++;
                xpLevel.text = string.Empty + currentLevel;
                // Reaching max level leaves the loop, because another pass would read an entry
                // past the last level; the glow and sound are still destroyed below.
                if (currentLevel == LeaderManager.LEADER_MAX_LEVEL)
                {
                    xpSlider.value = 1f;
                    break;
                }
                totalXP = LeaderManager.Instance.leaderXPLevels[currentLevel + 1].requiredxp - LeaderManager.Instance.leaderXPLevels[currentLevel].requiredxp;
                fillloop.Play();
            }
            // Clamping at the final XP keeps the last frame's step from overshooting the target.
            currentXP = Mathf.Clamp(currentXP, 0f, LeaderManager.Instance.Leader_XP);
            xpSlider.value = (float)(currentXP - LeaderManager.Instance.leaderXPLevels[currentLevel].requiredxp) / totalXP;
            xpLabel.text = Mathf.CeilToInt(currentXP) + "/" + LeaderManager.Instance.leaderXPLevels[currentLevel+1].requiredxp;
            yield return null;
        }
        Destroy(fillAudio);
        Destroy(fill);
	}
}
