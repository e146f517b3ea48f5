// BrawlGetRandomFriendRequest is the request for one id with callback (dj), under the name its callers use.
global using BrawlGetRandomFriendRequest = dj;
