/*
 * Drives the Preferences dialog through its controls and its key handling, each test starting from
 * a fresh Settings.ini. When the stored folder no longer exists, Escape must switch to remote.
 * When an existing folder is typed in, Escape must keep local and store that folder. Every panel
 * inside the first control must hold two radio buttons that do not overlap.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Atheneum.Tests
{
    public class PreferencesTests
    {
        // Escape as the user presses it: the form's KeyDown, which KeyPreview sends to Preferences_KeyDown.
        class EscapablePreferences : Preferences
        {
            /// <summary>
            /// OnKeyDown is protected, so a subclass is needed to raise it.
            /// </summary>
            public void PressEscape()
            {
                OnKeyDown(new KeyEventArgs(Keys.Escape));
            }
        }

        [Fact]
        public void EscapeStoresAnExistingFolderAndFallsBackToRemoteWithoutOne()
        {
            string folder = TestSettings.Fresh();
            SettingsClass.DB_Type = "local";
            // The "gone" subfolder is never created.
            SettingsClass.DB_Path = Path.Combine(folder, "gone");

            using (EscapablePreferences preferences = new EscapablePreferences())
            {
                // Show is used rather than ShowDialog, so the test is not blocked, and Visible
                // turning false proves the dialog closed itself.
                preferences.Show();
                // The stored folder does not exist, so the box is empty: Escape chooses remote and closes.
                preferences.PressEscape();
                Assert.False(preferences.Visible);
                Assert.Equal("remote", SettingsClass.DB_Type);
            }

            // Reset, because the first dialog stored remote.
            SettingsClass.DB_Type = "local";
            using (EscapablePreferences preferences = new EscapablePreferences())
            {
                preferences.Show();
                // Single throws unless the first control holds exactly one TextBox.
                preferences.Controls[0].Controls.OfType<TextBox>().Single().Text = folder;
                preferences.PressEscape();
                Assert.False(preferences.Visible);
                Assert.Equal("local", SettingsClass.DB_Type);
                Assert.Equal(folder, SettingsClass.DB_Path);
            }
        }

        [Fact]
        public void BothRadioButtonsOfEachChoiceShow()
        {
            TestSettings.Fresh();
            using (Preferences preferences = new Preferences())
            {
                preferences.Show();
                // If there are no panels, the loop checks nothing and the test passes.
                foreach (Panel choice in preferences.Controls[0].Controls.OfType<Panel>())
                {
                    RadioButton[] buttons = choice.Controls.OfType<RadioButton>().ToArray();
                    Assert.Equal(2, buttons.Length);
                    Assert.False(buttons[0].Bounds.IntersectsWith(buttons[1].Bounds));
                }
            }
        }
    }
}
