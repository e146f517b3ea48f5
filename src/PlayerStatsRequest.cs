// PlayerStatsRequest is the request by player id with callback, form and flag in that order (cu), under the name its callers use.
global using PlayerStatsRequest = cu;
