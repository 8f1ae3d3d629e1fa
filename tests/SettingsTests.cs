/*
 * Checks that SettingsClass reads keys only from the [PROPERTIES] section of Settings.ini and
 * writes changes back there. Other sections are left as they are, and new keys are appended in the
 * order they are set.
 */
using System.IO;
using Xunit;

namespace Atheneum.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsAreKeptInSettingsIniAndReadBack()
        {
            string folder = TestSettings.Fresh();
            Assert.Equal("remote", SettingsClass.DB_Type);

            // The test expects 1 here, not the 7 from [Other] and not the raw 5.
            File.WriteAllText(Path.Combine(folder, "Settings.ini"), "[Other]\nrusearch=7\n[PROPERTIES]\n rusearch = 5 \n");
            Assert.Equal(1, SettingsClass.Rusearch);
            SettingsClass.Rusearch = 0;
            SettingsClass.DB_Type = "local";
            SettingsClass.DB_Path = folder;
            SettingsClass.ColumnsOrder = 2;

            Assert.Equal(0, SettingsClass.Rusearch);
            Assert.Equal("local", SettingsClass.DB_Type);
            Assert.Equal(folder, SettingsClass.DB_Path);
            Assert.Equal(2, SettingsClass.ColumnsOrder);
            string[] lines = File.ReadAllLines(Path.Combine(folder, "Settings.ini"));
            // The rewritten rusearch line loses its spaces, while the [Other] lines come through
            // unchanged.
            Assert.Equal(new[] { "[Other]", "rusearch=7", "[PROPERTIES]", "rusearch=0", "db_type=local", "db_path=" + folder, "ColumsnOrder=2" }, lines);
        }
    }
}
