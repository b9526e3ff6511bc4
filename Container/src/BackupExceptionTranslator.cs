using System;

namespace Container
{
    /// <summary>
    /// Turns the exceptions that the caller's detector knows into its readable text.
    /// </summary>
    class BackupExceptionTranslator
    {
        BackupExceptionDetector customExceptionDetector = null;

        public BackupExceptionTranslator(BackupExceptionDetector customExceptionDetector)
        {
            this.customExceptionDetector = customExceptionDetector;
        }

        /// <summary>
        /// False when no detector was given or the detector does not know the exception.
        /// </summary>
        public bool TryTranslate(Exception ex, out string friendlyMessage)
        {
            friendlyMessage = string.Empty;

            if (customExceptionDetector == null || !customExceptionDetector.IsMyException(ex))
            {
                return false;
            }

            friendlyMessage = customExceptionDetector.GetFriendlyMessage(ex);
            return true;
        }
    }
}
