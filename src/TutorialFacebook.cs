using UnityEngine;
using Pathfinding.Serialization.JsonFx;
using Bridge;

public class TutorialFacebook:MonoBehaviour {
	
	public UILabel titleTextLabel;
	public UILabel textLabel;
	public UILabel yesLabel;
	public UILabel noLabel;
	
	
	/// <summary>
	/// Raised with true for yes and false for no, just before the prompt destroys itself.
	/// </summary>
	public event System.Action<bool>	OnYesNoClicked;
	
	/// <summary>
	/// Sets the title text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetTitleText(string text) {
		if(titleTextLabel) {
			titleTextLabel.text = text;			
		}
	}
	
	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetText(string text) {
		if(textLabel) {
			textLabel.text = text;
		}
	}
	
	/// <summary>
	/// Sets the yes text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetYesText(string text) {
		if(yesLabel) {
			yesLabel.text = text;
		}
	}
	
	/// <summary>
	/// Sets the no text.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetNoText(string text) {
		if(noLabel) {
			noLabel.text = text;
		}
	}
	
	
	// YEs was clicked
	public void YesClicked() {
		if(OnYesNoClicked != null) {
			OnYesNoClicked(true);
		}
		// The prompt is single use: the whole object is destroyed after either answer.
		Object.Destroy(this.gameObject);
	}
	public void NoClicked() {
		if(OnYesNoClicked != null) {
			OnYesNoClicked(false);
		}
		Object.Destroy(this.gameObject);
	}
}
