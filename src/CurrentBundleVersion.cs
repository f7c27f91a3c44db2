/*
 * Static bundle identifier and version string, readable without an instance; only the version can
 * be reassigned.
 */
using UnityEngine;

public class CurrentBundleVersion
{
    public static readonly string bundleIdentifier = "com.examplestudio.puzzlegame";
    public static string version = "1.8.111";
    
}
