using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Small helpers of the request code.
/// </summary>
public static class GameUtils
{
	/// <summary>
	/// The MD5 digest of the UTF-8 text as lower-case hex (32 digits).
	/// </summary>
	public static string CalculateMD5Hash(string input)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(input ?? string.Empty);
		byte[] hash;
		using (MD5 md5 = MD5.Create())
		{
			hash = md5.ComputeHash(bytes);
		}

		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2"));
		}
		return sb.ToString();
	}
}
