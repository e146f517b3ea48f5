// WebReqProfileRequestSendOptimized is the load of the data kept for an id (LoadDataRequest), under the name its callers use.
global using WebReqProfileRequestSendOptimized = LoadDataRequest;
