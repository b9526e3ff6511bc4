using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Container;
using Container.SettingsControl;
using Container.StatusControl;
using Xunit;

namespace Tests
{
    public class BackupControllerTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, so tests never see each
        /// other's files, and Dispose removes it.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "backup-tests-" + Guid.NewGuid().ToString("N"));
        readonly string destination;
        readonly StatusModel status = new StatusModel();
        readonly FileWritingController controller = new FileWritingController(new InvalidDataDetector());
        readonly List<string> errors = new List<string>();

        public BackupControllerTests()
        {
            // The destination is not created here. The first backup has to create it, and the size
            // test relies on it being missing.
            destination = Path.Combine(root, "dest");
            controller.SetSettingsModel(new SettingsModel { BackupDestination = destination, BackupPeriod = TimeSpan.FromHours(1) });
            controller.SetStatusModel(status);
            controller.ErrorOccured += (sender, e) => errors.Add(e.FriendlyMessage);
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// A sparse file as large as the disk of the folder: the folder then takes more than a third
        /// of its disk, with no space used.
        /// </summary>
        static string WriteSparseFile(string directory)
        {
            Directory.CreateDirectory(directory);
            string path = Path.Combine(directory, "huge.bak");
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                // GetFullPath lets a relative folder be resolved to its drive here, even though
                // the controller is given the relative path.
                stream.SetLength(new DriveInfo(Path.GetPathRoot(Path.GetFullPath(directory))).TotalSize);
            }
            return path;
        }

        [Fact]
        public async Task OnDemandBackupCreatesTheFolderAndRecordsTheRun()
        {
            bool started = false;
            long backedBytes = -1;
            controller.BackupStarted += (sender, e) => started = true;
            controller.BackupCompletedSuccessfully += (sender, e) => backedBytes = e.BackedBytesOnTheLastRun;

            DateTime before = DateTime.Now;
            await controller.RunBackupAsync();

            Assert.True(started);
            // 300 is the 100 and 200 bytes of the two files each MakeBackup writes.
            Assert.Equal(300, backedBytes);
            Assert.Equal(2, Directory.GetFiles(destination).Length);
            Assert.InRange(status.LastBackupAt, before, DateTime.Now);
            // The next run is one BackupPeriod after the last one, which the constructor sets to
            // one hour.
            Assert.Equal(status.LastBackupAt + TimeSpan.FromHours(1), status.NextBackupAt);
            Assert.Empty(errors);
        }

        [Fact]
        public void FailedBackupReportsTheFriendlyOrOwnMessageAndRetriesInOneMinute()
        {
            controller.Failure = new InvalidDataException("bad data");
            controller.RunBackupSync();
            controller.Failure = new IOException("disk {full}");
            DateTime before = DateTime.Now;
            controller.RunBackupSync();

            // The InvalidDataException is claimed by the detector and shows its friendly text. The
            // IOException keeps its own message, braces included, so it is never used as a format
            // string.
            Assert.Equal(new[] { "The backup data is damaged.", "disk {full}" }, errors);
            Assert.InRange(status.NextBackupAt, before.AddMinutes(1), DateTime.Now.AddMinutes(1));
            // With no successful run, LastBackupAt stays at its default.
            Assert.Equal(default(DateTime), status.LastBackupAt);
        }

        [Fact]
        public void PruningDeletesTheOldestFileUntilNoneIsNamed()
        {
            string huge = WriteSparseFile(destination);
            controller.OldestFiles.Enqueue(huge);
            controller.RunBackupSync();

            Assert.False(File.Exists(huge));
            // After the delete the folder is small again, so no second file is asked for.
            Assert.Equal(1, controller.OldestFileCalls);

            // The folder is large again and no file is named: pruning ends, the backup still runs.
            WriteSparseFile(destination);
            controller.RunBackupSync();

            // The queue is empty, so null comes back, nothing is deleted and pruning ends.
            Assert.True(File.Exists(huge));
            Assert.Equal(2, controller.OldestFileCalls);
            Assert.Equal(2, controller.Backups);
            Assert.Empty(errors);
        }

        [Fact]
        public void PruningStopsOnAFailedDeleteAndSkipsAnUnreadableDisk()
        {
            // File.Delete throws for a folder; its path, in the logged message, holds braces.
            WriteSparseFile(destination);
            controller.OldestFiles.Enqueue(Directory.CreateDirectory(Path.Combine(destination, "{folder}")).FullName);
            controller.OldestFiles.Enqueue(Path.Combine(destination, "huge.bak"));
            controller.RunBackupSync();

            // The failed delete ends pruning, so the second queued path is never asked for. No
            // error is reported and the backup still runs.
            Assert.Equal(1, controller.OldestFileCalls);
            Assert.Equal(1, controller.Backups);
            Assert.Empty(errors);

            // A relative folder has no root, so its disk size can't be read and nothing is pruned.
            string relative = "backup-tests-" + Guid.NewGuid().ToString("N");
            // Dispose only removes root, so the relative folder under the current directory is
            // removed here.
            try
            {
                WriteSparseFile(relative);
                controller.SetSettingsModel(new SettingsModel { BackupDestination = relative, BackupPeriod = TimeSpan.FromHours(1) });
                controller.RunBackupSync();

                Assert.Equal(1, controller.OldestFileCalls);
                Assert.Equal(2, controller.Backups);
                Assert.Empty(errors);
            }
            finally
            {
                Directory.Delete(relative, true);
            }
        }

        [Fact]
        public void FolderSizeIsWholeMegabytesOrMinusOneWhenMissing()
        {
            // A missing folder gives -1, not 0.
            Assert.Equal(-1, controller.GetTotalBackupDirectorySizeMbs());

            Directory.CreateDirectory(destination);
            // 1572864 bytes is 1.5 MB, and the fraction is dropped to give 1.
            File.WriteAllBytes(Path.Combine(destination, "a.bak"), new byte[1572864]);

            Assert.Equal(1, controller.GetTotalBackupDirectorySizeMbs());
        }

        [Fact]
        public void StartPollsForDueBackupsUntilStop()
        {
            bool systemStarted = false;
            ManualResetEventSlim backedUp = new ManualResetEventSlim();
            controller.BackupSystemStarted += (sender, e) => systemStarted = true;
            controller.BackupCompletedSuccessfully += (sender, e) => backedUp.Set();

            controller.Start();

            Assert.True(systemStarted);
            // NextBackupAt starts at its default, long past, so the first poll makes a backup.
            Assert.True(backedUp.Wait(TimeSpan.FromSeconds(10)));

            // The stop reason is reported through ErrorOccured.
            controller.Stop("some reason");
            int backups = controller.Backups;
            // A backup is made overdue. If polling still ran, Backups would rise within the two
            // seconds.
            status.NextBackupAt = DateTime.Now.AddHours(-1);
            Thread.Sleep(2000);

            Assert.Equal(new[] { "some reason" }, errors);
            Assert.Equal(backups, controller.Backups);
        }
    }
}
