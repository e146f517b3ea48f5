using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The real-money store: the products come from the game's store configuration (GameManager's
/// StoreDatas), purchases go to the platform's billing service. No billing service answers on this
/// platform, so every purchase ends as failed (nothing is bought or granted) and the player owns no
/// stackable items to consume. Receipt validation state is shared with the GameManager's pause code.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	public const string GAME_CODE = "game_code";
	public const string DEFAULT_PRODUCT_ID = "default_product";

	public static bool sentReceipts = false;
	public static bool validateReceiptInProgress = false;
	public static float validateReceiptWait = 0f;

	/// <summary>
	/// Raised with the product id when a purchase has failed or was cancelled.
	/// </summary>
	public static Action<string> onPurchaseFailed;

	private static PurchaseManager s_Instance;

	public static PurchaseManager Instance
	{
		get { return s_Instance; }
	}

	/// <summary>
	/// The store of the build.
	/// </summary>
	public static StoreType Store_Type = StoreType.Google_Play_Store;
	public static StoreType Store
	{
		get { return Store_Type; }
	}

	// Stackable items the player owns (bought and not yet consumed), by product id.
	private readonly Dictionary<string, int> m_OwnedStackables = new Dictionary<string, int>();
	private bool m_BillingCallbacksRegistered;

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		ToolKit.DontDestroyOnLoad(gameObject);
		m_BillingCallbacksRegistered = true;
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	public static StoreType GetActiveStore()
	{
		return Store_Type;
	}

	public static StoreType KindOfStore()
	{
		return Store_Type;
	}

	public static StoreType getStoreType()
	{
		return Store_Type;
	}

	/// <summary>
	/// True once the store configuration with the products has been loaded.
	/// </summary>
	public static bool AreStoreDataAvailable()
	{
		if (GameManager.Instance == null || GameManager.Instance.StoreDatas == null)
			return false;

		foreach (List<StoreData> list in GameManager.Instance.StoreDatas.Values)
		{
			if (list != null && list.Count > 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The product of the store configuration with that id, null when there is none.
	/// </summary>
	public StoreData GetStoreData(string productId)
	{
		if (string.IsNullOrEmpty(productId) || GameManager.Instance == null || GameManager.Instance.StoreDatas == null)
			return null;

		foreach (List<StoreData> list in GameManager.Instance.StoreDatas.Values)
		{
			if (list == null)
				continue;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null && list[i].productId == productId)
					return list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Starts buying the product. Without a billing service the purchase fails: the player is told
	/// and nothing is granted.
	/// </summary>
	public void PurchaseItem(string productId)
	{
		StoreData data = GetStoreData(productId);
		if (data == null)
			Debug.LogWarning("[PurchaseManager] unknown product " + productId);

		Debug.Log("[PurchaseManager] purchase of " + productId + " failed: no billing service");
		PurchaseFailed(productId);
	}

	private void PurchaseFailed(string productId)
	{
		validateReceiptInProgress = false;
		if (onPurchaseFailed != null)
			onPurchaseFailed(productId);

		if (GUIManager.Instance != null)
		{
			string message = "PURCHASE_FAILED";
			GUIManager.Instance.ShowImportantMessage(ref message);
		}
	}

	public int GetOwnedCount(string productId)
	{
		int count;
		return !string.IsNullOrEmpty(productId) && m_OwnedStackables.TryGetValue(productId, out count) ? count : 0;
	}

	/// <summary>
	/// Uses up one owned item of the product; false when the player owns none.
	/// </summary>
	public bool ConsumeStackable(string productId)
	{
		int count = GetOwnedCount(productId);
		if (count <= 0)
		{
			Debug.LogWarning("[PurchaseManager] nothing to consume for " + productId);
			return false;
		}
		if (count == 1)
			m_OwnedStackables.Remove(productId);
		else
			m_OwnedStackables[productId] = count - 1;
		return true;
	}

	/// <summary>
	/// Called before the game leaves the level: the billing service's callbacks are dropped.
	/// </summary>
	public void RemoveAndroidGooglePlayAppCallbacks()
	{
		if (!m_BillingCallbacksRegistered)
			return;

		m_BillingCallbacksRegistered = false;
		validateReceiptInProgress = false;
		sentReceipts = false;
	}
}
