// DeHttpCall is the data fetch whose callback also gets the data's MD5 (db), under the name its callers use.
global using DeHttpCall = db;
