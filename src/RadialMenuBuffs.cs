/*
 * Fills a row of buff slots from the active stronghold buffs and hides the slots left over, or
 * hides the whole menu when the stronghold buff is not active or the slot lists are unusable.
 * OnEnable walks the buff list and calls alterBuffName for each active buff. _spriteCount is the
 * shared cursor: alterBuffName fills the slot at the cursor and advances it, and OnEnable's
 * closing loop hides every slot from the cursor to the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadialMenuBuffs : MonoBehaviour
{
	public UISprite _sprite1;
	public List<UISprite> _sprites;
	public List<UILabel> _labels;
	private int _spriteCount;
	/// <summary>
	/// Read by slot index: slot i is checked against the buff at the same position here.
	/// </summary>
	private BuffID[] _stashBuffs = new BuffID[]
	{
		BuffID.BOLSTER_LOCKS,
		BuffID.FORTIFY_WALLS,
		BuffID.ADJUST_SIGHTS,
		BuffID.HIDDEN_STASH
	};

	private void OnEnable()
	{
		// The sprite and label lists are indexed in step, so they must be non-null and the same
		// length; otherwise the whole menu is hidden.
		if (BuffManager.Instance && BuffManager.Instance.SatisfiesActiveBuff(BuffCategory.BUFF_SHOP_STRONGHOLD) && _sprites != null && _labels != null && BuffManager.Instance && _sprites.Count == _labels.Count)
		{
			_spriteCount = 0;
			{
				for (int i = 0; i < _sprites.Count; i++)
				{
					ActiveBuff buffByTypeFromList = BuffManager.Instance.GetActiveBuff(false, _stashBuffs[i]);
					// Only buffs whose rowingtype is not NONE take a slot, so active buffs are
					// packed to the front.
					if (buffByTypeFromList.buff.rowingtype != BuffID.NONE)
					{
						this.alterBuffName(buffByTypeFromList.buff);
					}
				}
			}
			while (this._spriteCount < this._sprites.Count)
			{
				if (this._sprites[this._spriteCount] != null && this._sprites[this._spriteCount].cachedTransform != null)
				{
					NGUITools.SetActive(this._sprites[this._spriteCount].cachedTransform.parent.gameObject, false);
				}
				this._spriteCount++;
			}
		}
		else
		{
			NGUITools.SetActive(base.gameObject, false);
		}
	}

	private void alterBuffName(StaticBuff buff)
	{
		UISprite sprite = this._sprites[this._spriteCount];
		UISprite uISprite = new UISprite();
		// If the sprite or label is missing, the cursor stays put, so the next active buff tries
		// the same slot.
		if (this._sprites[this._spriteCount] != null && this._labels[this._spriteCount] != null)
		{
			BuffManager.Instance.GetYieldTypeSprite(buff.yieldType, ref sprite, ref uISprite);
			// Mathf.Sign gives 1 for zero and positives, so yieldMax 10 shows "-10%". A negative
			// yieldMax gets no prefix because its own ToString already carries the minus: -10 also
			// shows "-10%".
			string text = ((Mathf.Sign((float)buff.yieldMax) != -1f) ? "-" : string.Empty);
			this._labels[this._spriteCount].text = Language.Get(buff.nameLocalized + "_UI", "UI").Replace("<<<1>>>", text + buff.yieldMax.ToString() + "%");
			NGUITools.SetActive(this._sprites[this._spriteCount].cachedTransform.parent.gameObject, true);
			this._spriteCount++;
		}
	}
}
