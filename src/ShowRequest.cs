// ShowRequest is the cached request to a caller-given address (CachedApiRequest), under the name its callers use.
global using ShowRequest = CachedApiRequest;
