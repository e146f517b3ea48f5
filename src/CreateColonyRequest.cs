// CreateColonyRequest is the request that takes only a form of player id and data (AddUnitRequest), under the name its callers use.
global using CreateColonyRequest = AddUnitRequest;
