// RandomFriendRequest is the request for the player's own key with callback, form and flag (cm), under the name its callers use.
global using RandomFriendRequest = cm;
