// NWRequestURL is the plain request to a caller-given address (Requests.ApiRequest), under the name its callers use.
global using NWRequestURL = Requests.ApiRequest;
