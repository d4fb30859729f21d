/*
 * Packs every file of a directory tree into a newly created zip archive under one root folder
 * name, and logs how many files were added.
 */
using System.IO;
using System.IO.Compression;

using caltevia.Common.Core.Logging;

namespace caltevia.velsatro.DataClient.CommandLine.Helpers;

internal static class ZipHelper
{
    /// <summary>
    /// Replaces an existing archive and stores every file of the folder as
    /// rootFolderName/relative path.
    /// </summary>
    internal static void ZipDirectory(string sourceDirectory, string zipFile, string rootFolderName, ILogWrapper logWrapper)
    {
        if (File.Exists(zipFile))
        {
            // ZipFile.Open with ZipArchiveMode.Create fails when the file already exists, so any
            // old archive is deleted first.
            File.Delete(zipFile);
        }

        Directory.CreateDirectory(Path.GetDirectoryName(zipFile));

        using var archive = ZipFile.Open(zipFile, ZipArchiveMode.Create);
        // Only files are listed, so empty subdirectories leave no entry. An empty source directory
        // gives an archive with no entries.
        var files = Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories);
        foreach (var file in files)
        {
            // For example, source /tmp/m and file /tmp/m/a/b.json give "a/b.json", stored as
            // "Syncless/a/b.json". Zip entry names use forward slashes.
            var relativePath = Path.GetRelativePath(sourceDirectory, file).Replace(Path.DirectorySeparatorChar, '/');
            archive.CreateEntryFromFile(file, rootFolderName + "/" + relativePath);
        }

        logWrapper.Info("{0} files added to {1}.", files.Length, zipFile);
    }
}
