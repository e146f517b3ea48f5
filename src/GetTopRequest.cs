// GetTopRequest is the cached top-list fetch by path, for a number of seconds (cx), under the name its callers use.
global using GetTopRequest = cx;
