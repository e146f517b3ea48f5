// ServerRequest is the plain request to a caller-given address (Requests.ApiRequest), under the name its callers use.
global using ServerRequest = Requests.ApiRequest;
