/*
 * String helpers used as extension methods: XML entity unescaping, case tests, a Base64 shape
 * check and a digits-only check. Each helper walks the string once without allocating, except
 * UnescapeXML.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public static class StringExtensions
{
	static Regex regex;

    public static string UnescapeXML(this string original)
	{
        // Null and empty input are returned unchanged.
        if(string.IsNullOrEmpty(original))
        {
            return original;
        }
        string str = original;
        str = str.Replace("&lt;", "<");
        str = str.Replace("&gt;", ">");
        str = str.Replace("&amp;", "&");
        str = str.Replace("&quot;", "\"");
        str = str.Replace("&apos;", "\'");
		return str;
	}

    /// <summary>
    /// Fails only on a lowercase character, so characters without case do not count: "ABC1" is
    /// true, "" is true. value must not be null.
    /// </summary>
    public static bool IsUpper(this string value)
    {
        for(int i=0; i<value.Length; i++)
        {
            if (char.IsLower(value[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Mirror of IsUpper: "abc1" and "" are true; any uppercase character makes it false.
    /// </summary>
    public static bool IsLower(this string value)
    {
        for(int i=0; i<value.Length; i++)
        {
            if (char.IsUpper(value[i]))
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsBase64String(this string value)
    {
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}
        
        int length = value.Length;
        // Base64 text comes in groups of four, so a length of 6 is rejected before any character
        // is checked.
        if (length % 4 != 0)
        {
            return false;
        }
        
        // Up to two trailing '=' are excluded from the character check. For "QQ==", result ends at
        // index 1, so only the first two characters are tested.
        int result = length - 1;
        if (value[result] == '=')
        {
            result--;
        }
        if (value[result] == '=')
        {
            result--;
        }
        
        for (int i = 0; i <= result; i++)
        {
            if (IsInvalid(value[i]))
            {
                return false;
            }
        }
        
        return true;
    }

    /// <summary>
    /// Null and empty return false. char.IsDigit also accepts non-ASCII decimal digits, while "-5"
    /// and "1.5" return false.
    /// </summary>
    public static bool IsNumber(this string value)
    {
		if (string.IsNullOrEmpty(value))
		{
			return false;
		}

        int i = 0;
        for (int num = value.Length; i < num; i++)
        {
            if (!char.IsDigit(value[i]))
            {
                return false;
            }
        }
        return true;
    }

	/// <summary>
	/// Returns false when the character code lies in one of the three ranges below; otherwise
	/// returns true unless the code equals 43 or 47.
	/// </summary>
	private static bool IsInvalid(char value)
	{
        int num = (int)value;
        if (num >= 48 && num <= 57)
        {
            return false;
        }
        if (num >= 65 && num <= 90)
        {
            return false;
        }
        if (num >= 97 && num <= 122)
        {
            return false;
        }
        return num != 43 && num != 47;
    }
}
