using System;
using System.IO;
using System.Linq;
using Container;
using Settings;

namespace Example
{
    /// <summary>
    /// Copies the files of one folder into a new folder below the destination, named by the time.
    /// </summary>
    class FolderCopyBackupController : BackupControllerBase
    {
        string sourceDirectory;

        public FolderCopyBackupController(string sourceDirectory) : base(null)
        {
            this.sourceDirectory = sourceDirectory;
        }

        public override void MakeBackup()
        {
            string[] files = Directory.GetFiles(sourceDirectory);
            string target = Path.Combine(settingsModel.BackupDestination, DateTime.Now.ToString(CommonSettings.GrabbedFileNameFormat));

            Directory.CreateDirectory(target);
            foreach (string file in files)
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// The folder names sort by time as plain strings, so the first path is the oldest file.
        /// </summary>
        public override string GetOldestBackupFile()
        {
            return Directory.GetFiles(settingsModel.BackupDestination, "*", SearchOption.AllDirectories)
                .OrderBy(file => file, StringComparer.Ordinal)
                .FirstOrDefault();
        }
    }
}
