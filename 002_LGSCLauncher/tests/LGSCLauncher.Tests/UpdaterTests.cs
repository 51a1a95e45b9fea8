/*
 * Tests the launcher update chain end to end against a loopback HttpListener that serves files
 * from a scratch folder. UpdaterInfoModule reads the installed Version from the HKEY_USERS
 * .DEFAULT Parameters key and fetches update_info.xml from the UPDATE_SERVER_URL in homedrive.ini
 * in the working folder. On GET_UPDATE_INFO_SUCCESS the event handler passes the filtered list to
 * UpdaterDownloadModule, which saves each file into a Documents subfolder. A second test feeds
 * UpdaterDecompressModule a file that is not a zip and checks that the installed program is left
 * in place, and a theory pins CompareHawkeyeVersion. The registry value, the Documents folder and
 * the working folder are all restored in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Threading;
using Microsoft.Win32;
using SELSALIO.Utility;
using Xunit;

namespace LGSCLauncher.Tests
{
    public class UpdaterTests
    {
        /// <summary>
        /// The path is relative to HKEY_USERS, not to the current user's hive.
        /// </summary>
        const string ParametersKey = @".DEFAULT\Software\LGE\SELSALIO Support Center\Parameters";

        [Fact]
        public void UpdateInfoThenDownloadFetchesNewerItemsInAscendingOrder()
        {
            string scratch = Path.Combine(Path.GetTempPath(), "lgsc-launcher-" + Guid.NewGuid().ToString("N"));
            string served = Path.Combine(scratch, "served");
            Directory.CreateDirectory(served);
            string oldCwd = Environment.CurrentDirectory;
            // Cleanup deletes only the key tree that this test creates; a null result means the
            // whole path already existed.
            string createdKey = FirstMissingKey(ParametersKey);
            // When the key already exists, its old Version is kept so that it can be written back
            // afterwards.
            object oldVersion = createdKey == null ? Registry.Users.OpenSubKey(ParametersKey).GetValue("Version") : null;
            // The downloader works in Documents\SELSALIO Support Center, which it empties first: a
            // folder already there is moved aside for the test and put back after it.
            string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SELSALIO Support Center");
            // A GUID suffix keeps the moved-aside folder from clashing with anything already
            // there.
            string moved = downloads + ".test-" + Guid.NewGuid().ToString("N");
            if (Directory.Exists(downloads)) Directory.Move(downloads, moved);
            int port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Serve keeps answering requests until listener.Stop makes GetContext throw.
            var server = new Thread(() => Serve(listener, served)) { IsBackground = true };
            server.Start();
            try
            {
                // The items are out of order, include the installed 1.0.2 and include another
                // product, so the filtering and sorting are both exercised.
                File.WriteAllText(Path.Combine(served, "update_info.xml"),
                    "<update_info>" +
                    Item("LG_SUPPORT_CENTER", "1.0.12", "sc_1.0.12.zip") +
                    Item("LG_SUPPORT_CENTER", "1.0.3", "sc_1.0.3.zip") +
                    Item("LG_SUPPORT_CENTER", "1.0.2", "sc_1.0.2.zip") +
                    Item("OTHER_PRODUCT", "9.0.0", "other.zip") +
                    "</update_info>");
                // Only the two files expected in the final list are served; a request for any
                // other file gets a 404.
                File.WriteAllText(Path.Combine(served, "sc_1.0.3.zip"), "three");
                File.WriteAllText(Path.Combine(served, "sc_1.0.12.zip"), "twelve");
                // The ini file uses "KEY = value" lines and a # comment line, and it sits in
                // scratch, which becomes the working folder below.
                File.WriteAllText(Path.Combine(scratch, "homedrive.ini"), "# test\nUPDATE_SERVER_URL = http://127.0.0.1:" + port + "\n");
                using (RegistryKey key = Registry.Users.CreateSubKey(ParametersKey))
                {
                    key.SetValue("Version", "1.0.2");
                }
                Environment.CurrentDirectory = scratch;

                var info = new UpdaterInfoModule();
                var downloader = new UpdaterDownloadModule();
                var events = new List<string>();
                var done = new ManualResetEvent(false);
                // A success hands the list on to the downloader; any other info event ends the
                // wait at once.
                info.EventUpdaterInfoModule += (s, e) =>
                {
                    events.Add(e.PropertyName);
                    if (e.PropertyName == "GET_UPDATE_INFO_SUCCESS")
                        downloader.StartDownloadThread(info.GetUpdateInfoList());
                    else
                        done.Set();
                };
                // Any downloader event, success or failure, ends the wait.
                downloader.EventUpdaterDownloadModule += (s, e) => { events.Add(e.PropertyName); done.Set(); };

                Assert.Equal("1.0.2", info.GetProgramVersion());
                info.StartGetServerInfoThread(false);
                Assert.True(done.WaitOne(30000), "no event");

                // The expected names are spelled exactly as the modules raise them.
                Assert.Equal(new[] { "GET_UPDATE_INFO_SUCCESS", "Download_Complate" }, events.ToArray());
                List<UPDATE_INFO_T> list = info.GetUpdateInfoList();
                // 1.0.3 comes before 1.0.12 because the parts are compared as numbers, not as
                // strings. 1.0.2 is dropped as not newer, and OTHER_PRODUCT is dropped as the
                // wrong type.
                Assert.Equal(new[] { "1.0.3", "1.0.12" }, list.ConvertAll(i => i.version).ToArray());
                string folder = downloader.GetDownloadFolder();
                Assert.Equal(downloads, folder);
                Assert.Equal("three", File.ReadAllText(Path.Combine(folder, "sc_1.0.3.zip")));
                Assert.Equal("twelve", File.ReadAllText(Path.Combine(folder, "sc_1.0.12.zip")));
            }
            finally
            {
                Environment.CurrentDirectory = oldCwd;
                listener.Stop();
                // There are three restore cases: delete the created tree, write the old Version
                // back, or remove a Version that did not exist before.
                if (createdKey != null)
                    Registry.Users.DeleteSubKeyTree(createdKey, false);
                else if (oldVersion != null)
                    Registry.Users.OpenSubKey(ParametersKey, true).SetValue("Version", oldVersion);
                else
                    Registry.Users.OpenSubKey(ParametersKey, true).DeleteValue("Version", false);
                // The downloads made by the test are deleted before the original folder is moved
                // back under the same name.
                if (Directory.Exists(downloads)) Directory.Delete(downloads, true);
                if (Directory.Exists(moved)) Directory.Move(moved, downloads);
                Directory.Delete(scratch, true);
            }
        }

        [Fact]
        public void AnArchiveThatCannotBeOpenedLeavesTheInstalledProgramInPlace()
        {
            string scratch = Path.Combine(Path.GetTempPath(), "lgsc-launcher-" + Guid.NewGuid().ToString("N"));
            string downloads = Path.Combine(scratch, "downloads");
            Directory.CreateDirectory(downloads);
            string oldCwd = Environment.CurrentDirectory;
            try
            {
                // Under Mono the Program Files folder is empty, so the install folder lies in the
                // working folder.
                Environment.CurrentDirectory = scratch;
                string installed = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "SELSALIO Software", "SELSALIO Support Center"));
                // The assertion stops the test before it could write into a real install folder
                // outside scratch.
                Assert.StartsWith(scratch, installed);
                Directory.CreateDirectory(installed);
                File.WriteAllText(Path.Combine(installed, "SELSALIO Support Center.exe"), "program");
                // The download has the expected name but content that cannot be opened as an
                // archive.
                File.WriteAllText(Path.Combine(downloads, "sc_1.0.3.zip"), "a download that is not a zip");

                var decompressor = new UpdaterDecompressModule();
                var events = new List<string>();
                var done = new ManualResetEvent(false);
                decompressor.EventUpdaterDecompressModule += (s, e) => { events.Add(e.PropertyName); done.Set(); };
                decompressor.StartDecompressThread(downloads, new List<UPDATE_INFO_T> { new UPDATE_INFO_T { file = "sc_1.0.3.zip", sub_type = "APP", version = "1.0.3" } });
                Assert.True(done.WaitOne(30000), "no event");

                Assert.Equal(new[] { "Decompress_Fail" }, events.ToArray());
                // The installed executable keeps its original text, so a failed extraction
                // overwrote nothing.
                Assert.Equal("program", File.ReadAllText(Path.Combine(installed, "SELSALIO Support Center.exe")));
            }
            finally
            {
                Environment.CurrentDirectory = oldCwd;
                Directory.Delete(scratch, true);
            }
        }

        /// <summary>
        /// Versions are compared part by part as numbers: 1.0.3 &lt; 1.0.12, equal versions are not
        /// newer, and an unparsable installed value such as "NA" gives false.
        /// </summary>
        [Theory]
        [InlineData("1.0.2", "1.0.3", true)]
        [InlineData("1.0.3", "1.0.12", true)]
        [InlineData("1.0.12", "1.0.3", false)]
        [InlineData("1.0.3", "1.0.3", false)]
        [InlineData("NA", "1.0.0", false)]
        public void CompareHawkeyeVersionIsTrueOnlyWhenTheSecondIsNewer(string installed, string offered, bool newer)
        {
            Assert.Equal(newer, UpdaterUtil.Instance.CompareHawkeyeVersion(installed, offered));
        }

        // The highest key of path that does not exist yet (the one the test creates), or null.
        static string FirstMissingKey(string path)
        {
            // Prefixes grow one part at a time, for example A, then A\B, then A\B\C, and the first
            // one that opens as null is returned.
            string[] parts = path.Split('\\');
            for (int i = 1; i <= parts.Length; i++)
            {
                string prefix = string.Join("\\", parts, 0, i);
                using (RegistryKey key = Registry.Users.OpenSubKey(prefix))
                    if (key == null) return prefix;
            }
            return null;
        }

        /// <summary>
        /// Builds one update_item element with type, sub_type APP, version, file_name, an empty
        /// option and a single comment line.
        /// </summary>
        static string Item(string type, string version, string file)
        {
            return "<update_item><type>" + type + "</type><sub_type>APP</sub_type><version>" + version +
                "</version><file_name>" + file + "</file_name><option /><comment><line>c</line></comment></update_item>";
        }

        /// <summary>
        /// The port is freed again before it is returned, so the caller's HttpListener can bind it.
        /// </summary>
        static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static void Serve(HttpListener listener, string root)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is stopped, and that ends the serving
                // thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string path = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
                if (File.Exists(path))
                {
                    byte[] body = File.ReadAllBytes(path);
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }
    }
}
