// PlayerEventStatsRequest is the request by key with callback, form and flag in that order (co), under the name its callers use.
global using PlayerEventStatsRequest = co;
