/*
 * Serves version.txt from a local HttpListener at the configured Server address and runs two
 * automatic update checks. With the running version, only version.txt may be requested. With a
 * revision one higher, the executable is requested but answered with 404. The program file must
 * then be unchanged, with no .old or .new file left behind.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Atheneum.Tests
{
    public class UpdaterTests
    {
        // Only paths that show no message: an automatic check that finds nothing newer, and one
        // whose newer build is missing on the server.
        [Fact]
        public async Task AutomaticCheckFetchesOnlyANewerBuildAndKeepsTheProgramWhenItIsMissing()
        {
            string exe = typeof(Updater).Assembly.Location;
            // Read first so the file can be compared after the failed update.
            byte[] program = File.ReadAllBytes(exe);
            Version running = typeof(Updater).Assembly.GetName().Version;
            string newest = running.ToString();
            List<string> asked = new List<string>();
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(ConfigurationManager.AppSettings["Server"]);
                listener.Start();
                // The loop ends when listener.Stop makes GetContext throw. The empty catch
                // swallows that, so awaiting serving completes.
                Task serving = Task.Run(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext context = listener.GetContext();
                            // A lock is used because the list is filled on the server task and
                            // read by the test.
                            lock (asked) { asked.Add(context.Request.Url.AbsolutePath); }
                            if (context.Request.Url.AbsolutePath == "/version.txt")
                            {
                                byte[] body = Encoding.ASCII.GetBytes(newest + "\n");
                                context.Response.OutputStream.Write(body, 0, body.Length);
                            }
                            else
                            {
                                // The 404 makes the download throw, so Updater takes its catch
                                // path, deletes the .new file and shows nothing because userAsked
                                // is false.
                                context.Response.StatusCode = 404;
                            }
                            context.Response.Close();
                        }
                    }
                    catch (Exception) { }
                });

                await Updater.UpdateAsync(false);
                Assert.Equal(new[] { "/version.txt" }, asked);

                newest = new Version(running.Major, running.Minor, running.Build, running.Revision + 1).ToString();
                await Updater.UpdateAsync(false);
                Assert.Equal(new[] { "/version.txt", "/version.txt", "/Atheneum.exe" }, asked);
                Assert.Equal(program, File.ReadAllBytes(exe));
                // No .old file can exist, because the download failed before any file was moved.
                Assert.False(File.Exists(exe + ".old") || File.Exists(exe + ".new"));
                listener.Stop();
                await serving;
            }
        }
    }
}
