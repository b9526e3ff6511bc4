using System;
using System.Collections.Generic;
using System.IO;
using Container;

namespace Tests
{
    /// <summary>
    /// A caller's controller: each backup writes two files, and the files to prune are named in
    /// advance. Failure, when set, is thrown instead of writing.
    /// </summary>
    class FileWritingController : BackupControllerBase
    {
        public Exception Failure;
        public int Backups;
        public int OldestFileCalls;
        public Queue<string> OldestFiles = new Queue<string>();

        public FileWritingController(BackupExceptionDetector detector) : base(detector)
        {
        }

        public override void MakeBackup()
        {
            Backups++;
            if (Failure != null)
            {
                throw Failure;
            }
            File.WriteAllBytes(Path.Combine(settingsModel.BackupDestination, Backups + "-a.bak"), new byte[100]);
            File.WriteAllBytes(Path.Combine(settingsModel.BackupDestination, Backups + "-b.bak"), new byte[200]);
        }

        public override string GetOldestBackupFile()
        {
            OldestFileCalls++;
            return OldestFiles.Count > 0 ? OldestFiles.Dequeue() : null;
        }
    }
}
