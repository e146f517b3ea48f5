// UpdateColonyRequest is the submit by id of a form of player id and data (df), under the name its callers use.
global using UpdateColonyRequest = df;
