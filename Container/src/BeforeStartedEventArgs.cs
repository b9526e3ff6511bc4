/*
 * Event argument whose only data is a settable Exit flag.
 */
using System;

namespace Container
{
    public class BeforeStartedEventArgs : EventArgs
    {
        public bool Exit { get; set; }

        public BeforeStartedEventArgs()
        {
        }
    }
}
