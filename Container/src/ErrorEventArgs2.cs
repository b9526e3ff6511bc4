using System;

namespace Container
{
    /// <summary>
    /// Carries the text of a failed backup or of a stop reason.
    /// </summary>
    public class ErrorEventArgs2 : EventArgs
    {
        public string FriendlyMessage { get; set; }
    }
}
