/*
 * Static helpers for local storage: encrypted config files are read from streaming assets and
 * decrypted, and key-value pairs are kept in ObscuredPrefs with one log line per write, read or
 * delete. Decrypt expects Base64 text and is used by GetConfigData as well as public callers.
 */
using System;
using System.Text;
using System.IO;
using UnityEngine;
using P31;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Security.Cryptography;

public class LocalDB
{
    /// <summary>
    /// Keys of the saved login state (the first three in the obscured prefs or PlayerPrefs, the
    /// last the name of the authorisation file under persistentDataPath); each is its own name.
    /// </summary>
    public const string ACCESS_TOKEN_KEY = nameof(ACCESS_TOKEN_KEY);
    public const string USER_ID_KEY = nameof(USER_ID_KEY);
    public const string AUTHENTICATED_USER_KEY = nameof(AUTHENTICATED_USER_KEY);
    public const string AUTHORIZE_DATABASE_KEY = nameof(AUTHORIZE_DATABASE_KEY);

    public static string GetConfigData(string file)
    {
        // The name is given without extension; "settings" becomes settings.dat under
        // streamingAssetsPath.
        file = file + ".dat";
        string path = Path.Combine(Application.streamingAssetsPath, file);

        // A path inside a jar archive cannot be read with File, so it is fetched with WWW, and the
        // loop spins on the calling thread until the fetch completes.
        if (path.Contains("jar"))
        {
            WWW www = new WWW(path);
            while (!www.isDone) { }

            return Decrypt(www.text);
        }
        else if (File.Exists(path))
        {
            return Decrypt(File.ReadAllText(path));
        }

        // A missing file gives an empty string, not an exception.
        return string.Empty;
    }
    
    public static bool HasKey(string key)
    {
        return ObscuredPrefs.HasKey(key);
    }

    public static void SaveString(string key, string val)
    {
        ObscuredPrefs.SetString(key, val);
        ObscuredPrefs.Save();

        Debug.Log(StringTable.Get(-1075540861) + key);
    }

    public static string LoadString(string key)
    {
        string val = ObscuredPrefs.GetString(key);

        Debug.Log(StringTable.Get(-1075540790) + key);

        return val;
    }

    public static void DeleteKey(string key)
    {
        ObscuredPrefs.DeleteKey(key);
        Debug.Log(StringTable.Get(-1075540676) + key);
    }

    public static void DeleteAll()
    {
        ObscuredPrefs.DeleteAll();
        Debug.Log(StringTable.Get(-1075540720));
    }

    public static string Decrypt(string input)
    {
        // The key is the UTF-8 bytes of a string table entry, and Rijndael accepts it only if it
        // is 16, 24 or 32 bytes long.
        byte[] key = Encoding.UTF8.GetBytes(StringTable.Get(-1075540669));

        // This array holds the whole Base64-decoded ciphertext, and ECB mode uses no IV.
        byte[] iv = Convert.FromBase64String(input);

        RijndaelManaged cipher = new RijndaelManaged();
        cipher.Key = key;
        cipher.Mode = CipherMode.ECB;
        cipher.Padding = PaddingMode.PKCS7;

        ICryptoTransform decryptor = cipher.CreateDecryptor();

        // Decrypts the whole input in one call and strips the PKCS7 padding; malformed Base64 or
        // padding throws.
        byte[] plain = decryptor.TransformFinalBlock(iv, 0, iv.Length);

        return Encoding.UTF8.GetString(plain);
    }
}
