/*
 * Runs scheduled and on-demand backups around an abstract MakeBackup. Start raises
 * BackupSystemStarted and launches a background thread that checks statusModel.NextBackupAt about
 * once a second and calls RunBackupSync when it has passed, until Stop signals it. RunBackupSync,
 * serialized by backupLocker, creates the destination, prunes the oldest files while the backup
 * directory exceeds a third of its drive, runs MakeBackup, measures the growth, moves the schedule
 * forward and raises the result events. On failure it raises ErrorOccured with a translated
 * message and reschedules a retry one minute later. SetSettingsModel and SetStatusModel must be
 * called before Start or any backup method, because the models are dereferenced without null
 * checks.
 */
using System;
using System.Threading;
using Utils;
using System.IO;
using System.Threading.Tasks;
using Container.SettingsControl;
using Container.StatusControl;

namespace Container
{
    /// <summary>
    /// Subclasses supply MakeBackup and GetOldestBackupFile. GetOldestBackupFile must return null
    /// or empty once nothing is left to delete, which is what ends the pruning loop.
    /// </summary>
    public abstract class BackupControllerBase
    {
        public BackupControllerBase(BackupExceptionDetector customExceptionDetector)
        {
            // The translator built from the detector is used only in RunBackupSync's catch block,
            // to turn exceptions into friendly messages.
            backupExceptionTranslator = new BackupExceptionTranslator(customExceptionDetector);
        }

        public abstract void MakeBackup();
        public abstract string GetOldestBackupFile();

        #region Events
        /// <summary>
        /// All of these are raised synchronously on whichever thread runs RunBackupSync: the
        /// polling thread, a thread-pool thread from RunBackupAsync, or a direct caller. Handlers
        /// must cope with that.
        /// </summary>
        internal event EventHandler BackupSystemStarted;
        internal event EventHandler BackupStarted;
        internal event EventHandler<BackupCompletedSuccessfullyEventArgs> BackupCompletedSuccessfully;
        internal event EventHandler<ErrorEventArgs2> ErrorOccured;
        #endregion

        #region Implementation

        /// <summary>
        /// Both models stay null until their setters run.
        /// </summary>
        protected SettingsModel settingsModel = null;
        protected StatusModel statusModel = null;

        public void SetSettingsModel(SettingsModel model)
        {
            this.settingsModel = model;
        }

        public void SetStatusModel(StatusModel model)
        {
            this.statusModel = model;
        }

        #region Common for newThread

        /// <summary>
        /// Retry delay after a failed backup. NextBackupAt becomes now plus this span, so the
        /// polling loop tries again about a minute later.
        /// </summary>
        TimeSpan errorAttemptTimeSpan = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Null until Start runs, so Stop skips the join when Start was never called.
        /// </summary>
        Thread executionThread = null;

        /// <summary>
        /// Define when the tread have to be stopped
        /// </summary>
        AutoResetEvent stopThreadEvent = new AutoResetEvent(false);

        BackupExceptionTranslator backupExceptionTranslator = null;

        /// <summary>
        /// Serializes RunBackupSync, so a manual run and a scheduled run never overlap. A second
        /// caller blocks until the first backup finishes and then runs its own.
        /// </summary>
        object backupLocker = new object();

        public void Start()
        {
            Logger.Trace("BackupController.Start begin");

            // Raised on the caller's thread before the polling loop starts on executionThread, a
            // background thread that Stop ends.
            RaiseEvent(BackupSystemStarted);

            // Marked as a background thread so it does not keep the process alive on exit.
            executionThread = new Thread(ProcessData) { IsBackground = true };
            executionThread.Start();

            Logger.Trace("BackupController.Start end");
        }

        /// <summary>
        /// Setting the event is only noticed between loop iterations, so Join also waits out any
        /// backup in progress. The reason is then reported through ErrorOccured even if no thread
        /// was ever started.
        /// </summary>
        public void Stop(string reason)
        {
            Logger.Trace("BackupController.Stop begin");

            if(executionThread != null)
            {
                // send a event for the thread to be stopped.
                stopThreadEvent.Set();
                // wait until the thread is finished
                executionThread.Join();
            }

            RaiseError(reason);
            Logger.Trace("BackupController.Stop end");
        }

        private void Prepare()
        {
            Logger.Trace("BackupControllerBase.Prepare: BackupDestinationDirectory: {0}", settingsModel.BackupDestination);
            Logger.Trace("BackupControllerBase.Prepare: BackupPeriod: {0}", settingsModel.BackupPeriod);
            Logger.Trace("BackupControllerBase.Prepare: NextBackupAt: {0}", statusModel.NextBackupAt);
            Logger.Trace("BackupControllerBase.Prepare: LastBackupAt: {0}", statusModel.LastBackupAt);
        }

