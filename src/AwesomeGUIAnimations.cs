/*
 * Drives a UI element's Animator for close, press and release animations, and switches the
 * Animator off once it settles back in its idle state. Start finds or adds the Animator and
 * launches a watcher coroutine. OnPress starts the watcher again after playing a press or release
 * animation, and the updatingAnimation flag stops a second watcher from running alongside the
 * first.
 */
using UnityEngine;
using System.Collections;

public class AwesomeGUIAnimations : MonoBehaviour
{    
    public string CloseAnimation;
    public string ButtonPressAnim, ButtonReleaseAnim;
	public string IdleAnim = "Idle";
    public bool DisableOnStart;

    public Animator _anim;
    
    bool updatingAnimation;
    

    // Use this for initialization
    public void Start () 
    {
		if (_anim == null) _anim = gameObject.GetComponent<Animator>();
		if (_anim == null) _anim = gameObject.AddComponent<Animator>();
		_anim.enabled = !DisableOnStart;
        StartCoroutine(updateAnimation());
    }
	void OnDisable()
	{
		// Coroutines stop when the object is disabled, so the running watcher is gone.
		updatingAnimation = false;
	}
	void OnDestroy()
	{
		ToolKit.ClearAnimations(this.gameObject);
	}
    /// <summary>
    /// Waits one frame so a state that was just played is active, keeps the Animator enabled until
    /// layer 0 reports IdleAnim, and then disables it.
    /// </summary>
    IEnumerator updateAnimation ()
    {
        if (updatingAnimation)
            yield break;

        updatingAnimation = true;

        yield return null;
        
        while (!_anim.GetCurrentAnimatorStateInfo(0).IsName(IdleAnim))
        {
            _anim.enabled = true;
            yield return null;
        }

        _anim.enabled = false;
        updatingAnimation = false;
    }
	
	/// <summary>
	/// The object is destroyed after destroyAfterTime seconds, 0.5 by default, whether or not the
	/// close animation has finished.
	/// </summary>
	public void PlayCloseAnimation(float destroyAfterTime = 0.5f)
	{
		if ( _anim == null || string.IsNullOrEmpty( CloseAnimation ) )
			return;
		_anim.enabled = true;
		_anim.Play ( CloseAnimation );
		Destroy ( gameObject, destroyAfterTime );
	}
    
    void OnPress(bool pressed)
    {
        // Both the press and the release names must be set; otherwise the press is ignored.
        if (_anim == null || string.IsNullOrEmpty( ButtonPressAnim ) || string.IsNullOrEmpty( ButtonReleaseAnim ) )
            return;
        _anim.enabled = true;

        if (pressed)
			_anim.Play(ButtonPressAnim);
        if (!pressed)
            _anim.Play(ButtonReleaseAnim);

        StartCoroutine(updateAnimation());
    }
}
