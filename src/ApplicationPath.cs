/*
 * Wraps System.IO file and directory calls used across the program: existence checks, create,
 * delete, copy and rename, plus the application's base directory. FileExists and RenameFile absorb
 * exceptions, returning false or showing a message box, while the directory, delete and copy
 * helpers let exceptions reach the caller. CheckAndCreateDirectory combines the existence check
 * and the creation step used when folder trees are built.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ZalleDor
{
    public static class ApplicationPath
    {
        public static string AppPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static bool FileExists(string FileFullPath)
        {
            // Any exception from building the FileInfo, such as for an empty or malformed path,
            // yields false; a path naming a directory also yields false.
            try
            {
                FileInfo pFileInfo = new FileInfo(FileFullPath);
                return pFileInfo.Exists;
            }
            catch
            {
                return false;
            }
        }

        public static void RenameFile(string OldFileName, string NewFileName)
        {
            try
            {
                File.Move(OldFileName, NewFileName);
            }
            catch (Exception ex)
            {
                // The failure is shown to the user and not rethrown, so callers cannot tell
                // whether the rename happened.
                MessageBox.Show("Unable to rename file.\r\n\r\n" + ex.Message, "Unable to Rename File", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

        }

        public static bool DirectoryExists(string path)
        {
            DirectoryInfo pdInfo = new DirectoryInfo(path);
            return pdInfo.Exists;
        }

        public static void CreateDirectory(string path)
        {
            DirectoryInfo pdInfo = new DirectoryInfo(path);
            pdInfo.Create();
        }

        public static void DeleteDirectory(string path)
        {
            DirectoryInfo pdInfo = new DirectoryInfo(path);
            // DirectoryInfo.Delete without the recursive flag removes only an empty directory and
            // throws otherwise.
            pdInfo.Delete();
        }

        public static void DeleteFile(string path)
        {
            FileInfo pFInfo = new FileInfo(path);
            pFInfo.Delete();
        }

        public static void CopyFile(string pathSource,string pathDestination)
        {
            // An existing destination file is overwritten.
            File.Copy(pathSource, pathDestination, true);
        }

        public static void CheckAndCreateDirectory(string d)
        {
            if (!ApplicationPath.DirectoryExists(d))
            {
                ApplicationPath.CreateDirectory(d);
            }
        }

       

    }
}
