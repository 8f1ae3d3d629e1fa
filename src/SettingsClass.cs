/*
 * Stores application settings as key/value pairs in one section of an INI file beside the
 * executable, using the Windows private-profile API. Each property getter reads its key from the
 * file on every access, with no caching. It converts the text and clamps it to a fixed range, and
 * falls back to a default when the key is missing or cannot be parsed. Each setter writes its
 * value straight back to the file. All keys share the section held in Section and the file held in
 * Path.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Atheneum
{
    public static class SettingsClass
    {
        // Private members + Constant for Buffer alloc
        private static string Section = "Properties";
        /// <summary>
        /// Character capacity of the buffer passed to the read call, so a stored value longer than
        /// this comes back cut short.
        /// </summary>
        private const int SIZE = 1024;        // 1K buffer size

        // Private member for filename
        private static string Path =
          System.Windows.Forms.Application.StartupPath + "\\Settings.ini";

        // The API functions to use
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateString
          (string section, string key, string def,
           StringBuilder buffer, int size, string path);

        /// <summary>
        /// Shares Section and Path with the read call, so every value is written to the same place
        /// it is later read from.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateString
          (string section, string key, string str, string path);

        // Properties
        public static int ColumnsOrder
        {
            get
            {
                // A missing key reads as an empty string, which Convert.ToInt32 rejects, so the
                // catch returns 0. Any number gives 1 or 2: a stored 5 gives 2, and a stored 0
                // gives 1.
                try
                {
                    if(Convert.ToInt32(Read("ColumsnOrder"))>2) { return 2; }
                    if(Convert.ToInt32(Read("ColumsnOrder"))<2) { return 1; }
                    return Convert.ToInt32(Read("ColumsnOrder"));
                }
                catch { return 0; }
            }
            set
            {
                Write("ColumsnOrder", value.ToString());
            }
        }
        public static int collections
        {
            get
            {
                try
                {
                    // The value is clamped to 0 or 1, so a stored 7 reads as 1 and -3 reads as 0.
                    // Missing or non-numeric text gives 0 through the catch.
                    if (Convert.ToInt32(Read("collections")) > 1) { return 1; }
                    if (Convert.ToInt32(Read("collections")) < 0) { return 0; }
                    return Convert.ToInt32(Read("collections"));
                }
                catch { return 0; }
            }
            set
            {
                Write("collections", value.ToString());
            }
        }
        public static int Autoupdates
        {
            get
            {
                try
                {
                    // Uses the same 0-or-1 clamp and catch-to-0 default as collections.
                    if (Convert.ToInt32(Read("autoupdates")) > 1) { return 1; }
                    if (Convert.ToInt32(Read("autoupdates")) < 0) { return 0; }
                    return Convert.ToInt32(Read("autoupdates"));
                }
                catch { return 0; }
            }
            set
            {
                Write("autoupdates", value.ToString());
            }
        }
        public static int Rusearch
        {
            get
            {
                try
                {
                    // Uses the same 0-or-1 clamp and catch-to-0 default as collections.
                    if (Convert.ToInt32(Read("rusearch")) > 1) { return 1; }
                    if (Convert.ToInt32(Read("rusearch")) < 0) { return 0; }
                    return Convert.ToInt32(Read("rusearch"));
                }
                catch { return 0; }
            }
            set
            {
                Write("rusearch", value.ToString());
            }
        }
        public static int AlertWindow
        {
            get
            {
                try
                {
                    // Uses the same 0-or-1 clamp and catch-to-0 default as collections.
                    if (Convert.ToInt32(Read("alertwindow")) > 1) { return 1; }
                    if (Convert.ToInt32(Read("alertwindow")) < 0) { return 0; }
                    return Convert.ToInt32(Read("alertwindow"));
                }
                catch { return 0; }
            }
            set
            {
                Write("alertwindow", value.ToString());
            }
        }
        public static string DB_Path
        {
            get
            {
                try
                {
                    // A missing key reads as empty, and Directory.Exists is false for that, so
                    // only a path naming an existing directory is returned. The key is read a
                    // second time to produce the result.
                    if(System.IO.Directory.Exists(Read("db_path"))) { return Read("db_path"); }
                    return string.Empty;
                }
                catch { return string.Empty; }
            }
            set
            {
                Write("db_path", value);
            }
        }
        public static string DB_Type
        {
            get
            {
                try
                {
                    // Read does not throw on a missing key, so an absent key is turned into "remote" here.
                    if (Read("db_type") == string.Empty) { return "remote"; }
                    return Read("db_type");
                }
                catch { return "remote"; }
            }
            set 
            {
                Write("db_type", value);
            }
        }

        // Methods
        private static String Read(String aKey)
        {
            // Use Buffer for the result...
            StringBuilder result = new StringBuilder(SIZE);

            // Read it
            GetPrivateString(Section, aKey, null, result, SIZE, Path);

            // return it
            return result.ToString();
        }
        /// <summary>
        /// WritePrivateProfileString creates the file and the section when they are absent, and
        /// replaces any value already stored under the key.
        /// </summary>
        private static void Write(String aKey, String aValue)
        {
            // Write it
            WritePrivateString(Section, aKey, aValue, Path);
        }
    }
}
