// BrawlFinishedRequest is the request for the player's own key and match with callback, form and flag (cp), under the name its callers use.
global using BrawlFinishedRequest = cp;
