/*
 * Attaches one troubleshooting tip to an enum member. Repeated uses on the same member build up a
 * list of tips.
 */
using System;

namespace Norvator.Common.UI.Controls
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class TroubleshootingAttribute : Attribute
    {
        public string Text { get; set; }

        public TroubleshootingAttribute(string text)
        {
            Text = text;
        }
    }
}
