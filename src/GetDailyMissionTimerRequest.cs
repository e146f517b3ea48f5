// GetDailyMissionTimerRequest is the request for the next daily mission time (GetNextDailyMissionTimeRequest), under the name its callers use.
global using GetDailyMissionTimerRequest = GetNextDailyMissionTimeRequest;
