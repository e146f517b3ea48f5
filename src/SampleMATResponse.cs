/*
 * Forwards each tracker response string to a delegate script fetched once from a scene object when
 * the instance is created, skipping the call whenever that field is null.
 */
using UnityEngine;
using MATWP8;

public class SampleMATResponse : MATResponse
{
	MATDelegateScript matDelegate = GameObject.Find(bl.wn(-1075567809)).GetComponent<MATDelegateScript>();
	
	public void DidSucceedWithData( string inData )
	{
		if ( matDelegate != null ) 
		{
			// Concatenating with string.Empty turns a null inData into an empty string.
			matDelegate.trackerDidSucceed( string.Empty + inData );
		}
	}
	
	public void DidFailWithError( string inData)
	{
		if ( matDelegate != null ) 
		{
			matDelegate.trackerDidFail( string.Empty + inData );
		}
	}
	
	public void EnqueuedActionWithRefId( string inData)
	{
		if ( matDelegate != null ) 
		{
			matDelegate.trackerDidEnqueueRequest( string.Empty + inData );
		}
	}
}
