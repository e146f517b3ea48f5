// WebReqProfileRequestSendOptimized is LoadDataRequest, the load of the user's profile data by id (offline the profile kept locally), under the name its callers use.
global using WebReqProfileRequestSendOptimized = LoadDataRequest;
