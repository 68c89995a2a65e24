/*
 * Builds and checks file system paths: temporary file names, removal or detection of characters
 * the platform rejects, and conversion between absolute and relative paths. The validity checks
 * use Path.GetInvalidPathChars and GetInvalidFileNameChars, so results depend on the platform
 * running the code.
 */
namespace ELMEVEX.IO
{
   using System;
   using System.IO;
   using System.Linq;
   using System.Security;
   using ELMEVEX.Utils;

   public static class PathHelper
    {
        public static string GetTempFileName()
        {    
            return GetTempFileName("tmp");
        }

        [SecurityCritical]
        public static string GetTempFileName(string extension)
        {
            // A missing or blank extension throws ArgumentException, so every generated name has
            // an extension.
            if (String.IsNullOrWhiteSpace(extension))
            {
                throw new ArgumentException();
            }

            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            string tempPath = System.IO.Path.GetTempPath();
            // Demands write permission on the temp directory; a failed demand throws
            // SecurityException.
            new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, tempPath).Demand();
            // Only a name is returned and no file is created; e.g. "log" becomes a ".log" name
            // made of "tmp", a new GUID and the extension, inside the temp directory.
            return System.IO.Path.Combine(tempPath, String.Format("{0}{1}{2}", "tmp", Guid.NewGuid().ToString(), extension));
        }

        public static String CorrectAddressForUri(String add)
        {
            return add.Replace("\\", "/");
        }

        public static String CorrectDirectoryName(this String directoryName)
        {
            // Invalid path characters do not include separators, so "a/b" keeps its slash.
            foreach (char c in Path.GetInvalidPathChars())
            {
                directoryName = directoryName.Replace(c.ToString(), String.Empty);
            }

            return directoryName;
        }

        public static String CorrectFileName(this String fileName)
        {
            // Separators count as invalid file name characters, so "a/b.txt" becomes "ab.txt".
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c.ToString(), String.Empty);
            }

            return fileName;
        }

        public static Boolean IsValidDirectoryName(String directoryName) 
        {
            if (String.IsNullOrWhiteSpace(directoryName))
            {
                return false;
            }

            char[] invalidPathChars = Path.GetInvalidPathChars();
            for (int i = 0; i < directoryName.Length; ++i)
            {
                if (invalidPathChars.Contains(directoryName[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public static Boolean IsValidFileName(String fileName)
        {
            if (String.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }

            char[] invalidPathChars = Path.GetInvalidFileNameChars();
            for (int i = 0; i < fileName.Length; ++i)
            {
                if (invalidPathChars.Contains(fileName[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public static Boolean IsValidFullFileName(String fullFileName)
        {
            if (String.IsNullOrWhiteSpace(fullFileName))
            {
                return false;
            }
            
            // Splits at the last slash of either kind, e.g. "dir\sub\a.txt" into "dir\sub" and
            // "a.txt"; a trailing separator leaves an empty file name, so the result is false.
            int lastSeparatorIndex = Math.Max(fullFileName.LastIndexOf('\\'), fullFileName.LastIndexOf('/'));
            string directoryPath = lastSeparatorIndex == -1 ? null : fullFileName.Substring(0, lastSeparatorIndex);
            string fileName = lastSeparatorIndex == -1 ? fullFileName : fullFileName.Substring(lastSeparatorIndex + 1, fullFileName.Length - lastSeparatorIndex - 1);

            if (!String.IsNullOrWhiteSpace(directoryPath) && !IsValidDirectoryName(directoryPath)) 
            {
                return false;
            }

            return IsValidFileName(fileName);
        }

        public static String GetRelativePath(String absolutePath, String directoryRelativeTo)
        {
            Guard.ArgumentIsNotNullOrEmpty(absolutePath, "absolutePath");
            Guard.ArgumentIsNotNullOrEmpty(directoryRelativeTo, "directoryRelativeTo");

            // The trailing separator makes Uri treat the base as a directory; without it
            // MakeRelativeUri would drop its last segment. Example: "C:\a\b\c.txt" against "C:\a"
            // gives "b\c.txt".
            if (directoryRelativeTo[directoryRelativeTo.Length - 1] != Path.DirectorySeparatorChar)
            {
                directoryRelativeTo += Path.DirectorySeparatorChar.ToString();
            }

            Uri addU = new Uri(absolutePath);
            Uri directoryU = new Uri(directoryRelativeTo);
            // Both inputs must be absolute or new Uri throws UriFormatException;
            // UnescapeDataString turns escapes such as %20 back into characters.
            return Uri.UnescapeDataString(directoryU.MakeRelativeUri(addU).ToString().Replace('/', Path.DirectorySeparatorChar));
        }

        public static String GetAbsolutePath(String path, String absolutePath)
        {
            Guard.ArgumentIsNotNullOrEmpty(path, "path");
            Guard.ArgumentIsNotNullOrEmpty(absolutePath, "absolutePath");

            // A rooted path makes Combine ignore absolutePath; GetFullPath resolves "..", so
            // "..\x" against "C:\a\b" gives "C:\a\x".
            return Path.GetFullPath(Path.Combine(absolutePath, path));
        }
    }
}
