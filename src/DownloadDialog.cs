using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog that downloads the asset bundles a level needs. Each added request starts caching at
/// once; the dialog shows how many are done and closes by itself once all are. The close button
/// closes it earlier, with isDone still false.
/// </summary>
public class DownloadDialog : MonoBehaviour
{
	public UILabel progressLabel;
	public UISlider progressBar;
	public GameObject closeButton;

	/// <summary>
	/// Raised once when the dialog closes, done or not.
	/// </summary>
	public event Action<DownloadDialog> OnClose;

	private readonly List<AssetBundleRequest> _requests = new List<AssetBundleRequest>();
	private int _cachedCount;
	private bool _closed;

	/// <summary>
	/// True once every added request is cached.
	/// </summary>
	public bool isDone
	{
		get { return _requests.Count > 0 && _cachedCount >= _requests.Count; }
	}

	private void Start()
	{
		if (closeButton != null)
		{
			UIEventListener.Get(closeButton).onClick += OnCloseClicked;
		}
		Refresh();
	}

	private void OnDestroy()
	{
		if (closeButton != null)
		{
			UIEventListener.Get(closeButton).onClick -= OnCloseClicked;
		}
		for (int i = 0; i < _requests.Count; i++)
		{
			if (_requests[i] != null)
			{
				_requests[i].OnCached -= OnRequestCached;
			}
		}
	}

	public void AddRequest(AssetBundleRequest request)
	{
		if (request == null || _requests.Contains(request))
		{
			return;
		}
		_requests.Add(request);
		request.OnCached += OnRequestCached;
		request.CacheBundleAsync();
		Refresh();
	}

	private void OnRequestCached(AssetBundleRequest request)
	{
		request.OnCached -= OnRequestCached;
		_cachedCount++;
		Refresh();
		if (isDone)
		{
			Close();
		}
	}

	private void Refresh()
	{
		int total = _requests.Count;
		if (progressLabel != null)
		{
			progressLabel.text = _cachedCount.ToString() + "/" + total.ToString();
		}
		if (progressBar != null)
		{
			progressBar.value = total > 0 ? (float)_cachedCount / total : 0f;
		}
	}

	private void OnCloseClicked(GameObject go)
	{
		Close();
	}

	private void Close()
	{
		if (_closed)
		{
			return;
		}
		_closed = true;
		if (OnClose != null)
		{
			OnClose(this);
		}
		Destroy(gameObject);
	}
}
