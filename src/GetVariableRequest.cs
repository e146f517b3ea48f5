// GetVariableRequest is the named data entry, answered locally when cached (ConditionalDataRequest), under the name its callers use.
global using GetVariableRequest = ConditionalDataRequest;
