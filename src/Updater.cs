using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Atheneum
{
    public static class Updater
    {
        /// <summary>
        /// userAsked is true when the user pressed "Проверить обновления..."; a check run by itself
        /// shows nothing unless it installs a new version.
        /// </summary>
        public static async Task UpdateAsync(bool userAsked)
        {
            string server = ConfigurationManager.AppSettings["Server"];
            string exePath = Assembly.GetExecutingAssembly().Location;
            try
            {
                using (WebClient client = new WebClient())
                {
                    Version newest = Version.Parse((await client.DownloadStringTaskAsync(server + "version.txt")).Trim());
                    if (newest <= Assembly.GetExecutingAssembly().GetName().Version)
                    {
                        if (userAsked)
                        {
                            MessageBox.Show("УСТАНОВЛЕНА ПОСЛЕДНЯЯ ВЕРСИЯ.", "ОБНОВЛЕНИЕ",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        return;
                    }
                    // The running file can be renamed but not overwritten, so the new build is
                    // downloaded beside it first and the old one is kept as Atheneum.exe.old.
                    await client.DownloadFileTaskAsync(server + "Atheneum.exe", exePath + ".new");
                }
                File.Delete(exePath + ".old");
                File.Move(exePath, exePath + ".old");
                File.Move(exePath + ".new", exePath);
            }
            catch (Exception)
            {
                File.Delete(exePath + ".new");
                if (userAsked)
                {
                    MessageBox.Show("НЕ УДАЛОСЬ ПРОВЕРИТЬ ОБНОВЛЕНИЯ.", "ОШИБКА!",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }
            MessageBox.Show("НОВАЯ ВЕРСИЯ УСТАНОВЛЕНА И ЗАПУСТИТСЯ ПРИ СЛЕДУЮЩЕМ ЗАПУСКЕ ПРОГРАММЫ.", "ОБНОВЛЕНИЕ",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
