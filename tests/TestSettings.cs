using System;
using System.IO;
using System.Reflection;
using Atheneum;
using Xunit;

// The tests share SettingsClass's one file, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Atheneum.Tests
{
    static class TestSettings
    {
        /// <summary>
        /// Under the test host StartupPath is the SDK's folder, so Settings.ini is moved to a new
        /// empty folder, in the Windows form the program gives it.
        /// </summary>
        public static string Fresh()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            typeof(SettingsClass).GetField("Path", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, folder + "\\Settings.ini");
            return folder;
        }
    }
}
