/*
 * Holds strings in a static, process-wide map, where each entry has its own expiry time. Get
 * removes an expired entry when it meets one, but Has only reports it as missing. Add will not
 * overwrite an entry that is still live.
 */
using UnityEngine;
using System.Collections.Generic;

using P31RestKit;

public class Cache
{
    private struct CacheData
    {
        public string Data;
        public System.DateTime Expires;
    }
    
	/// <summary>
	/// Keyed by name and shared by every caller, because all members are static.
	/// </summary>
	private static Dictionary<string, CacheData> _cache = new Dictionary<string, CacheData>();

    public static string Get( string keyName )
    {
        if(_cache.ContainsKey(keyName) == false)
        {
            return null;
        }
        
        // check expiration
        CacheData data = _cache[keyName];
        // An entry stops being valid at the exact instant it expires, since the comparison is
        // greater than or equal.
        if(System.DateTime.Now >= data.Expires)
        {
            // remove, no longer valid
            _cache.Remove(keyName);
            return null;
        }
                
        return data.Data;
    }

    public static bool Has( string keyName )
    {
        if(_cache.ContainsKey(keyName) == false)
        {
            return false;
        }

        // check expiration
        CacheData data = _cache[keyName];
        // An expired entry is left in the map here and is removed only by a later Get, Add or
        // Remove.
        if( System.DateTime.Now >= data.Expires )
        {
            return false;
        }
        
        return true;        
    }

    public static void Add( string keyName, string data, System.TimeSpan duration )
    {
        if(_cache.ContainsKey(keyName) == true)
        {
            // A stale entry is replaced, but a live one is kept. For example, Add("k","a",60)
            // followed by Add("k","b",60) ten seconds later leaves "a" in place.
            if(System.DateTime.Now >= _cache[keyName].Expires)
            {
                _cache.Remove(keyName);
            }
            else
            {
                return;
            }
        }
        
        CacheData newCacheEntry = new CacheData();
        newCacheEntry.Data = data;
        newCacheEntry.Expires = System.DateTime.Now.Add( duration );
        _cache.Add(keyName, newCacheEntry);
    }

    public static void Add( string keyName, string data, int seconds )
    {
        // Seconds become a TimeSpan of hours, minutes and seconds, so passing 90 gives one minute
        // and thirty seconds.
        System.TimeSpan timeSpan = new System.TimeSpan(0, 0, seconds);
        Add( keyName, data, timeSpan );
    }

    public static void Remove( string keyName )
    {
        if(_cache.ContainsKey(keyName) == false)
            return;

        _cache.Remove(keyName);
    }
}
