/*
 * Builds target paths for exporting presentations and their folders so nothing on disk is
 * overwritten. Names are cleaned, shortened and then checked against the disk, with "(2)", "(3)"
 * and so on appended until no file or folder of that name exists. Folders at level 5 and deeper
 * get numbered names from one counter. GetFinalFolderPath resets that counter,
 * GetShortenedFolderName advances it and AfterFolderDeletion steps it back.
 */
using System;
using System.IO;
using System.Linq;

namespace caltevia.velsatro.DataClient.CommandLine.PresentationExport
{
    internal class ExportRenameHelper
    {
        private readonly string PowerPointFileExtension = ".pptx";
        /// <summary>
        /// Never drops below 1 and is incremented before use, so the first deep folder after a
        /// reset is named Folder002.
        /// </summary>
        private int _currentFolderIdAfterMaxLevel = 1;

        public ExportRenameHelper()
        {

        }

        /// <summary>
        /// Lets the next deep folder reuse the number of one that was removed.
        /// </summary>
        internal void AfterFolderDeletion()
        {
            if (_currentFolderIdAfterMaxLevel > 1)
                _currentFolderIdAfterMaxLevel--;
        }

        internal string GetRenamedPathForCopying(string currentFolderPath, string elementName)
        {
            elementName = ShortenFileNameIfNeeded(currentFolderPath, ReplaceInvalidSymbols(elementName));

            var currentElementPath = Path.Combine(currentFolderPath, elementName);

            // When shortening leaves an empty name, the separator makes the suffix and ".pptx" sit
            // directly inside the folder.
            if (elementName == "")
            {
                currentElementPath += Path.DirectorySeparatorChar;
            }

            // The result has no ".pptx", which is only added while probing. For example, if
            // "Report.pptx" and "Report(2).pptx" exist, this returns ".../Report(3)".
            return GetPathWithoutDuplicates(currentElementPath, isPresentation: true);
        }

        internal string GetFinalFolderPath(string folderName, string currentPath, int folderLevel)
        {
            var currentFolderName = ReplaceInvalidSymbols(folderName);
            var nextFolderPath = Path.Combine(currentPath, currentFolderName);

            if (folderLevel < 5)
                _currentFolderIdAfterMaxLevel = 1;

            // Level 0 keeps the cleaned name as it is, levels 1 to 4 cut long names, and levels 5
            // and deeper replace the name entirely.
            if (folderLevel > 0)
                nextFolderPath = GetShortenedFolderPath(currentPath, currentFolderName, folderLevel);

            nextFolderPath = GetPathWithoutDuplicates(nextFolderPath, isPresentation: false);

            return nextFolderPath;
        }

        private string GetPathWithoutDuplicates(string path, bool isPresentation)
        {
            string pathWithExtension;
            bool duplicateExists;

            int duplicateCount = 0;
            do
            {
                duplicateCount++;

                string duplicateEnding = duplicateCount < 2 ? "" : $"({duplicateCount})";
                string extension = isPresentation ? PowerPointFileExtension : "";

                pathWithExtension = path + duplicateEnding + extension;
                duplicateExists = isPresentation ? File.Exists(pathWithExtension) : Directory.Exists(pathWithExtension);

                // After 100 attempts, a random seven-character segment is appended to the base
                // path and counting restarts from the plain name.
                if (duplicateCount > 99)
                {
                    path = Path.Combine(path, Path.GetRandomFileName().Substring(0, 7));
                    duplicateCount = 0;
                }

            } while (duplicateExists);

            return path + GetDuplicateEnding(duplicateCount);
        }

        private string ReplaceInvalidSymbols(string currentName)
        {
            // Each invalid character is a split point, so "a:b?c" becomes "a_b_c".
            return string.Join("_", currentName.Split(Path.GetInvalidFileNameChars()));
        }

        private string GetShortenedFolderName(int folderLevel, string validFolderName)
        {
            if (folderLevel >= 5)
            {
                _currentFolderIdAfterMaxLevel++;
                return "Folder" + _currentFolderIdAfterMaxLevel.ToString("D3");
            }
            else if (validFolderName.Length < 8)
            {
                return validFolderName;
            }

            // For example, "Marketing" becomes "Marketi...g".
            return validFolderName.Substring(0, 7) + "..." + validFolderName.Substring(validFolderName.Length - 1);
        }

        private string GetDuplicateEnding(int duplicateCount)
        {
            if (duplicateCount >= 2)
                return $"({duplicateCount})";

            return "";
        }

        private string ShortenFileNameIfNeeded(string currentFolderPath, string name)
        {
            var basename = name;
            var extraLength = 10; // For the duplicate suffix, e.g. '(123)'
            const int maxFilenameLength = 248;

            if (name.Length + extraLength > maxFilenameLength)
            {
                basename = name.Substring(0, maxFilenameLength - extraLength);
            }

            var fullPath = Path.Combine(currentFolderPath, basename);
            const int maxPathLength = 260;
            // For example, a 200-character folder and a 100-character name give 200 + 1 + 100 + 10
            // = 311, so the name is cut to 260 - 210 = 50 characters.
            if (fullPath.Length + extraLength > maxPathLength)
            {
                // Trims so that folder path plus name plus the reserved 10 characters stays within
                // 260, down to an empty name; Path.Combine's separator is not counted here.
                basename = basename.Substring(0, Math.Max(0, maxPathLength - (currentFolderPath.Length + extraLength)));
            }
            return basename;
        }

        private string GetShortenedFolderPath(string currentPath, string folderName, int folderLevel)
        {
            var currentFolderName = GetShortenedFolderName(folderLevel, folderName);

            return Path.Combine(currentPath, currentFolderName);
        }
    }
}
