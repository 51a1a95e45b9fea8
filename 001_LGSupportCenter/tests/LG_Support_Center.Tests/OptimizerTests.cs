/*
 * Tests pcOptimizeFunc by pointing SystemDrive, LOCALAPPDATA, TEMP and SystemRoot at a scratch
 * tree, so that size queries and deletions touch only seeded files. The first test writes files of
 * known size and checks each Get*Size result in whole MB. It then runs RunCleanup and checks the
 * event order, what remains and that every size drops to zero. The second test checks each OK/NG
 * predicate exactly at its limit and one step past it. Each variable's old value, null included,
 * is saved first and written back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELSALIO.Utility;
using Xunit;

namespace LG_Support_Center.Tests
{
    public class OptimizerTests
    {
        /// <summary>
        /// The same list drives both the save and the restore, so any variable added here is also
        /// put back.
        /// </summary>
        static readonly string[] Variables = { "SystemDrive", "LOCALAPPDATA", "TEMP", "SystemRoot" };

        /// <summary>
        /// Writes a zero-filled file of megabytes × 1,048,576 bytes, for example 2 → 2,097,152
        /// bytes, and first creates any missing parent folders.
        /// </summary>
        static void WriteMB(string path, int megabytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, new byte[megabytes * 1024 * 1024]);
        }

        [Fact]
        public void SizesAreInMBAndCleanupEmptiesEachFolderInOrder()
        {
            string scratch = Path.Combine(Path.GetTempPath(), "lgsc-optimize-" + Guid.NewGuid().ToString("N"));
            var saved = new Dictionary<string, string>();
            foreach (string name in Variables) saved[name] = Environment.GetEnvironmentVariable(name);
            try
            {
                string drive = Path.Combine(scratch, "drive"), local = Path.Combine(scratch, "local");
                string temp = Path.Combine(scratch, "temp"), windows = Path.Combine(scratch, "windows");
                string userBin = Path.Combine(drive, "$Recycle.Bin", "S-1-5-21-1");
                WriteMB(Path.Combine(userBin, "$R1.doc"), 2);
                // This small marker file is expected to survive cleanup, so the recycle bin
                // emptying keeps it.
                File.WriteAllText(Path.Combine(userBin, "desktop.ini"), "[.ShellClassInfo]");
                WriteMB(Path.Combine(local, "Microsoft", "Windows", "INetCache", "IE", "page.htm"), 3);
                WriteMB(Path.Combine(temp, "setup", "old.tmp"), 4);
                // MEMORY.DMP and the Minidump file are 1 MB each, which is why GetMemDumpSize must
                // report 2.
                WriteMB(Path.Combine(windows, "MEMORY.DMP"), 1);
                WriteMB(Path.Combine(windows, "Minidump", "0101.dmp"), 1);
                Environment.SetEnvironmentVariable("SystemDrive", drive);
                Environment.SetEnvironmentVariable("LOCALAPPDATA", local);
                Environment.SetEnvironmentVariable("TEMP", temp);
                Environment.SetEnvironmentVariable("SystemRoot", windows);

                var optimizer = new pcOptimizeFunc();
                var events = new List<string>();
                optimizer.EventStatusChanged += (s, e) => events.Add(e.PropertyName);

                // The expected sizes follow the seeds: bin 2, INetCache 3, TEMP 4 (the nested
                // setup file counts), and dumps 1 + 1.
                Assert.Equal(2, optimizer.GetTrashSize());
                Assert.Equal(3, optimizer.GetIETempSize());
                Assert.Equal(4, optimizer.GetWinTempSize());
                Assert.Equal(2, optimizer.GetMemDumpSize());

                optimizer.RunCleanup();

                // Cleanup runs trash, IE cache, memory dumps and then Windows temp, which is not
                // the order of the size getters, and OPTIMIZE_COMPLETE comes last.
                Assert.Equal(new[] { "DEL_TRASHBIN_COMPLETE", "DEL_IE_TEMP_COMPLETE", "DEL_MEMORY_COMPLETE", "DEL_WIN_TEMP_COMPLETE", "OPTIMIZE_COMPLETE" }, events.ToArray());
                Assert.Equal(new[] { Path.Combine(userBin, "desktop.ini") }, Directory.GetFiles(userBin));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(local, "Microsoft", "Windows", "INetCache")));
                // TEMP is emptied, including its setup subfolder, but the TEMP folder itself is
                // kept.
                Assert.Empty(Directory.GetFileSystemEntries(temp));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(windows, "Minidump")));
                Assert.False(File.Exists(Path.Combine(windows, "MEMORY.DMP")));
                Assert.Equal(0, optimizer.GetTrashSize() + optimizer.GetIETempSize() + optimizer.GetWinTempSize() + optimizer.GetMemDumpSize());
            }
            finally
            {
                // Setting a variable to null removes it, so a variable that was unset before the
                // test is unset again.
                foreach (string name in Variables) Environment.SetEnvironmentVariable(name, saved[name]);
                if (Directory.Exists(scratch)) Directory.Delete(scratch, true);
            }
        }

        [Fact]
        public void DiagnosisThresholdsDecideOKAgainstNG()
        {
            // Each limit is inclusive: a count equal to the maximum is OK, and one more is NG.
            Assert.True(pcOptimizeFunc.IsServiceCountOK(pcOptimizeFunc.MAX_RUNNING_SERVICES));
            Assert.False(pcOptimizeFunc.IsServiceCountOK(pcOptimizeFunc.MAX_RUNNING_SERVICES + 1));

            Assert.True(pcOptimizeFunc.IsStartupCountOK(pcOptimizeFunc.MAX_STARTUP_PROGRAMS));
            Assert.False(pcOptimizeFunc.IsStartupCountOK(pcOptimizeFunc.MAX_STARTUP_PROGRAMS + 1));

            // 125,000 bytes in one second is exactly 1000 kbps.
            Assert.True(pcOptimizeFunc.IsDownloadSpeedOK(125000, 1.0));
            // 124,999 bytes × 8 / 1000 = 999.992 kbps, just under the limit.
            Assert.False(pcOptimizeFunc.IsDownloadSpeedOK(124999, 1.0));
            // Zero bytes over zero seconds is NG instead of a division by zero.
            Assert.False(pcOptimizeFunc.IsDownloadSpeedOK(0, 0));

            Assert.True(pcOptimizeFunc.IsNetworkStable(pcOptimizeFunc.MAX_LOST_PINGS));
            Assert.False(pcOptimizeFunc.IsNetworkStable(pcOptimizeFunc.MAX_LOST_PINGS + 1));

            // 30,000 of 50,000 is 60% and passes, while 29,999 just fails, so the cutoff is 60% of
            // the design capacity.
            Assert.True(pcOptimizeFunc.IsBatteryCapacityOK(30000, 50000));
            Assert.False(pcOptimizeFunc.IsBatteryCapacityOK(29999, 50000));
            // 4,000,000,000 is beyond int range, so the capacities take a wider type and a full
            // battery at that size still passes.
            Assert.True(pcOptimizeFunc.IsBatteryCapacityOK(4000000000, 4000000000));
        }
    }
}
