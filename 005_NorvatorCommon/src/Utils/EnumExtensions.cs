using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Norvator.Common.Data;
using Norvator.Common.UI.Controls;

namespace Norvator.Common.Utils
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Falls back to the member name when there is no Description attribute.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            // Single throws when the value matches no public field, as with an undefined or
            // combined value. It also throws when more than one field matches, as when two members
            // share a value.
            var attribute = value.GetType().GetFields(BindingFlags.Static | BindingFlags.Public)
                .Single(x => x.GetValue(null).Equals(value)) // Find the field with an enumerated value attached to it
                .GetCustomAttribute(typeof(DescriptionAttribute)) as DescriptionAttribute; // Look for a Description attribute that may exist on the enum, returning an attribute instance or Null

            return attribute?.Description ?? value.ToString(); // If the enum value has a description and the attribute exists, return it, if not, just return the normal ToString() version
        }

        /// <summary>
        /// True when the member carries HideFromUserAttribute. Throws like GetDescription for
        /// undefined or shared values.
        /// </summary>
        public static bool IsHiddenFromUser(this Enum value)
        {
            return value.GetType().GetFields(BindingFlags.Static | BindingFlags.Public)
                .Single(x => x.GetValue(null).Equals(value)) // Find the field with an enumerated value attached to it
                .GetCustomAttribute(typeof(HideFromUserAttribute)) != null;
        }

        public static bool IsSkipSummary(this Enum value)
        {
            return value.GetType().GetFields(BindingFlags.Static | BindingFlags.Public)
                .Single(x => x.GetValue(null).Equals(value)) // Find the field with an enumerated value attached to it
                .GetCustomAttribute(typeof(SkipSummaryAttribute)) != null;
        }

        /// <summary>
        /// Returns an empty list, never null, when the member has no tips.
        /// </summary>
        public static List<string> GetTips(this Enum value)
        {
            List<string> result = new List<string>();

            // One enumertaion field can have any number of troubleshooting tip attributes
            var attributes = value.GetType().GetFields(BindingFlags.Static | BindingFlags.Public)
                .Single(x => x.GetValue(null).Equals(value)) // Find the field with an enumerated value attached to it
                .GetCustomAttributes(typeof(TroubleshootingAttribute));

            foreach (var attribute in attributes)
            {
                // Look for troubleshooting tip attributes
                if (attribute is TroubleshootingAttribute tip)
                {
                    result.Add(tip.Text);
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other lookups, failures here are swallowed and give null. A member without
        /// DataTypeAttribute also gives null.
        /// </summary>
        public static Type GetDataType(this DataTypes value)
        {
            try
            {
                return (typeof(DataTypes).GetFields(BindingFlags.Static | BindingFlags.Public)
                    .Single(x => x.GetValue(null).Equals(value)) // Find the field with an enumerated value attached to it
                    .GetCustomAttribute(typeof(DataTypeAttribute)) as DataTypeAttribute)?.Type; // Look for a DataType attribute that may exist on the enum, returning an attribute instance or Null
            }
            catch
            {
                // No-op
            }

            return null;
        }

        /// <summary>
        /// Gives DataTypes.None when there is no ExtrapolateAttribute. Lookup failures still throw.
        /// </summary>
        public static DataTypes GetExtrapolationSource(this Enum value)
        {
            // Looking for an ExtrapolateAttribute
            return (value.GetType().GetFields(BindingFlags.Static | BindingFlags.Public)
                .Single(x => x.GetValue(null).Equals(value)) // Find the field with an enumerated value attached to it
                .GetCustomAttribute(typeof(ExtrapolateAttribute)) as ExtrapolateAttribute)?.Rate ?? DataTypes.None;
        }
    }
}
