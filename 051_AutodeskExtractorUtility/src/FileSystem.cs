/*
 * Static file-system helpers for a translation job. They empty a directory, remove directory trees
 * with one retry, list a folder's files minus chosen extensions, and take a file name's extension.
 * They also choose the root folder and the per-process output folders. Nothing here holds state;
 * each call works only on the paths passed to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.ExtractorUtility
{
    public static class FileSystem
    {
        /// <summary>
        /// Removes the directory's contents but keeps the directory itself; a null, empty or
        /// missing path does nothing.
        /// </summary>
        public static void CleanDir(string dir)
        {
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                return;

            DeleteFiles(dir);
            foreach (string subDir in Directory.GetDirectories(dir))
            {
                DeleteDirectory(subDir);
            }
        }

        /// <summary>
        /// Deletes only the files directly in dir, and unlike CleanDir it does not check that dir
        /// exists.
        /// </summary>
        public static void DeleteFiles(string dir)
        {
            foreach (string file in Directory.GetFiles(dir))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// An IOException on the first attempt, such as from a file still held open, gets one more
        /// attempt. A second failure, or any other exception, reaches the caller.
        /// </summary>
        public static void DeleteDirectory(string dir)
        {
            try
            {
                Directory.Delete(dir, true);
            }
            catch (System.IO.IOException)
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Lists only the top level. Extensions are matched case-insensitively and must include the
        /// dot, as FileInfo.Extension does: excluding .LOG from a.log and b.rvt leaves b.rvt. A
        /// null or empty exclusion list returns every file.
        /// </summary>
        public static IList<string> FilterFiles(string directoryPath, IList<string> excludedExtensions)
        {
            List<string> filteredFiles = new List<string>();
            if (string.IsNullOrEmpty(directoryPath) || !Directory.Exists(directoryPath))
                return filteredFiles;

            var files = Directory.GetFiles(directoryPath);
            if (excludedExtensions == null || excludedExtensions.Count == 0 )
            {
                foreach(var file in files)
                {
                    filteredFiles.Add(file);
                }
                return filteredFiles;
            }

            List<string> lowerExcludedExtensions = new List<string>();
            foreach (string excluded in excludedExtensions)
            {
                lowerExcludedExtensions.Add(excluded.ToLower());
            }
            
            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                if (!lowerExcludedExtensions.Contains(fileInfo.Extension.ToLower()))
                {
                    filteredFiles.Add(file);
                }
            }

            return filteredFiles;
        }

        /// <summary>
        /// Returns the text from the last dot onward, dot included: a.b.rvt gives .rvt, a name with
        /// no dot gives an empty string, and null or empty input comes back unchanged.
        /// </summary>
        public static string GetFileExtension( string fileName )
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;

            int last = fileName.LastIndexOf(".");
            if (last == -1)
                return string.Empty;

            return fileName.Substring(last, fileName.Length - last);
        }


        /// <summary>
        /// Uses the index JSON's folder when the model lies in it or below it. Otherwise, or when
        /// the index file is missing, it uses the model's own folder. Both paths get a trailing
        /// separator before comparing, so that C:\job does not match C:\job2; for example, index
        /// C:\job\index.json with model C:\job\m\a.rvt gives C:\job. The comparison is
        /// case-sensitive.
        /// </summary>
        public static string GetRootTranslationFolder(string pathToRvt, string pathToIndexJson)
        {
            if (string.IsNullOrEmpty(pathToIndexJson) || !System.IO.File.Exists(pathToIndexJson))
                return Path.GetDirectoryName(pathToRvt);

            string IDFolder = Path.GetDirectoryName(pathToIndexJson);
            string rootFolder = Path.GetDirectoryName(pathToRvt);
            string startPath = $@"{rootFolder}{Path.DirectorySeparatorChar}";
                       
            if ( startPath.StartsWith($@"{IDFolder}{Path.DirectorySeparatorChar}"))
            {
                return IDFolder;
            }
            return rootFolder;
        }

        /// <summary>
        /// Process 0 uses the root as is, and process n gets a sibling folder with -n appended; for
        /// example, C:\job with 2 gives C:\job-2.
        /// </summary>
        public static string GetProcessRootFolder(string rootTranslationFolder, int processNum)
        {
            if (processNum == 0)
                return rootTranslationFolder;
            return $@"{rootTranslationFolder}-{processNum}";
        }
    }
}
