// RemoveDailyMissionRequest is the deletion of a daily mission (DeleteDailyMissionRequest), under the name its callers use.
global using RemoveDailyMissionRequest = DeleteDailyMissionRequest;
