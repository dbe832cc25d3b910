/*
 * Creates a nested working folder under a user or machine location and returns its full path, or
 * the text "ERROR" when no candidate works. CreateUserProfileDataDirectories tries several
 * locations under the user profile, CreateUserDirectoriesOnRoot uses the system drive, and
 * CreateDirectoriesOnProgramDataFolder uses the shared program data folder. All three hand the
 * location to CreateDirectoryLoop, which creates each backslash-separated segment of the working
 * folder in order.
 */
using System;
using System.IO;

namespace ZalleDor
{
    public class UserProfileDefaults
    {
        

        // never put slash at end
        public static string CreateUserProfileDataDirectories(string qWorkingFolder)
        {
            // Candidates are tried in order: My Documents, Documents, the profile folder itself,
            // then %APPDATA%, and the first that succeeds is returned.
            string s = "%USERPROFILE%";
            string workingEnvVarFolder = Environment.ExpandEnvironmentVariables(s);
            string workingEnvVarFolderFixed = "ERROR";


            // An undefined variable comes back unexpanded.
            if (workingEnvVarFolder.Length == 0 || workingEnvVarFolder == s)
            {
                // Falls back to the root of the application's drive with its trailing backslash
                // removed, so "C:\" becomes "C:" and the target lies under "C:\My Documents".
                workingEnvVarFolder = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
                if (workingEnvVarFolder.Length > 0)
                {
                    if (workingEnvVarFolder.Substring(workingEnvVarFolder.Length - 1, 1) == "\\")
                    {
                        workingEnvVarFolder = workingEnvVarFolder.Substring(0, workingEnvVarFolder.Length - 1);
                    }
                }

                workingEnvVarFolderFixed = CreateDirectoryLoop(workingEnvVarFolder + "\\My Documents", qWorkingFolder);
                return workingEnvVarFolderFixed;
            }
            else
            {
                string topFolder = workingEnvVarFolder + "\\My Documents";
                // CreateDirectoryLoop also creates the top folder when it is missing, so a later
                // candidate is tried only when creating or confirming a folder under this one
                // fails.
                workingEnvVarFolderFixed = CreateDirectoryLoop(topFolder, qWorkingFolder);
                
                // Windows XP
                if (workingEnvVarFolderFixed != "ERROR")
                    return workingEnvVarFolderFixed;

                // Windows Vista and later
                 if (workingEnvVarFolderFixed == "ERROR")
                 {
                     topFolder = workingEnvVarFolder + "\\Documents";
                     workingEnvVarFolderFixed = CreateDirectoryLoop(topFolder, qWorkingFolder);
                     if (workingEnvVarFolderFixed != "ERROR")
                        return workingEnvVarFolderFixed;
                 }
                    
                // Directly to user profile folder
                 if (workingEnvVarFolderFixed == "ERROR")
                     {
                         topFolder = workingEnvVarFolder;
                         workingEnvVarFolderFixed = CreateDirectoryLoop(topFolder, qWorkingFolder);
                         if (workingEnvVarFolderFixed != "ERROR")
                            return workingEnvVarFolderFixed;
                     }

                // Try appdata folder
                 if (workingEnvVarFolderFixed == "ERROR")
                 {
                     s = "%APPDATA%";
                     workingEnvVarFolder = Environment.ExpandEnvironmentVariables(s);
                     topFolder = workingEnvVarFolder;
                     workingEnvVarFolderFixed = CreateDirectoryLoop(topFolder, qWorkingFolder);
                     if (workingEnvVarFolderFixed != "ERROR")
                         return workingEnvVarFolderFixed;
                 }
                 return "ERROR";
            }
            
        }

        /// <summary>
        /// Example: topFolder "C:\Data" with restOfPath "Tools\Settings" creates C:\Data, then
        /// C:\Data\Tools, then C:\Data\Tools\Settings, and returns the last. Once a segment still
        /// does not exist after its creation attempt, later segments are skipped and "ERROR" is
        /// returned; any exception also gives "ERROR".
        /// </summary>
        private static string CreateDirectoryLoop(string topFolder,string restOfPath)
        {
            try
            {
                string[] workingFolderFolders = restOfPath.Split(new Char[] { '\\' });

                string buildPath = topFolder;
                ApplicationPath.CheckAndCreateDirectory(buildPath);

                bool directoryExists = ApplicationPath.DirectoryExists(buildPath);

                if (directoryExists)
                {
                    foreach (string folder in workingFolderFolders)
                    {
                        if (directoryExists)
                        {
                            buildPath = buildPath + "\\" + folder;
                            ApplicationPath.CheckAndCreateDirectory(buildPath);
                            directoryExists = ApplicationPath.DirectoryExists(buildPath);
                        }
                    }

                    if (directoryExists)
                        return buildPath;
                }
                return "ERROR";
            }
            catch { return "ERROR"; }
        }

        public static string CreateUserDirectoriesOnRoot(string qWorkingFolder)
        {
            // The expanded drive, such as "C:", has any trailing backslash trimmed so the segments
            // join with a single separator.
            string s = "%SystemDrive%";
            string workingEnvVarFolder = Environment.ExpandEnvironmentVariables(s);

            if (workingEnvVarFolder.Length > 0)
            {
                if (workingEnvVarFolder.Substring(workingEnvVarFolder.Length - 1, 1) == "\\")
                {
                    workingEnvVarFolder = workingEnvVarFolder.Substring(0, workingEnvVarFolder.Length - 1);
                }
            }
          
            string workingEnvVarFolderFixed = "ERROR";
            // An undefined variable comes back unexpanded and gives "ERROR".
            if (workingEnvVarFolder.Length > 0 && workingEnvVarFolder != s)
            {
                workingEnvVarFolderFixed = CreateDirectoryLoop(workingEnvVarFolder, qWorkingFolder);
                return workingEnvVarFolderFixed;
            }
            else
                return workingEnvVarFolderFixed;
        
        }

        /// <summary>
        /// Major version 5 or lower uses %ALLUSERSPROFILE% with "\Application Data" appended unless
        /// the path already ends in it, compared without case; version 6 and later use
        /// %PROGRAMDATA%.
        /// </summary>
        public static string CreateDirectoriesOnProgramDataFolder(string qWorkingFolder)
        {
            string s = "%ALLUSERSPROFILE%";
            string workingEnvVarFolder = Environment.ExpandEnvironmentVariables(s);

            // For Windows XP and earlier, make it /Application Data folder if it is not there
            if (Environment.OSVersion.Version.Major <= 5)
            {
                s = "%ALLUSERSPROFILE%";
                workingEnvVarFolder = Environment.ExpandEnvironmentVariables(s);

                // If the hidden directory is missing from the path, then add it
                if (workingEnvVarFolder.Length > 16)
                {
                    // "APPLICATION DATA" is 16 characters long, so the last 16 are compared; a
                    // path of 16 characters or fewer gets nothing appended.
                    if( workingEnvVarFolder.Substring(workingEnvVarFolder.Length - 16).ToUpper() != "APPLICATION DATA")
                        workingEnvVarFolder = workingEnvVarFolder + "\\Application Data";
                }
            }

            if (Environment.OSVersion.Version.Major >= 6)
            {
                s = "%PROGRAMDATA%";
                workingEnvVarFolder = Environment.ExpandEnvironmentVariables(s);
            }


            return CreateDirectoryLoop(workingEnvVarFolder, qWorkingFolder);
        }

        

    }
}
