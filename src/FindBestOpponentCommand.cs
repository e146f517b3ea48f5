// FindBestOpponentCommand is the request for the player's own key with callback, form and flag (cs), under the name its callers use.
global using FindBestOpponentCommand = cs;
