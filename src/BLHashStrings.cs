/// <summary>
/// Hidden strings whose values are not in the build: each key stands for itself, so the keys stay
/// distinct and nothing is decoded.
/// </summary>
internal static class BLHashStrings
{
	internal const string hash_enum_336f458d49ce47bf815bc9b82892a129_key = "hash_enum_336f458d49ce47bf815bc9b82892a129_key";

	internal const string hash_enum_33b700c8c03440a8890f36b450a3d9d2_key = "hash_enum_33b700c8c03440a8890f36b450a3d9d2_key";

	internal const string hash_enum_356fadfc2b1e4fbdafcffc7eb673646a_key = "hash_enum_356fadfc2b1e4fbdafcffc7eb673646a_key";

	internal const string hash_enum_52b0468f422942e595f2551488cc79dd_key = "hash_enum_52b0468f422942e595f2551488cc79dd_key";

	internal const string hash_enum_7c294964e1124d2b834d3aad4b3fb1af_key = "hash_enum_7c294964e1124d2b834d3aad4b3fb1af_key";

	internal const string hash_enum_82b96ab491f947c0ad4c1e8342246448_key = "hash_enum_82b96ab491f947c0ad4c1e8342246448_key";

	internal const string hash_enum_dd9a1783f1ad492c87626ddb3351bec6_key = "hash_enum_dd9a1783f1ad492c87626ddb3351bec6_key";

	internal const string hash_enum_f6fe07c3a6fb4b1ca9a74e1fb032d876_key = "hash_enum_f6fe07c3a6fb4b1ca9a74e1fb032d876_key";
}
