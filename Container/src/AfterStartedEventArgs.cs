/*
 * Event argument type that adds no data of its own to EventArgs.
 */
using System;

namespace Container
{
    public class AfterStartedEventArgs : EventArgs
    {
        public AfterStartedEventArgs()
        {

        }
    }
}
