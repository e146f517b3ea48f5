// GangRequest is a tribe's record by tribe id, cached (cw), under the name its callers use.
global using GangRequest = cw;
