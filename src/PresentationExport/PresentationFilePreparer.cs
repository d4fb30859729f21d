using System.IO;

namespace caltevia.velsatro.DataClient.CommandLine.PresentationExport
{
    /// <summary>
    /// Puts one synced presentation file at its export path.
    /// </summary>
    internal class PresentationFilePreparer
    {
        internal void PrepareFile(string syncedFile, string exportFile)
        {
            File.Copy(syncedFile, exportFile);
        }
    }
}
