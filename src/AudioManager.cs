/*
 * Plays sound effects by name or keyword through a pool of AudioSource components that Awake adds
 * to this object, and keeps the object alive across scene loads. Start fills the searchable name
 * list from the AudioDataContainer on the same object, so keyword lookups find nothing until Start
 * has run. A PlaySound call matches a name or keyword set against that list. getResourceAudioClip
 * then turns the chosen name into a clip, first from the sfxClips cache and otherwise from
 * Resources. The clip goes down the playSfx overloads, each of which checks the mute flags, to the
 * overload that takes an interrupt rule and plays it on a free pooled source. Ad events mute and
 * unmute effects, and each level load makes sure an AudioListener exists.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	// Singelton support:
	private static AudioManager instance = null;
	/// <summary>
	/// Returns whichever AudioManager ran Awake last, and null until one has.
	/// </summary>
	public static AudioManager sharedInstance
	{
		get { return instance; }
	}
	
	public bool muteAllSound = false;
	public bool muteMusic = false;
	public bool muteSfx = false;
	/// <summary>
	/// Start replaces this with the AudioDataContainer's list, so every name search finds nothing
	/// before Start has run.
	/// </summary>
	private List<string> audioClipNames = new List<string>();//List of all audioclip names
	/// <summary>
	/// Cache that getResourceAudioClip searches by exact name; clips found through Resources are
	/// appended here, so later requests are served without loading again.
	/// </summary>
	public List<AudioClip> sfxClips = new List<AudioClip>();//newly loaded sfx clips
	public List<AudioClip> musicClips = new List<AudioClip>();
	

	public AudioListener Listener;//for playing 3d audio

	/// <summary>
	/// Read only in Awake, so changing it afterwards does not resize the pool; getAudioSource falls
	/// back to element 0, so the pool needs at least one source.
	/// </summary>
	public int audioPoolSize = 0;
	private List<AudioSource> audioSources = new List<AudioSource>();
	
	public float musicVolume = 1.0f;
	public float fadeTime = 3.0f;
	/// <summary>
	/// Default volume for the overloads that take none; the ad handlers set it to 0 and back to 1.
	/// </summary>
	public float sfxVolume = 1f;
	
	// Audio clip names that makes sense:
    private List<string> possibleKeywords = new List<string>();       
    /// <summary>
    /// Builds the source pool in Awake so it exists before any Start method requests a sound.
    /// </summary>
    void Awake()
    {        
		// A later AudioManager's Awake overwrites this, making the newest one sharedInstance.
		instance = this; //setup the singleton pattern
        ToolKit.DontDestroyOnLoad(gameObject); //make sure the AudioManager always exist        
        for (int i = 0; i < audioPoolSize; ++i)
        {
            AudioSource audioSource = gameObject.AddComponent<AudioSource>() as AudioSource;
            audioSources.Add(audioSource);
        }
    }
	// Use this for initialization
	void Start () 
	{
		// OnDestroy removes each of these subscriptions with the same handlers, so the two lists
		// must be kept in step.
		GameManager.Instance.OnLevelLoaded += LevelLoaded;
		QuabefenAppParameters.onAdWatched += handleRewardedVideoViewCompleted;
		FuseSDK.RewardedAdCompletedWithObject += handleRewardedVideoViewCompleted;
		QuabefenAppParameters.onAdWillShow += handleRewardedVideoViewWillClose;
		audioClipNames.Clear();
		
		// The AudioDataContainer must sit on this same GameObject; if it is missing, the as-cast
		// yields null and this line throws.
		audioClipNames = (transform.GetComponent(typeof(AudioDataContainer)) as AudioDataContainer).AllAudioResources;
	}
	/// <summary>
	/// Runs after Update so the manager and its pooled sources sit at the camera's final position
	/// for the frame.
	/// </summary>
	void LateUpdate()
	{
		if ( Camera.main != null )
			gameObject.transform.position = Camera.main.transform.position;
	}
	/// <summary>
	/// Polls once per frame until a main camera exists, then parents the listener to it with zero
	/// offset and rotation so it hears from the camera's point of view.
	/// </summary>
	private IEnumerator attachAudiListener()
	{
		while (!Camera.main)
			yield return null;
		
		var arTransform = Listener.transform;
		arTransform.parent = Camera.main.transform;
		arTransform.localPosition = Vector3.zero;
		arTransform.localRotation = Quaternion.identity;
	}
	/// <summary>
	/// Setting muteAllSound makes every playSfx overload return early; the default effect volume is
	/// also zeroed.
	/// </summary>
	private void handleRewardedVideoViewWillClose(string adpoolWasShowing)
    {
        muteAllSound = true;
        sfxVolume = 0f;
    }
    
    /// <summary>
    /// Two completion overloads exist because the events pass different argument types; both clear
    /// the mute and reset sfxVolume to 1, not to any earlier value.
    /// </summary>
    private void handleRewardedVideoViewCompleted(string adPoolWasShowing)
    {
        muteAllSound = false;
        sfxVolume = 1f;
    }
	
	private void handleRewardedVideoViewCompleted(FuseMisc.RewardedInfo rewarededInfo)
    {
        muteAllSound = false;
        sfxVolume = 1f;
    }
	void OnDestroy()
	{
		// The bool conversion uses Unity's destroyed-object check, so a GameManager that is
		// already torn down is skipped.
		if((bool)GameManager.Instance)
			GameManager.Instance.OnLevelLoaded -= LevelLoaded;
		QuabefenAppParameters.onAdWatched -= handleRewardedVideoViewCompleted;
		FuseSDK.RewardedAdCompletedWithObject -= handleRewardedVideoViewCompleted;
		QuabefenAppParameters.onAdWillShow -= handleRewardedVideoViewWillClose;
	}

	/// <summary>
	/// Keeps an assigned listener, otherwise looks for one in the scene, and only when none exists
	/// creates one and has attachAudiListener move it onto the main camera.
	/// </summary>
	public void LevelLoaded(LevelData levelData)
	{
		if (!Listener)
			Listener = FindObjectOfType<AudioListener>();
		
		if (!Listener)
		{
			Debug.Log(name + ": Could not find an Audio Listener, creating new");
			var listenerGO = new GameObject( "NewAudioListener" );
			Listener = listenerGO.AddComponent<AudioListener>();
			
			StartCoroutine(attachAudiListener());
		}
	}

	/// <summary>
	/// A clip name matches only when it contains every non-empty keyword as a case-sensitive
	/// substring: keywords sword and hit match sword_hit_01 but not sword_swing_01. If every
	/// keyword is null or empty, all names match. namesFound is cleared first, so it holds only
	/// this call's matches.
	/// </summary>
	public bool FindAllResourcesWithName( string[] names, ref List<string> namesFound)
	{
		namesFound.Clear();
		bool found = false;
		bool isState = true;
		for ( int i = 0; i < audioClipNames.Count; i++ )
		{
			for ( int j = 0; j < names.Length; ++j )
			{
				if ( string.IsNullOrEmpty(names[j]) )
					continue;
				
				if ( !audioClipNames[i].Contains( names[j] ) )
				{
				    isState = false;
				}
			}
			
			if ( isState )
			{
				namesFound.Add( audioClipNames[i] );				
				
			    found = true;
			}
			
			// Reset for the next clip name, since one failed keyword set it false.
			isState = true;
		}
		return found;		
	}
	
	/// <summary>
	/// Substring match on one string; an empty nameString returns false before the clear, so
	/// namesFound keeps its previous contents in that case.
	/// </summary>
	public bool FindAllResourcesWithName( string nameString, ref List<string> namesFound)
	{
		if ( string.IsNullOrEmpty( nameString ) )
			return false;
		
		namesFound.Clear();
		bool found = false;
		for ( int i = 0; i < audioClipNames.Count; i++ )
		{
			if ( audioClipNames[i].Contains( nameString ) )
			{
				namesFound.Add( audioClipNames[i] );
				found = true;
			}
		}
		return found;
	}
	
	/// <summary>
	/// Returns the first name in list order that contains nameString, and leaves nameFound
	/// unchanged when nothing matches.
	/// </summary>
	public bool FindResourceWithName( string nameString, ref string nameFound)
	{
		if ( string.IsNullOrEmpty( nameString ) )
			return false;
		for ( int i = 0; i < audioClipNames.Count; i++ )
		{
			if ( audioClipNames[i].Contains( nameString ) )
			{
				nameFound = audioClipNames[i];
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Picks one matching name at random; Random.Range with ints excludes the upper bound, so with
	/// 3 matches the index is 0, 1 or 2.
	/// </summary>
	public void PlaySound( string[] keyWords )
	{
		if ( keyWords == null || keyWords.Length <= 0 )
		{
			Debug.Log( name + ": No keywords specified!" );
			return;
		}
		// possibleKeywords is a shared scratch list that each call using it overwrites.
		if ( !FindAllResourcesWithName( keyWords, ref possibleKeywords ) )
			return;
		
		AudioClip clip = getResourceAudioClip(possibleKeywords[UnityEngine.Random.Range(0, possibleKeywords.Count)], ref sfxClips);
		playSfx(clip);
	}	
	
	/// <summary>
	/// With useExplicitName true, every name containing filename is a candidate and one is picked
	/// at random; with false, the first containing name is used. Either way the clip plays at
	/// sfxVolume with no interrupt rule.
	/// </summary>
	public void PlaySound( string filename, bool useExplicitName = true )
	{
		if ( string.IsNullOrEmpty( filename ) )
		{
			Debug.Log( name + ": No file specified! " );
			return;
		}
		string actualClipName = string.Empty;
		if ( useExplicitName )
		{
			if ( !FindAllResourcesWithName( filename, ref possibleKeywords ) )
			{
				Debug.LogWarning("Could not find any resource with name(s) " + filename );
				return;
			}
			actualClipName = possibleKeywords[UnityEngine.Random.Range(0, possibleKeywords.Count)];
		}
		else
		{
			if (!FindResourceWithName( filename, ref actualClipName ))
				return;
		}
		AudioClip clip = getResourceAudioClip(actualClipName, ref sfxClips);
		playSfx(clip);
	}
	/// <summary>
	/// Fills nameResults with every name containing filename; an empty filename returns false and
	/// leaves nameResults untouched.
	/// </summary>
	public bool GetAudioClipNames(string filename, ref List<string> nameResults)
	{
		if ( string.IsNullOrEmpty( filename ) )
		{
			Debug.Log( name + ": No file specified! " );
			return false;
		}
		if ( FindAllResourcesWithName( filename, ref nameResults ) )
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Same lookup as the overload above, but useExplicitName defaults to false and the clip plays
	/// at volume 1 under the given interrupt rule instead of at sfxVolume.
	/// </summary>
	public void PlaySound( string filename, SoundInterruptType st, bool useExplicitName = false )
	{
		if ( string.IsNullOrEmpty( filename ) )
		{
			Debug.Log( name + ": No file specified! " );
			return;
		}
		string actualClipName = string.Empty;
		if ( useExplicitName )
		{
			if ( !FindAllResourcesWithName( filename, ref possibleKeywords ) )
				return;
			actualClipName = possibleKeywords[UnityEngine.Random.Range(0, possibleKeywords.Count)];
		}
		else
		{
			if (!FindResourceWithName( filename, ref actualClipName ))
				return;
		}
		AudioClip clip = getResourceAudioClip(actualClipName, ref sfxClips);
		playSfx(clip, 1f, st);
	}
	
	/// <summary>
	/// Plays the given clip directly at sfxVolume under the DontCare rule, with no name lookup.
	/// </summary>
	public void PlaySound( AudioClip sound, 
						  GameObject soundSource = null, 
						  AudioRolloffMode rollOfMode = AudioRolloffMode.Linear, 
						  float minDistance = 15f, 
						  float maxDistance = 50 )
	{
		if ( sound == null )
		{
			Debug.Log( name + ": No AudioClip specified! " );
			return;
		}
		
		playSfx( sound );		
	}
	

    /// <summary>
    /// Each playSfx overload checks the mute flags and then forwards, so every path ends in the
    /// overload that takes a clip, a volume and an interrupt rule.
    /// </summary>
    public void playSfx( AudioClip audioClip )
    {
		if ( muteAllSound || muteSfx )
			return;
			
        playSfx( audioClip, sfxVolume );
    }
	
	public void playSfx( AudioClip audioClip, float vol )
	{
		if ( muteAllSound || muteSfx )
			return;
			
		playSfx( audioClip, vol, SoundInterruptType.DontCare );		
	}
	
	public void playSfx( AudioClip audioClip, SoundInterruptType st )
	{
		if ( muteAllSound || muteSfx )
			return;
				
		playSfx(audioClip, sfxVolume, st);
	}

    /// <summary>
    /// The string overloads resolve an exact clip name through getResourceAudioClip instead of the
    /// substring search, loading the clip from Resources on first use.
    /// </summary>
    public void playSfx( string audioName )
    {
		if ( muteAllSound || muteSfx )
			return;
			
        AudioClip audioClip = getResourceAudioClip(audioName, ref sfxClips);
        playSfx( audioClip, sfxVolume );
    }
	
	public void playSfx( string audioName, float vol )
	{
		if ( muteAllSound || muteSfx )
			return;
			
		AudioClip audioClip = getResourceAudioClip(audioName, ref sfxClips);
        playSfx( audioClip, vol );
	}
	
	public void playSfx( string audioName, SoundInterruptType st )
    {
		if ( muteAllSound || muteSfx )
			return;
			
        AudioClip audioClip = getResourceAudioClip(audioName, ref sfxClips);
        playSfx( audioClip, sfxVolume, st );
    }
	/// <summary>
	/// DontCare always takes a pooled source, so a clip can overlap itself. DontInterrupt and
	/// DontInterruptButInterruptOthers play only when no pooled source is playing this clip.
	/// Interrupt stops every copy of the clip and then starts it again.
	/// </summary>
	public void playSfx( AudioClip audioClip, float vol, SoundInterruptType st )
	{
		if ( muteAllSound || muteSfx )
			return;
		
		SoundInterruptType interruptType = st;
		switch ( interruptType ) 
		{
			case SoundInterruptType.DontCare:
				playResourceClipOnAudioSource(audioClip, vol);
			break;
			case SoundInterruptType.DontInterrupt:
				if ( !SfxIsPlaying(audioClip) )
					playResourceClipOnAudioSource(audioClip, vol);
			break;
			case SoundInterruptType.Interrupt:
				if ( SfxIsPlaying(audioClip) )
				{
					// Stops every pooled source that is playing this clip.
					for (int i = 0; i < audioSources.Count; ++i)
						if (audioSources[i] && audioSources[i].clip == audioClip && audioSources[i].isPlaying)
							audioSources[i].Stop();
					playResourceClipOnAudioSource(audioClip, vol);
				}
				else
					playResourceClipOnAudioSource(audioClip, vol);
			break;
			case SoundInterruptType.DontInterruptButInterruptOthers:
				if ( !SfxIsPlaying(audioClip) )
					playResourceClipOnAudioSource(audioClip, vol);
			break;

			default:
			break;
		}
		
	}
    /// <summary>
    /// A null clip is rejected before a source is taken, so a failed lookup never cuts off a
    /// playing sound.
    /// </summary>
    private void playResourceClipOnAudioSource(AudioClip audioClip, float vol)
    {     
		if (audioClip == null)
		{
			Debug.LogWarning("AudioClip is null");
			return;
		}

        // Volume and clip are set before Play so the new sound starts with them; when the pool is
        // full, the source taken may be one still playing another sound.
        AudioSource audioSource = getAudioSource();
        audioSource.volume = vol;
        audioSource.clip = audioClip;
        audioSource.Play();
        audioSource.loop = false;
		if ( audioClip.channels > 1 )
			Debug.LogWarning("The AudioClip is stereo. Spatialization is ignored: " + audioClip.name);
    }	
   
    public AudioClip getSfxByName(string name)
    {
        return getResourceAudioClip(name, ref sfxClips);
    }
	
	/// <summary>
	/// True when any live pooled source holds this clip and is playing; destroyed sources are
	/// skipped.
	/// </summary>
	public bool SfxIsPlaying(AudioClip audioClip)
    {
        for (int i = 0; i < audioSources.Count; ++i)
        {
            AudioSource audioSource = audioSources[i];
            if (audioSource)
            {
                if (audioSource.clip == (AudioClip)audioClip && audioSource.isPlaying)
                    return true;
            }
        }
        return false;
    }
	/// <summary>
	/// Returns the first pooled source whose clip is this one. isPlaying is not checked, and a
	/// source keeps its clip after playback ends, so the result can be idle.
	/// </summary>
	public AudioSource getPlayingSfxSource(AudioClip audioClip)
    {
        for (int i = 0; i < audioSources.Count; ++i)
        {
            AudioSource audioSource = audioSources[i];
            if (audioSource)
            {
                if (audioSource.clip == (AudioClip)audioClip)
					return audioSource;
            }
        }
        return null;
    }
	/// <summary>
	/// Looking the clip up by exact name may load it from Resources and add it to sfxClips.
	/// </summary>
	public AudioSource getPlayingSfxSource(string audioName)
    {
		AudioClip audioClip = getSfxByName(audioName);
		return getPlayingSfxSource(audioClip);
    }
    /// <summary>
    /// Searches clipList for an exact, case-sensitive name match, skipping null entries and names
    /// of a different length. On a miss it loads audioName as a Resources path, and it returns null
    /// if nothing is found there.
    /// </summary>
    private AudioClip getResourceAudioClip(string audioName, ref List<AudioClip> clipList)
    {
		int sfxListLength = clipList != null ? clipList.Count : 0;
		
		for (int i = 0; i < sfxListLength; ++i)
		{
			AudioClip tempClip = clipList[i];
			if (tempClip)
			{
				if(tempClip.name.Length != audioName.Length)//Quick check, no need for comparing string if the length is different
					continue;
				if( string.Compare(audioName, tempClip.name) == 0)
					return tempClip;
			}
		}

        AudioClip audioClip = Resources.Load(audioName, typeof(AudioClip)) as AudioClip;
        if (audioClip != null)
        {
			// Every caller passes sfxClips, so the loaded clip joins the list searched above and
			// the next lookup finds it without loading.
			sfxClips.Add(audioClip);
            return audioClip;
        }
        return null;
    }
/// AudioSource Pool
    private AudioSource getAudioSource()
    {
        for (int i = 0; i < audioSources.Count; ++i)
        {
            AudioSource audioSource = audioSources[i];
            if (audioSource)
            {
                if (!audioSource.isPlaying)
                    return audioSource;
            }
        }
        // no sources was found:
        Debug.LogWarning("\nCould not find any free AudioSource to play a new clip. Reusing AudioSource[0]. consider increasing Audio Pool size (" + audioPoolSize
                        + ") ");
        return audioSources[0];
    }

}
