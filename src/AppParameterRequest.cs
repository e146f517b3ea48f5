// AppParameterRequest is the named data entry, answered locally when cached (ConditionalDataRequest), under the name its callers use.
global using AppParameterRequest = ConditionalDataRequest;
