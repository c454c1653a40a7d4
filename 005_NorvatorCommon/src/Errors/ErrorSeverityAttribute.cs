using System;
using Norvator.Common.Utils;

namespace Norvator.Common.Errors
{
    /// <summary>
    /// Severity of an ErrorCondition member; a member without it has ErrorLevel.None.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ErrorSeverityAttribute : Attribute
    {
        public ErrorSeverityAttribute(ErrorLevel level)
        {
            Level = level;
        }

        public ErrorLevel Level { get; private set; }
    }
}
