using UnityEngine;
using System;

/// <summary>
/// Tooltip that scales in from zero, then scales out and deactivates itself once Deactivate is
/// called.
/// </summary>
public class SimpleTooltip : MonoBehaviour
{
    // Displaying of child
    private float kFadeTime = 0.075f;
    private bool _startClosing;
    private float _progress;

    //Set by unity
    [NonSerialized]
    public GameObject cachedGameObject;
    [NonSerialized]
    public Transform cachedTransform;
    public UILabel _header;
    public UILabel _description;
    public Transform _offset;

    public Action onTooltipClicked;

    /// <summary>
    /// Sets the labels of this widget.
    /// </summary>
    public void SetText(string inHeader, string inDescription)
    {
        _header.text = inHeader;
        _description.text = inDescription;
        // Restarts the open animation, so calling this on a closing tooltip reopens it.
        _startClosing = false;
        _progress = 0;
    }

    /// <summary>
    /// Sets time it takes for this widget to fade.
    /// </summary>
    public void SetFadeTime(float inTime)
    {
        kFadeTime = Mathf.Max(0.1f, inTime);
    }

    /// <summary>
    /// Sets the position offset of this widget.
    /// </summary>
    public void SetOffset(Vector2 inOffset)
    {
        if (_offset)
        {
            _offset.localPosition = new Vector3(inOffset.x, inOffset.y, 0);
        }
    }

    void Awake()
    {
        cachedGameObject = gameObject;
        cachedTransform = transform;
        if (_offset == null)
        {
            _offset = cachedTransform.FindChild("offset");
        }
        _startClosing = false;
        _progress = 0;
    }

    void Update()
    {
        // _progress keeps counting after the open ends; only SetText, Awake and Deactivate reset
        // it.
        _progress += Time.deltaTime;

        if (!_offset)
        {
            return;
        }
        if (!_startClosing)
        {
            if (_progress < kFadeTime)
            {
                float t = _progress / kFadeTime;
                _offset.localScale = new Vector3(t, t, 1f);
            }
            else
            {
                _offset.localScale = Vector3.one;
            }
        }
        else
        {
            if (_progress <= kFadeTime)
            {
                float t = 1f - (_progress / kFadeTime);
                _offset.localScale = new Vector3(t, t, 1f);
            }
            else
            {
                // Scale goes back to one before the object is disabled, so a later activation does
                // not start shrunk.
                _offset.localScale = Vector3.one;
                NGUITools.SetActive(gameObject, false);
            }
        }
    }

    void OnClick()
    {
        // Closing starts before the callback, so the callback can call SetText to reopen the
        // tooltip.
        Deactivate();

        // Let the tooltip do an on click function
        if (onTooltipClicked != null)
        {
            onTooltipClicked.Invoke();
        }
    }

    /// <summary>
    /// Starts hiding this widget.
    /// </summary>
    public void Deactivate()
    {
        _startClosing = true;
        _progress = 0;
    }
}
