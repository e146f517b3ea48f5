// SyncPlayerRequest is the upload of the offline game's sync data by player id (UploadSyncDataRequest), under the name its callers use.
global using SyncPlayerRequest = UploadSyncDataRequest;
