using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Finds the words of a banned-word list in chat messages and names: CensorText masks each found
/// word with '*', HasBadWords tells whether a text holds one. Matching ignores case and also finds a
/// word inside a longer one.
/// </summary>
public class Censor
{
	private readonly List<string> m_Words = new List<string>();

	/// <summary>
	/// The list as JSON (an array of words) or as words separated by commas or new lines.
	/// </summary>
	public Censor(string words)
	{
		if (string.IsNullOrEmpty(words))
			return;

		string trimmed = words.Trim();
		if (trimmed.StartsWith("[", StringComparison.Ordinal))
		{
			AddFrom(new JSONObject(trimmed));
		}
		else
		{
			AddWords(trimmed.Split(new char[] { ',', '\n', '\r', ';' }, StringSplitOptions.RemoveEmptyEntries));
		}
	}

	public Censor(JSONObject words)
	{
		AddFrom(words);
	}

	public Censor(IEnumerable<string> words)
	{
		AddWords(words);
	}

	private void AddFrom(JSONObject json)
	{
		if (json == null || json.list == null)
			return;

		List<string> words = new List<string>();
		for (int i = 0; i < json.list.Count; i++)
		{
			if (json.list[i] != null && json.list[i].IsString)
				words.Add(json.list[i].str);
		}
		AddWords(words);
	}

	private void AddWords(IEnumerable<string> words)
	{
		if (words == null)
			return;

		foreach (string word in words)
		{
			if (string.IsNullOrEmpty(word))
				continue;
			string w = word.Trim().ToLowerInvariant();
			if (w.Length > 0 && !m_Words.Contains(w))
				m_Words.Add(w);
		}
		// Longer words first, so a long word is masked whole before a shorter one inside it.
		m_Words.Sort((a, b) => b.Length.CompareTo(a.Length));
	}

	public bool HasBadWords(ref string text)
	{
		if (string.IsNullOrEmpty(text))
			return false;

		string lower = text.ToLowerInvariant();
		for (int i = 0; i < m_Words.Count; i++)
		{
			if (lower.Contains(m_Words[i]))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Masks the banned words in the text (the text is changed too) and returns it.
	/// </summary>
	public string CensorText(ref string text)
	{
		if (string.IsNullOrEmpty(text))
			return text;

		string lower = text.ToLowerInvariant();
		StringBuilder result = new StringBuilder(text);
		for (int i = 0; i < m_Words.Count; i++)
		{
			string word = m_Words[i];
			int index = lower.IndexOf(word, StringComparison.Ordinal);
			while (index >= 0)
			{
				for (int c = index; c < index + word.Length && c < result.Length; c++)
					result[c] = '*';
				index = lower.IndexOf(word, index + word.Length, StringComparison.Ordinal);
			}
		}
		text = result.ToString();
		return text;
	}
}
