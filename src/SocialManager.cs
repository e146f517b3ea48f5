/*
 * Signs the local user in to the platform social network through Unity's Social API and then loads
 * their friends list. It exists as a single persistent object. Start calls Authenticate after a
 * short delay; if the user is already signed in, it goes straight to LoadFriends. Otherwise the
 * platform's sign-in result raises onAuthenticated, which reaches OnAuthenticated and then
 * LoadFriends. A successful friends load raises onFriendsLoaded, which sets the loaded flags.
 * Meanwhile a coroutine keeps writing the sign-in state and the friends to a label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SocialManager : MonoBehaviour
{
	/// <summary>
	/// Set only after a successful friends load, and cleared each time Authenticate runs.
	/// </summary>
	bool								m_friendsLoaded = false;
	
    static SocialManager                cInstance;
    /// <summary>
    /// Set on application quit so that Instance stops creating a new manager while objects are
    /// being torn down.
    /// </summary>
    static bool                         quitting;

    
    /// <summary>
    /// Raised by the platform callbacks only on success. Awake attaches this manager's own handlers
    /// to them.
    /// </summary>
    public static System.Action         onAuthenticated;
    public static System.Action         onFriendsLoaded;
    
    internal bool                     	loadingFriends;
    /// <summary>
    /// True while a sign-in started by Authenticate waits for its result.
    /// </summary>
    internal bool                     	authenticating;
    
    public bool IsAuthenticated ()
    {
        return Social.localUser.authenticated;
    }
    
    public bool IsFriendsLoaded ()
    {
        return m_friendsLoaded;
    }
    
    public string GetUserName ()
    {
        return Social.localUser.userName;
    }
    
    public string GetUserId ()
    {
        return Social.localUser.id;
    }
    
    public int GetUserHash()
    {
        return Social.localUser.GetHashCode();
    }
    
    public Texture2D GetUserImage ()
    {
        return Social.localUser.image;
    }
    
    public bool IsUnderage ()
    {
        return Social.localUser.underage;
    }
    
    public IUserProfile[] GetFriends ()
    {
        return Social.localUser.friends;
    }
    
    public static SocialManager Instance
    {
        get
        {
            if (cInstance == null && !quitting)
            {
                // AddComponent runs Awake immediately, so KillDuplicate has already made the new
                // object cInstance and kept it across scene loads.
                cInstance = new GameObject("SocialManager").AddComponent<SocialManager>();
            }

            return cInstance;
        }
    }
    
    void OnApplicationQuit()
    {
        quitting = true;
    }

    
    /// <summary>
    /// The first manager wins. A later copy destroys its own GameObject, so two managers never both
    /// persist.
    /// </summary>
    void KillDuplicate ()
    {
        if (cInstance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            cInstance = this;
        }
    }
    
    // Use this for initialization
    void Awake()
    {
        KillDuplicate();
        
        Debug.Log("[SocialManager] " + name + " : Awake ()");
        Debug.Log (name + " : Social.Active: " + Social.Active.ToString());

        onAuthenticated += OnAuthenticated;
        onFriendsLoaded += OnFriendsLoaded;
    }

    void Start()
    {
        // Authenticate is called by name half a second after Start, while the state display starts
        // at once and polls on its own.
        Invoke("Authenticate", 0.5f);
        
        StartCoroutine(DisplayState());
    }
    
    void OnDestroy()
    {
        onAuthenticated -= OnAuthenticated;
        onFriendsLoaded -= OnFriendsLoaded;
    }

    public bool IsLoggedToGameCenter()
    {
        if(!Social.localUser.authenticated)
        {
            return false;
        }

        // Tests the active platform's type name, so any Social.Active implementation whose name
        // contains GameCenter counts.
        return Social.Active.ToString().Contains ("GameCenter"); // don't localise
    }

    void Authenticate()
    {
        // Cleared first so that IsFriendsLoaded reports false until this round's load succeeds.
        m_friendsLoaded = false;
        
        if (Social.localUser.authenticated == true)
        {
            Debug.Log(name + " : Already logged in.");
            LoadFriends();
        }
        else 
        {
            Debug.Log(name + " : Trying to authenticate.");
            authenticating = true;
            Social.localUser.Authenticate(OnAuthenticateResult);
        }
    }

    void OnAuthenticated()
    {
        string text = "OnAuthenticated : Logged in as : " + Social.localUser.userName + "  with Id: " + Social.localUser.id + "  Hash: " + Social.localUser.GetHashCode().ToString() + "  underage: " + Social.localUser.underage;
        Debug.Log(text);
        
        LoadFriends();
    }

    void LoadFriends()
    {
        Debug.Log(name + " : Loading friends list");
        loadingFriends = true;
        Social.localUser.LoadFriends(OnFriendsLoadResult);
    }

    void OnFriendsLoaded()
    {
        m_friendsLoaded = true;
        loadingFriends = false;

        foreach (IUserProfile friend in Social.localUser.friends)
        {
            Debug.Log("OnFriendsLoaded : Friends : " + friend.ToString());
        }
    }

    IEnumerator DisplayState()
    {
        // The label is looked up once. If no object is named txtState, the coroutine ends and
        // never retries.
        GameObject objState = GameObject.Find("txtState");
        
        if (objState == null)
        {
            yield break;
        }
        
        while (true)
        {
            UILabel info = objState.GetComponent<UILabel>();
            if (info != null)
            {
                string strFriends = string.Empty;
                foreach (IUserProfile friend in Social.localUser.friends)
                {
                    strFriends += "\n" + friend.ToString() + "\t";
                }

                // The bracketed hex codes are NGUI color tags closed by [-]. The "_impl" suffix is
                // stripped from the platform type name.
                info.text = string.Format("Android GameCenter GameKit: [00FF00]{0}[-]\nUser: [00FF00]{1}[-]\nId: [00FF00]{2}[-]\nHash: [00FF00]{3}[-]\n" +
                                          "Friends:[00FF00]{4}[-]",
                    Social.Active.ToString().Replace("_impl", string.Empty),
                    Social.localUser.userName,
                    Social.localUser.id,
                    Social.localUser.GetHashCode(),
                    strFriends );
            }
            
            yield return new WaitForSeconds(0.5f);
        }
    }

    void OnAuthenticateResult(bool success)
    {
        Debug.Log(name + " : Authenticate result : " + success);
        authenticating = false;

        // Only a successful result raises the event; a failed sign-in is only logged.
        if (success && onAuthenticated != null)
        {
            onAuthenticated();
        }
    }

    void OnFriendsLoadResult(bool success)
    {
        Debug.Log(name + " : LoadFriends result : " + success);

        if (success && onFriendsLoaded != null)
        {
            onFriendsLoaded();
        }
    }
}
