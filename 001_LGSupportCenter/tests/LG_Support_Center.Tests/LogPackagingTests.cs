/*
 * Checks that getLogs.copyThread, started on its own thread with a log folder path, reports
 * LOG_COPY_COMPLETE and then either ZIP_ARCHIVE_COMPLETE or SEND_FAIL through EventStatusChanged.
 * Each test makes a scratch temp folder the working folder, because the log folder and the
 * archives are found next to it. The finally block restores the working folder and deletes the
 * scratch tree. The first test decrypts the "[AES]" archive with Crytography.AES256DecryptFile and
 * checks that the zip holds just the one log with its text. The second test blocks the encrypted
 * output path so that the copy thread must end in SEND_FAIL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using SELSALIO.Utility;
using Xunit;

// The test classes run one after another: under Mono the dllmapped kernel32 stand-in is now and then missed when they run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LG_Support_Center.Tests
{
    public class LogPackagingTests
    {
        [Fact]
        public void CopyThreadTurnsTheLogFolderIntoAnEncryptedArchive()
        {
            // The "N" format gives 32 hex digits with no dashes, so each run gets its own folder
            // and parallel or leftover runs cannot collide.
            string scratch = Path.Combine(Path.GetTempPath(), "lgsc-logs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(scratch);
            string oldCwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = scratch;
                var collector = new getLogs();
                var events = new List<string>();
                var done = new ManualResetEvent(false);
                // Events are recorded in the order they arrive; only ZIP_ARCHIVE_COMPLETE releases
                // the wait, so the list is read only after the thread has finished raising events.
                collector.EventStatusChanged += (s, e) =>
                {
                    events.Add(e.PropertyName);
                    if (e.PropertyName == "ZIP_ARCHIVE_COMPLETE") done.Set();
                };
                // The folder is made and named as startGetLogFiles makes it.
                string outdir = collector.createDirectory("MODEL_SN_2026-12-13-10-00-00");
                File.WriteAllText(Path.Combine(scratch, "MODEL_SN_2026-12-13-10-00-00", "SystemLog.lgd"), "Model : MODEL");

                // copyThread takes an object argument, so Start(outdir) hands it the folder path
                // as a ParameterizedThreadStart.
                new Thread(collector.copyThread).Start(outdir);
                // The 30-second bound turns a hung copy into a test failure instead of a blocked
                // run.
                Assert.True(done.WaitOne(30000), "no ZIP_ARCHIVE_COMPLETE");

                // Exact equality also proves that no other event came in between or after the two.
                Assert.Equal(new[] { "LOG_COPY_COMPLETE", "ZIP_ARCHIVE_COMPLETE" }, events.ToArray());
                Assert.False(Directory.Exists(Path.Combine(scratch, "MODEL_SN_2026-12-13-10-00-00")));
                Assert.False(File.Exists(Path.Combine(scratch, "MODEL_SN_2026-12-13-10-00-00.zip")));
                string archive = Path.Combine(scratch, "[AES]MODEL_SN_2026-12-13-10-00-00.zip");
                Assert.True(File.Exists(archive));

                string plain = Path.Combine(scratch, "plain.zip");
                Crytography.AES256DecryptFile(archive, plain);
                using (ZipArchive zip = ZipFile.OpenRead(plain))
                {
                    // The entry name carries no folder prefix, so the archive holds the folder's
                    // contents rather than the folder itself.
                    Assert.Equal(new[] { "SystemLog.lgd" }, zip.Entries.Select(x => x.FullName).ToArray());
                    using (var reader = new StreamReader(zip.Entries[0].Open()))
                        Assert.Equal("Model : MODEL", reader.ReadToEnd());
                }
            }
            finally
            {
                // The working folder is put back before the delete, so the scratch folder is not
                // in use as the working folder when it is removed.
                Environment.CurrentDirectory = oldCwd;
                Directory.Delete(scratch, true);
            }
        }

        [Fact]
        public void AnArchiveThatCannotBeEncryptedEndsTheSendAsFailed()
        {
            string scratch = Path.Combine(Path.GetTempPath(), "lgsc-logs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(scratch);
            string oldCwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = scratch;
                // ThrowsAny also accepts subclasses such as FileNotFoundException for the missing
                // input.
                Assert.ThrowsAny<IOException>(() => Crytography.AES256EncryptFile(Path.Combine(scratch, "missing.zip"), Path.Combine(scratch, "out.zip")));
                File.WriteAllBytes(Path.Combine(scratch, "cut.zip"), new byte[] { 1, 2, 3, 4, 5 });
                // Five bytes cannot be a valid encrypted file; any exception type counts as a
                // pass.
                Assert.ThrowsAny<Exception>(() => Crytography.AES256DecryptFile(Path.Combine(scratch, "cut.zip"), Path.Combine(scratch, "plain.zip")));

                var collector = new getLogs();
                var events = new List<string>();
                collector.EventStatusChanged += (s, e) => events.Add(e.PropertyName);
                string outdir = collector.createDirectory("MODEL_SN_2026-12-13-11-00-00");
                File.WriteAllText(Path.Combine(outdir, "SystemLog.lgd"), "Model : MODEL");
                // A folder where the encrypted archive goes keeps it from being written.
                Directory.CreateDirectory(Path.Combine(scratch, "[AES]MODEL_SN_2026-12-13-11-00-00.zip"));

                // No completion event arrives on failure, so the test waits for the thread to end
                // with Join instead of waiting on an event.
                var copy = new Thread(collector.copyThread);
                copy.Start(outdir);
                Assert.True(copy.Join(30000));

                Assert.Equal(new[] { "LOG_COPY_COMPLETE", "SEND_FAIL" }, events.ToArray());
            }
            finally
            {
                Environment.CurrentDirectory = oldCwd;
                Directory.Delete(scratch, true);
            }
        }
    }
}
