/*
 * These xUnit tests cover ApplicationPath, UserPreferencesGeneric and UserProfileDefaults against
 * the real file system. xUnit creates a new instance for each test, so every test gets its own
 * temporary folder, which the constructor creates and Dispose deletes with all its contents. The
 * profile tests set USERPROFILE, SystemDrive, ALLUSERSPROFILE, PROGRAMDATA and APPDATA for the
 * whole process and leave them set. The assembly-wide attribute in FormResizeTests turns off
 * parallel runs, so no other test runs while these variables change.
 */
using System;
using System.IO;
using Xunit;
using ZalleDor;

namespace ZalleDor.Tests
{
    public class FileTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each folder name is unique and
        /// safe to use in a path.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ZalleDorTests" + Guid.NewGuid().ToString("N"));

        public FileTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ApplicationPathHelpersWorkOnRealFiles()
        {
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory, ApplicationPath.AppPath);

            string sub = Path.Combine(dir, "a");
            ApplicationPath.CheckAndCreateDirectory(sub);
            // The second call on a folder that already exists must not throw.
            ApplicationPath.CheckAndCreateDirectory(sub);
            Assert.True(ApplicationPath.DirectoryExists(sub));

            string one = Path.Combine(sub, "one.txt");
            string two = Path.Combine(sub, "two.txt");
            File.WriteAllText(one, "first");
            File.WriteAllText(two, "second");
            // The copy overwrites the existing target, so two.txt ends up holding "first" instead
            // of "second".
            ApplicationPath.CopyFile(one, two);
            Assert.Equal("first", File.ReadAllText(two));

            string three = Path.Combine(sub, "three.txt");
            ApplicationPath.RenameFile(two, three);
            Assert.False(ApplicationPath.FileExists(two));
            Assert.True(ApplicationPath.FileExists(three));
            // A path with a null character yields false rather than an exception.
            Assert.False(ApplicationPath.FileExists("bad\0path"));

            // The folder is emptied before DeleteDirectory is called on it.
            ApplicationPath.DeleteFile(one);
            ApplicationPath.DeleteFile(three);
            ApplicationPath.DeleteDirectory(sub);
            Assert.False(ApplicationPath.DirectoryExists(sub));
            ApplicationPath.CreateDirectory(sub);
            Assert.True(Directory.Exists(sub));
        }

        [Fact]
        public void PreferencesKeepTaggedValues()
        {
            UserPreferencesGeneric p = new UserPreferencesGeneric();
            // The keys are stored in upper case: "left" and "LEFT" are the same entry, so 30
            // replaces 10 in place and LEFT keeps its first position ahead of TOP. The empty key
            // adds nothing.
            p.UpdateUserPreferences("left", "10");
            p.UpdateUserPreferences("Top", "20");
            p.UpdateUserPreferences("LEFT", "30");
            p.UpdateUserPreferences("", "40");

            // The stored form is an XML declaration followed by one element per line, joined with
            // CRLF, with no root element.
            Assert.Equal("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<LEFT>30</LEFT>\r\n<TOP>20</TOP>", p.preferenceData);
            Assert.Equal("30", p.GetUserPerferences("Left"));
            Assert.Equal("", p.GetUserPerferences("WIDTH"));
        }

        [Fact]
        public void ClearUnusedSettingsRemovesEmptyEntries()
        {
            UserPreferencesGeneric p = new UserPreferencesGeneric();
            // Only elements with no text, A, B and D, are removed, together with their line
            // breaks; the header and C remain.
            p.preferenceData = "<?xml?>\r\n<A></A>\r\n<B></B>\r\n<C>1</C>\r\n<D></D>";
            p.ClearUnusedSettings();
            Assert.Equal("<?xml?>\r\n<C>1</C>", p.preferenceData);
        }

        [Fact]
        public void SettingsFileLoadsBackWhatWasSaved()
        {
            string file = Path.Combine(dir, "settings.xml");
            UserPreferencesGeneric saved = new UserPreferencesGeneric();
            saved.UpdateUserPreferences("WIDTH", "800");
            saved.SaveSettingsFile(file);

            UserPreferencesGeneric loaded = new UserPreferencesGeneric();
            loaded.LoadSettingsFile(file);
            Assert.Equal(saved.preferenceData, loaded.preferenceData);

            // A missing file leaves the data already loaded unchanged and does not throw.
            loaded.LoadSettingsFile(Path.Combine(dir, "missing.xml"));
            Assert.Equal(saved.preferenceData, loaded.preferenceData);
        }

        [Fact]
        public void UserProfileDefaultsMakeTheFolderChains()
        {
            string profile = Path.Combine(dir, "profile");
            Directory.CreateDirectory(profile);
            // SetEnvironmentVariable with no target changes only this process, so the library code
            // in the same process sees the temporary profile.
            Environment.SetEnvironmentVariable("USERPROFILE", profile);
            string path = UserProfileDefaults.CreateUserProfileDataDirectories("Morse\\Logs");
            Assert.Equal(profile + "\\My Documents\\Morse\\Logs", path);
            Assert.True(Directory.Exists(Path.Combine(profile, "My Documents", "Morse", "Logs")));

            Environment.SetEnvironmentVariable("SystemDrive", dir);
            // The root folder is taken from %SystemDrive%, which here points at the test folder.
            Assert.Equal(dir + "\\Morse", UserProfileDefaults.CreateUserDirectoriesOnRoot("Morse"));
            Assert.True(Directory.Exists(Path.Combine(dir, "Morse")));

            // Before Windows Vista (major version 5) the folder is %ALLUSERSPROFILE%, later
            // %PROGRAMDATA%; both name the same one here.
            string programData = Path.Combine(dir, "Application Data");
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", programData);
            Environment.SetEnvironmentVariable("PROGRAMDATA", programData);
            Assert.Equal(programData + "\\Morse", UserProfileDefaults.CreateDirectoriesOnProgramDataFolder("Morse"));
            Assert.True(Directory.Exists(Path.Combine(programData, "Morse")));
        }

        [Fact]
        public void UserProfileDefaultsFallBackThenGiveError()
        {
            string profile = Path.Combine(dir, "profile");
            Directory.CreateDirectory(profile);
            // A file named "My Documents" blocks that folder, so the expected path falls back to
            // USERPROFILE\Documents.
            File.WriteAllText(Path.Combine(profile, "My Documents"), "");
            Environment.SetEnvironmentVariable("USERPROFILE", profile);
            Assert.Equal(profile + "\\Documents\\Logs", UserProfileDefaults.CreateUserProfileDataDirectories("Logs"));

            string file = Path.Combine(dir, "file");
            File.WriteAllText(file, "");
            // With both USERPROFILE and APPDATA naming a file, no folder can be made under either
            // one, and the method returns the text "ERROR" instead of throwing.
            Environment.SetEnvironmentVariable("USERPROFILE", file);
            Environment.SetEnvironmentVariable("APPDATA", file);
            Assert.Equal("ERROR", UserProfileDefaults.CreateUserProfileDataDirectories("Logs"));
        }
    }
}
