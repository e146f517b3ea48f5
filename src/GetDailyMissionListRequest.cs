// GetDailyMissionListRequest is the request for the daily mission list with the next mission time (NextDailyMissionTimeRequest), under the name its callers use.
global using GetDailyMissionListRequest = NextDailyMissionTimeRequest;
