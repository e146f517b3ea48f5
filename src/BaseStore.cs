using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for platform store components; it only tracks query, restore and purchase state flags, and
/// subclasses do the platform calls.
/// </summary>
public class BaseStore : MonoBehaviour
{
	protected   StoreItemType m_ItemType = StoreItemType.NONE;
	protected   bool m_Initialized = false;
	protected   bool m_QueryingStore = false;
	protected   bool m_Restoring = false;
	protected   bool m_Purchasing = false;
	
	public      StoreItemType GetItemType() { return m_ItemType; }
	public      bool IsInitialized() { return m_Initialized; }
	
	// Use this for initialization
	protected virtual void Start () 
	{
		m_QueryingStore = false;
		m_Restoring = false;
		m_Purchasing = false;
	}
	
	protected virtual void Update () {}
	
	protected virtual void OnDisable () {}
	
	/// <summary>
	/// Tears down any open store alert so it does not outlive the store component.
	/// </summary>
	protected virtual void OnDestroy()
	{
		CloseAlertBox();
	}
	
	protected virtual void OnApplicationQuit() {}
	
	/// <summary>
	/// Starts a query of the store for the given products.
	/// </summary>
	/// <param name='products'>
	/// Products to be polled.
	/// </param>
	protected virtual void RefreshStore(ref List<string> products)
	{
		// A new query supersedes any purchase in progress, so the purchasing flag is cleared here.
		m_QueryingStore = true;
		m_Purchasing = false;
	}
	
	/// <summary>
	/// Buys the product in question from the store.
	/// </summary>
	/// <param name='product'>
	/// Product identifier.
	/// </param>
	protected virtual void BuyProduct(string product) {}
	
	protected void CloseAlertBox()
	{
		if (GUIManager.Client != null)
		{
            GameObject.Destroy(GUIManager.Client.gameObject);
		}
	}
	
	protected virtual void RestorePurchases() {}
}
