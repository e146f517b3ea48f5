// CardSheetRequest is the configuration data request by id (GetConfigDataRequest), under the name its callers use.
global using CardSheetRequest = GetConfigDataRequest;
