using UnityEngine;

/// <summary>
/// Help screen made of pages shown one at a time; the page buttons step through them.
/// </summary>
public class HalpScreen : MonoBehaviour
{
	public GameObject[] pages;
	public UILabel pageLabel;
	public GameObject nextButton;
	public GameObject prevButton;

	private int _page;

	private void Start()
	{
		ShowPage(0);
	}

	public void NextPage()
	{
		ShowPage(_page + 1);
	}

	public void PrevPage()
	{
		ShowPage(_page - 1);
	}

	/// <summary>
	/// Shows the page at index, kept within the first and last page.
	/// </summary>
	private void ShowPage(int index)
	{
		int count = pages != null ? pages.Length : 0;
		_page = count > 0 ? Mathf.Clamp(index, 0, count - 1) : 0;
		for (int i = 0; i < count; i++)
		{
			if (pages[i] != null)
			{
				NGUITools.SetActive(pages[i], i == _page);
			}
		}
		if (pageLabel != null)
		{
			pageLabel.text = (count > 0 ? _page + 1 : 0).ToString() + "/" + count.ToString();
		}
		if (nextButton != null)
		{
			NGUITools.SetActive(nextButton, _page < count - 1);
		}
		if (prevButton != null)
		{
			NGUITools.SetActive(prevButton, _page > 0);
		}
	}
}
