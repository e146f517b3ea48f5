// CardGameInfoRequest is the player data request, whose reply carries the two fields OnCardGameInfoLoaded reads (PlayerDataRequest), under the name its callers use.
global using CardGameInfoRequest = PlayerDataRequest;
