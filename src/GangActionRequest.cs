// GangActionRequest is de, the submit by id of a form whose data field the offline path stores locally, under the name its callers use.
global using GangActionRequest = de;
