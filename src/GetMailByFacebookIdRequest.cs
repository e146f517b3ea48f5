// GetMailByFacebookIdRequest is a player's record by player id, cached (cv), under the name its callers use.
global using GetMailByFacebookIdRequest = cv;
