using UnityEngine;

/// Save currencies to the server if it's necessary.
public class TrackCurrencies : MonoBehaviour 
{
	/// <summary>
	/// Tracks the skull usage.
	/// </summary>
	/// <param name="item">
	/// A <see cref="System.String"/>
	/// </param>
	/// <param name="skulls">
	/// A <see cref="System.Int32"/>
	/// </param>
	public static void TrackSkullUsage(string item, int skulls) 
	{
		if (NetworkManager.Instance.IsOnline())
		{
			// Usage is reported as a negative amount, so a spend of 5 skulls sends -5. Nothing is
			// sent or queued while offline.
			NetworkManager.Instance.SendBillingReport(new BillingReportItem(item, -skulls));
		}
	}
	
	/// <summary>
	/// Tracks the skull gain.
	/// </summary>
	/// <param name='skulls'>
	/// Skulls.
	/// </param>
	public static void TrackSkullGain(int skulls)
	{
		if (NetworkManager.Instance.IsOnline())
		{
			// Gains are reported under the fixed item name "skullGain" with a positive amount.
			NetworkManager.Instance.SendBillingReport(new BillingReportItem ("skullGain", skulls));
		}
	}
}
