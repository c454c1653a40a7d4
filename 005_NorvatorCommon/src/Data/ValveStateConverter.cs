/*
 * Serializer converter that writes a ValveState as a one-entry object holding its enum name.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace Norvator.Common.Data
{
    public class ValveStateConverter : JavaScriptConverter
    {
        public override IEnumerable<Type> SupportedTypes
        {
            // Lists only ValveState, so the serializer uses this converter for that type alone.
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<Type>(new List<Type>(new[] { typeof(ValveState) })); }
        }

        public override IDictionary<string, object> Serialize(object
            obj, JavaScriptSerializer serializer)
        {
            var state = (ValveState)obj;

            // For example, Open is written as {"Value":"Open"}.
            return new Dictionary<string, object>() { { "Value", state.ToString() } };
        }

        public override object Deserialize(IDictionary<string, object> dictionary, Type type, JavaScriptSerializer serializer)
        {
            return null;
        }
    }
}
