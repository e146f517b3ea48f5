/*
 * Tracks press, hold and release on an object and passes each change to optional callbacks. Press
 * and release fire only when the state actually changes, so repeated OnPress calls notify once.
 * OnHeld notifies on every call, and release clears both flags. Transform and GameObject lookups
 * are cached on first access.
 */
using UnityEngine;

public class TouchableObject : MonoBehaviour
{
    [System.NonSerialized]
    public Collider cachedCollider;
    bool pressed = false;
    bool held = false;

	Transform mTransform;
	GameObject mGameObject;

    public System.Action<TouchableObject> onPress;
    public System.Action<TouchableObject> onRelease;
    public System.Action<TouchableObject> onHeld;

    public bool IsPressed
    {
        get { return pressed; }
    }

	public bool IsHeld
	{
		get{ return held; }
	}

	public Transform cachedTransform { get { if (!mTransform) mTransform = transform; return mTransform; } }
	public GameObject cachedGameObject { get { if (!mGameObject) mGameObject = gameObject; return mGameObject; } }

    // Use this for initialization
    public virtual void Start()
    {
        // A collider assigned from outside is kept; the lookup runs only when none is set.
        if (!cachedCollider)
            cachedCollider = GetComponent<Collider>();
    }

    public virtual void OnPress()
    {
        if (!pressed)
        {
            pressed = true;

            if (onPress != null)
                onPress(this);
        }
    }

    public virtual void OnRelease()
    {
        if (pressed)
        {
            pressed = false;
			// Clearing held on release makes the next hold after a new press start fresh.
			held = false;
            if (onRelease != null)
                onRelease(this);
        }
    }

	public virtual void OnHeld()
	{

		if (!held)
		{
			held = true;
		}
        
        if (onHeld != null)
			onHeld(this);
	}

    public virtual void OnDestroy()
    {
        ToolKit.ClearAnimations(this.gameObject);
    }
}
