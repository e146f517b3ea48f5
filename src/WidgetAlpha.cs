/*
 * Keeps the public alpha field and the NGUI widget's alpha in two-way sync, in the editor as well
 * as in play. m_rememberAlpha records the value both sides last agreed on.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WidgetAlpha : MonoBehaviour
{
    public UIWidget widget;

    public float alpha = 1f;
    private float m_rememberAlpha = 1f;

    // Use this for initialization
    void Start()
    {
        if(widget == null)
        {
            this.enabled = false;
            return;
        }
        alpha = widget.alpha;
        m_rememberAlpha = alpha;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(widget == null)
        {
            this.enabled = false;
            return;
        }

        // If alpha was edited since the last frame, it is pushed to the widget. Otherwise a change
        // made on the widget flows back into alpha.
        if (alpha != m_rememberAlpha)
        {
            widget.alpha = alpha;
            m_rememberAlpha = alpha;
        }
        else
        {
            if (alpha != widget.alpha)
            {
                alpha = widget.alpha;
                m_rememberAlpha = alpha;
            }
        }
    }
}
