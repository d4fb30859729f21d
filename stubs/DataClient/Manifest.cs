// Stand-in for the data-sync host's manifest paths, not the real library.
using System;
using System.IO;

namespace caltevia.Velsatro.DataClient.Manifest;

public static class ManifestAliasExpander
{
    public const string VelsatroManifestDataAlias = "%VELSATRO_MANIFEST_DATA%";

    private static string _manifestDataPath;

    public static void OverrideManifestDataPath(string path) => _manifestDataPath = path;

    public static string ExpandAliasVariables(string text) => text.Replace(VelsatroManifestDataAlias,
        _manifestDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "velsatro", "ManifestData"));
}
