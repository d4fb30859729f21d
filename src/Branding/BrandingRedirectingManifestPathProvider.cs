/*
 * Supplies manifest directories from the static RedirectedManifestPaths, which must be set before
 * an instance is created. The constructor creates each listed directory, and each instance keeps
 * the array it saw when it was built.
 */
using System.Collections.Generic;
using System.IO;

using Caltevia.Velsatro.DataClient.Shared.Contract;

namespace caltevia.velsatro.DataClient.CommandLine.Branding;

internal class BrandingRedirectingManifestPathProvider : IManifestPathProvider
{
    /// <summary>
    /// The field initializer runs before the constructor body, so this array is the one the
    /// constructor iterates. Reassigning the static later does not affect this instance.
    /// </summary>
    private readonly string[] _redirectedManifestPaths = RedirectedManifestPaths;

    internal static string[] RedirectedManifestPaths { get; set; }

    public BrandingRedirectingManifestPathProvider()
    {
        if(RedirectedManifestPaths == null)
        {
            return;
        }

        foreach (var redirectedManifestPath in RedirectedManifestPaths)
        {
            Directory.CreateDirectory(redirectedManifestPath);
        }
    }

    public IEnumerable<string> GetPossibleManifestDirectories()
    {
        // With no paths set, this returns an empty sequence rather than null.
        return _redirectedManifestPaths ?? [];
    }
}
