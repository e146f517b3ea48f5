// NewPlayerRequest is the new player record, whose reply carries the id OnPlayerRecordLoaded reads (di), under the name its callers use.
global using NewPlayerRequest = di;
