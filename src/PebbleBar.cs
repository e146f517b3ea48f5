/*
 * Shows a row of page dots on the object's UIGrid and highlights the dot for the current Page.
 * Start stores the grid's original position and builds the dots, and the Page setter redraws them
 * whenever the page changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PebbleBar : MonoBehaviour
{
	public int PageCount = 5;

	private List<UISprite> _pageSprites = new List<UISprite>();
	private int _currentPage;

	private UIGrid _notificationGrid;
	private Vector3 _notificationPosition = Vector3.zero;

	public int Page
	{
		get { return _currentPage; }
		set
		{
			// Setting Page redraws the dots at once.
			_currentPage = value;
			LayoutPages();
		}
	}

	void Start()
	{
		_notificationGrid = GetComponent<UIGrid>();
		_notificationPosition = _notificationGrid.transform.localPosition;

		LayoutPages(true);
	}

	/// <summary>
	/// Recreates all dot sprites; with rebuild true it then calls the parameterless LayoutPages to
	/// size them and set their sprite names.
	/// </summary>
	void LayoutPages(bool rebuild)
	{
		UIAtlas dynamicButtonAtlas = Resources.Load(VCAssets.DYNAMIUBUTTON_ATLAS, typeof(UIAtlas)) as UIAtlas;
		if (!dynamicButtonAtlas)
		{
			return;
		}
		// start by checking the parent tree to discover how the layer mask flows down...
		GameObject parentObject = null;
		int layerMask = this.gameObject.layer;
		parentObject = null;
		if (_notificationGrid == null)
		{
			return;
		}

		parentObject = _notificationGrid.gameObject;

		Vector3 notificationPosition = _notificationPosition;
		// Centres the row; at 24 units per dot, 5 pages move the grid 60 units left of its stored
		// position.
		notificationPosition.x -= (PageCount * 24) * 0.5f;
		_notificationGrid.transform.localPosition = notificationPosition;
		// remove all the old sprites
		for (int i = 0; i < _pageSprites.Count; i++)
		{
			// Destroyed immediately so the old dots are gone before the grid repositions.
			DestroyImmediate(_pageSprites[i].gameObject);
		}
		_pageSprites.Clear();

		// add all the new ones
		for (int i = 0; i < PageCount; i++)
		{
			GameObject go = new GameObject("UIPageSprite" + i);
			go.layer = layerMask;
			go.transform.parent = parentObject.transform;
			go.transform.position = Vector3.zero;
			go.transform.localScale = Vector3.one;
			UISprite spriteRenderer = go.AddComponent<UISprite>();
			// Each later dot gets a higher depth: 6, 7, 8, and so on.
			spriteRenderer.depth = 6 + i;
			spriteRenderer.atlas = dynamicButtonAtlas;
			spriteRenderer.pivot = UIWidget.Pivot.BottomLeft;
			spriteRenderer.type = UISprite.Type.Simple;

			_pageSprites.Add(spriteRenderer);
		}
		_notificationGrid.Reposition();

		if (rebuild)
		{
			LayoutPages();
		}
	}

	void LayoutPages()
	{
		// Rebuilds only when PageCount no longer matches the number of dots.
		if (_pageSprites.Count != PageCount)
		{
			LayoutPages(false);
		}

		if (_notificationGrid)
		{
			_notificationGrid.Reposition();
		}

        for ( int i = 0; i < _pageSprites.Count; i++ )
        {
            UISprite current = _pageSprites[i];
            if ( current == null )
            {
                continue;
            }

            current.width = 16;
            current.height = 16;
            // Only the dot whose index equals Page gets the ready sprite; a Page outside 0 to
            // PageCount - 1 highlights none.
            if ( i == Page )
            {
                current.spriteName = "Prt_GUIButtons_ReadyDot";
            }
            else
            {
                current.spriteName = "Prt_GUIButtons_ReadyDot_BKG";
            }
        }
    }
}
