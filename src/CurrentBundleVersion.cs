/*
 * Exposes one fixed bundle version string as a static readonly field.
 */
using UnityEngine;

public static class CurrentBundleVersion
{
	public static  readonly string version = "4.7.4";
}
