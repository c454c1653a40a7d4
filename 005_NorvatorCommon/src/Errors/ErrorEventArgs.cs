using System;

namespace Norvator.Common.Errors
{
    /// <summary>
    /// Carries the error whose Active flag has just changed.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(Error error)
        {
            ErrorState = error;
        }

        public Error ErrorState { get; private set; }
    }
}
