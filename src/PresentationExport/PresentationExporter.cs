/*
 * Loads all library folders from the local folder repository once. It then walks the tree
 * depth-first from each root folder, meaning a folder with a null ParentId. Each folder gets an
 * output directory named by ExportRenameHelper. The folder's presentations whose synced files
 * exist are copied there, and then its child folders are exported one level deeper. A directory
 * left empty after its children are done is deleted, and the rename helper is told so. The
 * per-folder counts add up to the total that is logged. The work runs synchronously, and Export
 * returns an already completed task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using caltevia.Common.Core.Logging;
using Caltevia.Velsatro.DataClient.AccessContracts.LocalRepositories;
using Caltevia.Velsatro.DataClient.Shared.Enums;
using Caltevia.Velsatro.DataClient.Shared.Model.Library;

namespace caltevia.velsatro.DataClient.CommandLine.PresentationExport
{
    /// <summary>
    /// Copies the synced presentations into a folder tree that mirrors the library, named by
    /// ExportRenameHelper. Folders that end up empty are removed.
    /// </summary>
    internal class PresentationExporter
    {
        private readonly ExportRenameHelper _exportRenameHelper;
        private readonly PresentationFilePreparer _presentationFilePreparer;
        private readonly Func<DbFileProviderType, IFolderLocalRepository> _createFolderLocalRepository;
        private readonly ILogWrapper _logWrapper;

        public PresentationExporter(ExportRenameHelper exportRenameHelper, PresentationFilePreparer presentationFilePreparer,
            Func<DbFileProviderType, IFolderLocalRepository> createFolderLocalRepository, ILogWrapper logWrapper)
        {
            _exportRenameHelper = exportRenameHelper;
            _presentationFilePreparer = presentationFilePreparer;
            _createFolderLocalRepository = createFolderLocalRepository;
            _logWrapper = logWrapper;
        }

        internal Task Export(string syncDirectory, string outputPath)
        {
            // The full list is passed down the recursion. Each folder scans the whole list for its
            // children, so the work grows with the square of the folder count.
            var folders = _createFolderLocalRepository(DbFileProviderType.LiteDb).GetAll().ToList();

            Directory.CreateDirectory(outputPath);

            // Only folders reachable from a root are visited. A folder whose ParentId matches no
            // folder is never exported.
            var exportedCount = folders.Where(f => f.ParentId == null)
                .Sum(root => ExportFolder(root, folders, syncDirectory, outputPath, 0));

            _logWrapper.Info("Exported {0} presentations to {1}.", exportedCount, outputPath);

            return Task.CompletedTask;
        }

        private int ExportFolder(Folder folder, List<Folder> folders, string syncDirectory, string parentPath, int level)
        {
            // Roots are at level 0, their children at 1, and so on. The final path may differ from
            // the folder name, as ExportRenameHelper decides.
            var folderPath = _exportRenameHelper.GetFinalFolderPath(folder.Name, parentPath, level);
            Directory.CreateDirectory(folderPath);

            var exportedCount = 0;
            foreach (var presentation in folder.Presentations)
            {
                // FilePath is relative to the sync directory. A presentation with no FilePath, or
                // whose synced file is absent, is skipped and not counted.
                var syncedFile = presentation.FilePath == null ? null : Path.Combine(syncDirectory, presentation.FilePath);
                if (syncedFile == null || !File.Exists(syncedFile))
                {
                    continue;
                }

                // The renamed path is built without an extension, and ".pptx" is appended
                // afterwards.
                var exportFile = _exportRenameHelper.GetRenamedPathForCopying(folderPath, presentation.Name) + ".pptx";
                _presentationFilePreparer.PrepareFile(syncedFile, exportFile);
                exportedCount++;
            }

            // Children are exported after this folder's own presentations, with this folder's
            // final path as their parent path.
            exportedCount += folders.Where(f => f.ParentId == folder.Id)
                .Sum(child => ExportFolder(child, folders, syncDirectory, folderPath, level + 1));

            // The check runs after the children, so emptiness cascades upward. For example, root A
            // holding only an empty child B: B is deleted first, then A is empty and is deleted
            // too.
            if (!Directory.EnumerateFileSystemEntries(folderPath).Any())
            {
                Directory.Delete(folderPath);
                // The helper is notified right after each deletion, in the same depth-first order.
                _exportRenameHelper.AfterFolderDeletion();
            }

            return exportedCount;
        }
    }
}
