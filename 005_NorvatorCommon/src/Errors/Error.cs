using System.Reflection;
using Norvator.Common.Utils;

namespace Norvator.Common.Errors
{
    /// <summary>
    /// One condition of an ErrorCollection. Setting Active to a new value raises the collection's
    /// OnErrorChanged; setting the value it already has raises nothing.
    /// </summary>
    public class Error
    {
        private readonly ErrorCollection owner;
        private bool active;

        internal Error(ErrorCollection owner, ErrorCondition condition)
        {
            this.owner = owner;
            Condition = condition;
            Severity = typeof(ErrorCondition).GetField(condition.ToString())
                .GetCustomAttribute<ErrorSeverityAttribute>()?.Level ?? ErrorLevel.None;
        }

        public ErrorCondition Condition { get; private set; }

        public ErrorLevel Severity { get; private set; }

        /// <summary>
        /// The message shown to the operator: the Description of the condition.
        /// </summary>
        public string Description
        {
            get { return Condition.GetDescription(); }
        }

        public bool Active
        {
            get { return active; }
            set
            {
                if (active == value)
                {
                    return;
                }
                active = value;
                owner.RaiseErrorChanged(this);
            }
        }
    }
}
