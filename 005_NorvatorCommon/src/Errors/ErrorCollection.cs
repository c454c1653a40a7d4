using System;
using System.Collections;
using System.Collections.Generic;

namespace Norvator.Common.Errors
{
    /// <summary>
    /// Holds one Error for every ErrorCondition, all inactive at first, so the indexer never
    /// misses. OnErrorChanged is raised with the collection as sender, on the thread that changed
    /// the error.
    /// </summary>
    public class ErrorCollection : IEnumerable<Error>
    {
        private readonly Dictionary<ErrorCondition, Error> errors = new Dictionary<ErrorCondition, Error>();

        public event ErrorChanged OnErrorChanged;

        public ErrorCollection()
        {
            foreach (ErrorCondition condition in Enum.GetValues(typeof(ErrorCondition)))
            {
                errors[condition] = new Error(this, condition);
            }
        }

        public Error this[ErrorCondition condition]
        {
            get { return errors[condition]; }
        }

        internal void RaiseErrorChanged(Error error)
        {
            OnErrorChanged?.Invoke(this, new ErrorEventArgs(error));
        }

        public IEnumerator<Error> GetEnumerator()
        {
            return errors.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
