/*
 * Loads a user's Facebook profile picture into an NGUI texture and shows it with a short scale
 * tween once it arrives. It returns false without fetching when the ID is empty, the session is
 * invalid or the texture is missing; true means only that the fetch was started.
 */
using UnityEngine;
using Prime31;

public class FacebookHandler : MonoBehaviour
{
	internal static bool LoadFacebookPicture(string Id, UITexture t)
	{
		if(Id == string.Empty)
		{
			return false;
		}
		if(!FacebookCombo.isSessionValid())
		{
			return false;
		}
		if(t == null || t.gameObject == null)
		{
			return false;
		}
		
		// IDs that are not plain numbers have their network prefix removed before being sent to
		// Facebook.
		if(!Id.IsNumber())
		{
			Id = NetworkManager.removeNetworkIDFromString(Id);
		}
		// Hidden until the image arrives, so the old texture is not shown in the meantime.
		NGUITools.SetActive(t.cachedGameObject,false);
		Facebook.instance.fetchProfileImageForUserId(Id,delegate(Texture2D obj) {
			// The texture may have been destroyed while the request was pending, so it is checked
			// again.
			if(t != null && t.gameObject != null)
			{
				t.mainTexture = obj;
				t.MakePixelPerfect();
				if(NGUITools.GetActive(t.cachedGameObject)==false) {
					NGUITools.SetActive(t.cachedGameObject, true);
					TweenScale.Begin(t.cachedGameObject, 0.15f, Vector3.one).method = UITweener.Method.EaseIn;
				}
			}
		});
		return true;
	}
}