        /// <summary>
        /// Returns -1 when the destination does not exist. Integer division truncates, so 5,500,000
        /// bytes gives 5.
        /// </summary>
        public int GetTotalBackupDirectorySizeMbs()
        {
            int totalBackupDirSizeMbs = -1;

            if (Directory.Exists(settingsModel.BackupDestination))
            {
                long totalBytes = SizeUtils.GetDirectorySize(settingsModel.BackupDestination);
                totalBackupDirSizeMbs = (int)(totalBytes / 1048576);  // 1024 * 1024 = 1048576
            }

            return totalBackupDirSizeMbs;
        }

        /// <summary>
        /// Run backup without waiting for the backup interval to be expired.
        /// </summary>
        public async Task RunBackupAsync()
        {
            await Task.Run(() =>
            {
                RunBackupSync();
            });
        }

        /// <summary>
        /// Run backup without waiting for the backup interval to be expired.
        /// </summary>
        public void RunBackupSync()
        {
            lock (backupLocker)
            {
                // The schedule is based on the start time, so its length does not shift the next
                // run. A backup starting at 10:00 with a one-hour period that takes ten minutes is
                // next due at 11:00, not 11:10.
                DateTime timestamp = DateTime.Now;
                // Initial value only. It is overwritten at the schedule step on success, or in the
                // catch block on failure.
                DateTime nextBackupAt = DefaultDateTime.Value;

                try
                {
                    Logger.Trace("BackupControllerBase.RunBackupSync backing up begin");

                    RaiseEvent(BackupStarted);

                    nextBackupAt = timestamp + settingsModel.BackupPeriod;

                    if (!Directory.Exists(settingsModel.BackupDestination))
                    {
                        Logger.Trace("BackupControllerBase.RunBackupSync: creating BackupLocation");
                        Directory.CreateDirectory(settingsModel.BackupDestination);
                    }

                    // Pruning happens before the size is measured, so deleted files do not reduce
                    // the byte count reported for this run.
                    DeleteOldestBackupIfNecessary();

                    long totalBytesBeforeBackup = SizeUtils.GetDirectorySize(settingsModel.BackupDestination);
                    DateTime startBackupTime = DateTime.Now;

                    Logger.Trace("BackupControllerBase.RunBackupSync: totalBytesBeforeBackup: {0} ({1})", totalBytesBeforeBackup, SizeUtils.SizeSuffix(totalBytesBeforeBackup));

                    MakeBackup();

                    long totalBytesAfterBackup = SizeUtils.GetDirectorySize(settingsModel.BackupDestination);
                    long bytesBackedOnTheLastRun = totalBytesAfterBackup - totalBytesBeforeBackup;

                    Logger.Trace("BackupControllerBase.RunBackupSync: totalBytesAfterBackup: {0} ({1}); bytesBackedOnTheLastRun: {2} ({3})",
                        totalBytesAfterBackup, SizeUtils.SizeSuffix(totalBytesAfterBackup),
                        bytesBackedOnTheLastRun, SizeUtils.SizeSuffix(bytesBackedOnTheLastRun));

                    Logger.Trace("BackupControllerBase.RunBackupSync: execution time: " + (DateTime.Now - startBackupTime).ToString("hh\\:mm\\:ss"));

                    // LastBackupAt and the regular schedule change only on success. A failure
                    // leaves LastBackupAt untouched.
                    statusModel.LastBackupAt = timestamp;

                    SetNextBackupAt(nextBackupAt);

                    BackupCompletedSuccessfullyEventArgs args = new BackupCompletedSuccessfullyEventArgs(bytesBackedOnTheLastRun);

                    RaiseBackupCompletedSuccessfullyEvent(BackupCompletedSuccessfully, args);

                    Logger.Trace("BackupControllerBase.RunSingleBackup backup completed successfully");
                }
                catch (Exception ex)
                {
                    try
                    {
                        Logger.Error("BackupControllerBase.RunBackupSync exception: {0}", ex.Message);
                        Logger.Error("BackupControllerBase.RunBackupSync {0}", ex.StackTrace);

                        Logger.Error("BackupControllerBase.RunBackupSync {0}", ex.ToString());


                        string friendlyMessage = string.Empty;

                        // Uses the detector's friendly text when it recognizes the exception, and
                        // the raw exception message otherwise.
                        if (backupExceptionTranslator.TryTranslate(ex, out friendlyMessage))
                        {
                            RaiseError(friendlyMessage);
                        }
                        else
                        {
                            RaiseError(ex.Message);
                        }

                        // Without pushing NextBackupAt forward, it would still be in the past and
                        // the polling loop would retry every second.
                        nextBackupAt = DateTime.Now + errorAttemptTimeSpan;
                        SetNextBackupAt(nextBackupAt);
                    }
                    catch (Exception e2)
                    {
                        Logger.Error("BackupControllerBase.RunBackupSync exception in catch: {0}", e2.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// Checks first and waits afterwards, so an already-due backup runs as soon as the thread
        /// starts. The strict comparison means a backup runs only once NextBackupAt has passed.
        /// WaitOne returning true means Stop was called, and false means one second elapsed.
        /// </summary>
        private void ProcessData()
        {
            Logger.Trace("BackupControllerBase.ProcessData thread begin");

            while (true)
            {
                if (statusModel.NextBackupAt < DateTime.Now)
                {
                    RunBackupSync();
                }

                if (stopThreadEvent.WaitOne(1000))
                {
                    break;
                }
            }

            Logger.Trace("BackupControllerBase.ProcessData thread end");
        }

        /// <summary>
        /// NextBackupAt is written only here, for both the regular schedule and the error retry.
        /// </summary>
        private void SetNextBackupAt(DateTime timestamp)
        {
            statusModel.NextBackupAt = timestamp;

            Logger.Trace("BackupControllerBase.SetNextBackupAt set next backup at: {0}", timestamp);
        }
        #endregion

        /// <summary>
        /// Deletes the oldest backup file one at a time, re-measuring after each, while the drive's
        /// total size divided by the directory size is below 3. Example: a 300 GB drive with a 120
        /// GB directory gives 2.5, so a file is deleted. At 100 GB the rate is exactly 3.0 and the
        /// loop stops.
        /// </summary>
        private void DeleteOldestBackupIfNecessary()
        {
            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary begin");

            double rateTreshold = 3.0;  // totalDiskSize/directorySize

            string directory = settingsModel.BackupDestination;
            string driveName = Path.GetPathRoot(directory);

            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary driveName: {0}", driveName);

            long totalDiskSize = SizeUtils.GetTotalDiskSize(driveName);

            // A negative total size skips pruning entirely.
            if (totalDiskSize >= 0)
            {
                Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary totalDiskSize: {0} ({1})", totalDiskSize, SizeUtils.SizeSuffix(totalDiskSize));
                Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary backupDirectory: {0}", directory);


                while (true)
                {
                    long directorySize = SizeUtils.GetDirectorySize(directory);
                    Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary backupDirectory size: {0} ({1})", directorySize, SizeUtils.SizeSuffix(directorySize));

                    // Double division does not throw on an empty directory. 300 GB / 0 gives
                    // +Infinity and 0 / 0 gives NaN, and neither compares below 3, so the loop
                    // stops.
                    double currentRate = (double)totalDiskSize / directorySize;
                    Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary currentRate: {0}", currentRate);

                    if (currentRate < rateTreshold)
                    {
                        Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary removing oldest backup file");

                        string oldestFile = GetOldestBackupFile();
                        if (!string.IsNullOrEmpty(oldestFile))
                        {
                            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary oldest file: {0}", oldestFile);
                            try
                            {
                                // deleting the file..
                                File.Delete(oldestFile);

                                Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary done", oldestFile);
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.Message);
                                Logger.Error(ex.StackTrace);
                                break;
                            }
                        }
                        else
                        {
                            // There is no more backups to be deleted.
                            Logger.Warn("BackupControllerBase.DeleteOldestBackupIfNecessary no oldest file.");
                            break;
                        }
                    }
                    else
                    {
                        // Directory takes less space than the treshold: do nothing
                        break;
                    }
                }
            }

            Logger.Trace("BackupControllerBase.DeleteOldestBackupIfNecessary end");
        }
        #endregion

        #region Raising events
        /// <summary>
        /// The event's delegate value is passed in at call time, so the null check and the
        /// invocation see the same subscriber list.
        /// </summary>
        private void RaiseEvent(EventHandler eventHandler)
        {
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        private void RaiseBackupCompletedSuccessfullyEvent(EventHandler<BackupCompletedSuccessfullyEventArgs> eventHandler, BackupCompletedSuccessfullyEventArgs args)
        {
            if (eventHandler != null)
            {
                eventHandler(this, args);
            }
        }

        /// <summary>
        /// Copying to a local keeps a concurrent unsubscribe between the check and the call from
        /// causing a null invocation. With no subscriber, the message is only logged.
        /// </summary>
        private void RaiseError(string friendlyMessage)
        {
            EventHandler<ErrorEventArgs2> handler = ErrorOccured;

            if(handler != null)
            {
                ErrorEventArgs2 args = new ErrorEventArgs2();
                args.FriendlyMessage = friendlyMessage;
                handler(this, args);
            }
            else
            {
                Logger.Error("BackupControllerBase.RaiseError warning: handler is null.");
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds a single read-only byte count like BackupCompletedSuccessfullyEventArgs, but does not
    /// derive from EventArgs.
    /// </summary>
    class BackupSuccessResult
    {
        public long BackedBytesOnTheLastRun { get; private set; }       

        public BackupSuccessResult(long backedBytesOnTheLastRun)
        {
            this.BackedBytesOnTheLastRun = backedBytesOnTheLastRun;
        }
    }

    /// <summary>
    /// The friendly message becomes the exception's Message.
    /// </summary>
    public class BackupErrorException : Exception
    {
        public BackupErrorException(string friendlyMessage) : base(friendlyMessage)
        {
        }
    }
}
