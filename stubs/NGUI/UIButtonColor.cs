// Stands in for the UI widget plug-in's UIButtonColor: tints a button's widget by its state (normal, hover, pressed, disabled).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	/// <summary>The object whose widget is tinted; the button's own object when left empty.</summary>
	public GameObject tweenTarget;

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	/// <summary>Seconds a colour change takes when it is not immediate.</summary>
	public float duration = 0.2f;

	protected Color mDefaultColor = Color.white;
	protected bool mInitDone = false;
	protected State mState = State.Normal;

	/// <summary>Whether the button takes input; a disabled button shows disabledColor.</summary>
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>Finds the target and remembers its colour as the normal one.</summary>
	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null) mDefaultColor = widget.color;
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnSelect(bool isSelected)
	{
		if (isEnabled) SetState(isSelected ? State.Hover : State.Normal, false);
	}

	protected void SetState(State state, bool immediate)
	{
		if (!mInitDone) OnInit();
		mState = state;
		ApplyColor(ColorOf(state), immediate);
	}

	/// <summary>
	/// Tints the target with the colour of the current state (the disabled colour when the button
	/// is disabled); with 'doChildren' the buttons below this one update their colour as well.
	/// </summary>
	public void UpdateColor(bool immediate = false, bool doChildren = false)
	{
		if (!mInitDone) OnInit();
		if (!isEnabled) mState = State.Disabled;
		else if (mState == State.Disabled) mState = State.Normal;
		ApplyColor(ColorOf(mState), immediate);
		if (!doChildren) return;
		UIButtonColor[] buttons = GetComponentsInChildren<UIButtonColor>(true);
		if (buttons == null) return;
		for (int i = 0; i < buttons.Length; ++i)
			if (buttons[i] != null && buttons[i] != this) buttons[i].UpdateColor(immediate, false);
	}

	Color ColorOf(State s)
	{
		switch (s)
		{
			case State.Hover: return hover;
			case State.Pressed: return pressed;
			case State.Disabled: return disabledColor;
			default: return mDefaultColor;
		}
	}

	void ApplyColor(Color c, bool immediate)
	{
		if (tweenTarget == null) return;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget == null) return;
		if (immediate || duration <= 0f)
		{
			TweenColor running = tweenTarget.GetComponent<TweenColor>();
			if (running != null) running.enabled = false;
			widget.color = c;
		}
		else
		{
			TweenColor.Begin(tweenTarget, duration, c);
		}
	}
}
