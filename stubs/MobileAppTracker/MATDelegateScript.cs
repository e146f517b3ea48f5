// Stand-in for the MobileAppTracker plug-in's MATDelegateScript: receives the tracker's results and
// records nothing.
using UnityEngine;

public class MATDelegateScript : MonoBehaviour
{
	public void trackerDidSucceed(string data)
	{
	}

	public void trackerDidFail(string error)
	{
	}

	public void trackerDidEnqueueRequest(string refId)
	{
	}
}
