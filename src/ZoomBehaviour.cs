/*
 * Turns two-finger pinch gestures and the mouse scroll wheel into one zoom value per call, clamped
 * to ±5. A pinch only counts when the finger distance changes by more than varianceInDistances and
 * both fingers move faster than minPinchSpeed. The result is then smoothed over frames through
 * m_ZoomSpeedSmoothed. HandlePinch is meant to be called once per frame, because the smoothing
 * state carries over between calls.
 */
using UnityEngine;
using FuseMisc;

public class ZoomBehaviour
{
    #region Private Members

	/// <summary>
	/// Scales only the scroll-wheel part, not the pinch part.
	/// </summary>
	public int ZoomSpeed = 300;
	/// <summary>
	/// A dead zone in pixels. Changes in finger distance smaller than this are ignored.
	/// </summary>
	public float varianceInDistances = 10;
	/// <summary>
	/// Minimum finger speed in pixels per second, taken from deltaPosition over deltaTime.
	/// </summary>
	public float minPinchSpeed = 12;
	
	/// <summary>
	/// used for smoother app feeling
	/// </summary>
	private float m_ZoomSpeedSmoothed = 0.0f;
	
    private float m_DistTouch = 0;
    private int m_IsZooming = 0;
    private Vector2 m_PrevDist = new Vector2(0, 0);
    private Vector2 m_CurDist = new Vector2(0, 0);

	private float t0Speed;
	private float t1Speed;

    #endregion

    #region Public Members
   	/// <summary>
	/// /camera speed on pinch/zoom
	/// </summary>
	public float m_SpeedFactorAtMin = 0.3f;
    #endregion

	/// <summary>
	/// handles pinch /scrollwheel
	/// </summary>
	public float HandlePinch(float a_SpeedModifier=0.1f)
    {
		//	handle pinch (force scale by distance fingers are aparts)
		float _zoomSpeed = 0.0f;
		
		if(Input.touchCount == 2) {
			//		if two fingers touch
			
			Touch t0 = Input.GetTouch(0);
			
			if(t0.phase == TouchPhase.Moved) {
				Touch t1 = Input.GetTouch(1);
				
				if(t1.phase == TouchPhase.Moved) {
					
					
					m_CurDist = Input.GetTouch(0).position - Input.GetTouch(1).position;	//current distance between finger touches
					// Earlier finger positions are rebuilt by subtracting each touch's
					// deltaPosition. m_DistTouch is positive when the fingers spread apart and
					// negative when they close together.
					m_PrevDist = Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition); //difference in previous locations using delta positions
					m_DistTouch = (m_CurDist.magnitude - m_PrevDist.magnitude);
					
					t0Speed = Input.GetTouch(0).deltaPosition.magnitude/Input.GetTouch(0).deltaTime;
					t1Speed = Input.GetTouch(1).deltaPosition.magnitude/Input.GetTouch(1).deltaTime;

					if(m_DistTouch + varianceInDistances < 0 && t0Speed > minPinchSpeed && t1Speed > minPinchSpeed)
					{
                        // pinch
						_zoomSpeed = -1;
					}
					// Example: fingers spread by 15 px with variance 10 gives 15 - 10 > 0, so the
					// result is +1 if both fingers are fast enough.
					if (m_DistTouch - varianceInDistances > 0 && t0Speed > minPinchSpeed && t1Speed > minPinchSpeed)
					{
                        // zoom
						_zoomSpeed = 1;
					}
				}	
			}
		}
		
		
		float value = _zoomSpeed * 0.07f;
		
		// Example: one +1 frame gives (0 + 0.07) * 0.5 = 0.035, and a following idle frame gives
		// 0.0175.
		m_ZoomSpeedSmoothed = (m_ZoomSpeedSmoothed + value)*0.5f;
		
		//	handle scroll wheel
		float _scrollSpeed = Input.GetAxis(Constants.Input.MOUSE_SCROLLWHEEL) * 16.0f * ZoomSpeed * a_SpeedModifier;
        // With the defaults, a scroll axis of 0.1 gives 0.1 * 16 * 300 * 0.1 = 48, while a
        // smoothed pinch of 0.035 adds only 0.035 * 10 * 0.1 = 0.035.
        _scrollSpeed += m_ZoomSpeedSmoothed * 10.0f * a_SpeedModifier;
		
		// The 48 from the example above is clamped to 5.
		_scrollSpeed = Mathf.Clamp(_scrollSpeed, -5.0f, 5.0f);
		
		return _scrollSpeed;
    }
}
