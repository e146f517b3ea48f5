// DeHttpGetCall is the fetch from a caller-given address with no form (dc), under the name its callers use.
global using DeHttpGetCall = dc;
