// Standard libraries

// 3rd party libraries
using UnityEngine;

/// <summary>
/// Shows the number of unspent leader skillpoints in a label, alongside the sprite on the same
/// object, and hides both when none remain.
/// </summary>
public class LeaderTalentIndicator : MonoBehaviour
{
    #region Variables

    private Transform cachedTrans;

    public UILabel pointText;

    private UISprite background;

    private GameObject cachedGO;
    #endregion

    #region Properties

    /// <summary>
    /// Gets a cached <see cref="Transform">Transform</see> component.
    /// </summary>
    /// <value>A <see cref="Transform"/> component.</value>
    public Transform cachedTransform
    {
        get
        {
            if (!this.cachedTrans)
            {
                this.cachedTrans = base.transform;
            }
            return this.cachedTrans;
        }
    }

	#endregion

	#region Methods

	#region MonoBehaviour

    private void Awake()
    {
        // The sprite on this object serves as the background; if it is missing, OnEnable and
        // OnDisable change nothing.
        this.background = this.cachedTransform.GetComponent<UISprite>();
	}

	private void OnEnable()
	{
        // Both parts are shown only when a leader is chosen and its RemainingSkillpoint is
        // non-zero; UpdateIndicator then writes the number.
        if (this.pointText && this.background && LeaderManager.Instance.Leader != UnitTypes.NONE && LeaderManager.Instance.GetLeaderByUnit(LeaderManager.Instance.Leader).RemainingSkillpoint != 0)
        {
            this.pointText.enabled = true;
            this.background.enabled = true;

            this.UpdateIndicator();
        }
	}

	private void OnDisable()
	{
        if (this.pointText && this.background)
        {
            this.pointText.enabled = false;
            this.background.enabled = false;
        }
	}

	#endregion

	public void UpdateIndicator()
	{
		// Remaining points are total skillpoints minus used ones; zero reuses OnDisable to hide
		// both parts, while any other value, negative included, is shown.
		int indicatorValue = LeaderManager.Instance.Leader_Skillpoints - LeaderManager.Instance.GetLeaderUsedSkillpoints();
		if(indicatorValue == 0)
		{
			this.OnDisable();
		}
		else
		{
			if(this.pointText)
			{
                this.pointText.enabled = true;
                this.pointText.text = indicatorValue.ToString();
            }
            if (this.background)
			{
                this.background.enabled = true;
            }
		}
	}

	#endregion
}
