// SavePlayerRequest is the save of a player's data by id (SaveDataRequest), under the name its callers use.
global using SavePlayerRequest = SaveDataRequest;
