// GetCurrentDailyMissionsRequest is the request for a user's daily missions (GetDailyMissionsRequest), under the name its callers use.
global using GetCurrentDailyMissionsRequest = GetDailyMissionsRequest;
