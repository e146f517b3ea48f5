// Stand-in for the MobileAppTracker Windows Phone binding's MATWP8.MATResponse: the callbacks a tracker
// makes to the game's response object (no tracker runs here, so none is called).
namespace MATWP8
{
	public interface MATResponse
	{
		void DidSucceedWithData(string data);
		void DidFailWithError(string error);
		void EnqueuedActionWithRefId(string refId);
	}
}
