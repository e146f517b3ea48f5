/*
 * Turns six optional social-media buttons into links that open an external page and then play a
 * release animation on the pressed button. Start adds a click delegate to each assigned button
 * through UIEventListener, and OnDestroy removes the same delegates. A click does not act at once:
 * its handler schedules the matching method by name with a half-second delay. That method opens
 * the page with Application.OpenURL and then calls PlayAnim on its own button.
 */
using UnityEngine;

public class SocialMediaScreen : MonoBehaviour {
	
	public GameObject FacebookButton;
	public GameObject TwitterButton;
	public GameObject YoutubeButton;
	public GameObject InstagramButton;
	public GameObject PinterestButton;
	public GameObject GoogleButton;
	
	// Use this for initialization
	void Start () {
		// Unassigned buttons are skipped, so a screen can show any subset of the six without
		// errors.
		if(FacebookButton != null)
		{
			UIEventListener.Get(FacebookButton).onClick += OnFacebookButtonClicked;
		}		
		if(TwitterButton != null)
		{
			UIEventListener.Get(TwitterButton).onClick += OnTwitterButtonClicked;
		}	
		if(YoutubeButton != null)
		{
			UIEventListener.Get(YoutubeButton).onClick += OnYoutubeButtonClicked;
		}		
		if(InstagramButton != null)
		{
			UIEventListener.Get(InstagramButton).onClick += OnInstagramButtonClicked;
		}	
		if(PinterestButton != null)
		{
			UIEventListener.Get(PinterestButton).onClick += OnPinterestButtonClicked;
		}		
		if(GoogleButton != null)
		{
			UIEventListener.Get(GoogleButton).onClick += OnGoogleButtonClicked;
		}	
	}
	
	/// <summary>
	/// Removes exactly the delegates Start added, with the same null guards, so the buttons'
	/// listeners stop calling into this destroyed component.
	/// </summary>
	void OnDestroy()
	{
		if(FacebookButton != null)
		{
			UIEventListener.Get(FacebookButton).onClick -= OnFacebookButtonClicked;
		}		
		if(TwitterButton != null)
		{
			UIEventListener.Get(TwitterButton).onClick -= OnTwitterButtonClicked;
		}	
		if(YoutubeButton != null)
		{
			UIEventListener.Get(YoutubeButton).onClick -= OnYoutubeButtonClicked;
		}		
		if(InstagramButton != null)
		{
			UIEventListener.Get(InstagramButton).onClick -= OnInstagramButtonClicked;
		}	
		if(PinterestButton != null)
		{
			UIEventListener.Get(PinterestButton).onClick -= OnPinterestButtonClicked;
		}		
		if(GoogleButton != null)
		{
			UIEventListener.Get(GoogleButton).onClick -= OnGoogleButtonClicked;
		}	
	}
	
	private void OnFacebookButtonClicked(GameObject a)
	{
        // Invoke finds the target method by its string name, so renaming FacebookClicked silently
        // stops the call instead of failing to compile; each click within the delay schedules its
        // own call.
        Invoke("FacebookClicked", 0.5f);
	}
	
	private void OnTwitterButtonClicked(GameObject a)
	{
        Invoke("TwitterClicked", 0.5f);
	}
	
	private void OnYoutubeButtonClicked(GameObject a)
	{
        Invoke("YoutubeClicked", 0.5f);
	}
	
	private void OnInstagramButtonClicked(GameObject a)
	{
       Invoke("InstagramClicked", 0.5f);
	}
	
	private void OnPinterestButtonClicked(GameObject a)
	{
		Invoke("PinterestClicked", 0.5f);
	}
	
	private void OnGoogleButtonClicked(GameObject a)
	{
        Invoke("GoogleClicked", 0.5f);
	}
	
	//=========================================================//
	private void FacebookClicked()
	{
		Application.OpenURL("http://www.facebook.com/examplegame");
		// The animation is started only after the page request, 0.5 s after the click.
		PlayAnim(FacebookButton);
	}
	
	private void TwitterClicked()
	{
		Application.OpenURL("https://twitter.com/Example_Game");
		PlayAnim(TwitterButton);
	}
	
	private void YoutubeClicked()
	{
		Application.OpenURL("https://www.youtube.com/playlist?list=PLACEHOLDER_PLAYLIST_ID");
		PlayAnim(YoutubeButton);
	}
	
	private void InstagramClicked()
	{
		Application.OpenURL("https://instagram.com/example_game/");
		PlayAnim(InstagramButton);
	}
	
	private void PinterestClicked()
	{
		Application.OpenURL("http://www.pinterest.com/examplegame/");
		PlayAnim(PinterestButton);
	}
	
	private void GoogleClicked()
	{
		Application.OpenURL("https://plus.google.com/000000000000000000000/posts");
		PlayAnim(GoogleButton);
	}
	
	/// <summary>
	/// Both the Animator and the AwesomeGUIAnimations component must sit on the button object
	/// itself; if either is missing nothing plays, and the state played is the one named by
	/// ButtonReleaseAnim.
	/// </summary>
	void PlayAnim(GameObject a)
	{
		Animator ab = a.GetComponent<Animator>();
		AwesomeGUIAnimations anim = a.GetComponent<AwesomeGUIAnimations>();
		
		if(ab && anim)
		{
			ab.Play(anim.ButtonReleaseAnim);
		}
	}
}
