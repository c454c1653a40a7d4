using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    /// <summary>
    /// A computation over one data type of several pumps: Sum, Average, Max or Min of their values
    /// in the primary unit. Stored as a Computation element of the pump collection; rules refer to
    /// it by UniqueID.
    /// </summary>
    public class CompositeDataPoint
    {
        /// <summary>
        /// Raised with the new result, in the primary unit, whenever a subscribed value changes.
        /// </summary>
        public event DataPointValueWithoutUnitsChanged OnValueWithoutUnitsChanged;

        [XmlAttribute("UniqueID")]
        public string UniqueID { get; set; } = Guid.NewGuid().ToString();

        [XmlAttribute("ID")]
        public DataTypes ID { get; set; }

        /// <summary>
        /// The unit a rule takes when it compares with this computation.
        /// </summary>
        [XmlAttribute("Units")]
        public DataUnits Units { get; set; }

        [XmlAttribute("Type")]
        public CompositeType Type { get; set; }

        [XmlElement("PumpUniqueID")]
        public List<string> PumpUniqueIDs { get; set; } = new List<string>();

        /// <summary>
        /// The resolved pumps; callers add each pump here and then Subscribe to it.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public List<Pump> Pumps { get; set; } = new List<Pump>();

        /// <summary>
        /// The last result in the primary unit; null until a pump has a meaningful value.
        /// </summary>
        [ScriptIgnore, XmlIgnore]
        public float? ValueWithoutUnits { get; private set; }

        [ScriptIgnore, XmlIgnore]
        public string ShortInfo
        {
            get { return string.Format("{0} {1} ({2} pumps)", Type, ID.GetDescription(), PumpUniqueIDs.Count); }
        }

        /// <summary>
        /// Listens to the pump's data point of this ID; a pump without one is ignored.
        /// </summary>
        public void Subscribe(Pump pump)
        {
            DataPoint dp;
            if (pump.Data.TryGetValue(ID, out dp))
            {
                dp.OnDataPointValueChanged += (sender, e) => Recompute();
            }
        }

        private void Recompute()
        {
            List<float> values = new List<float>();
            foreach (Pump pump in Pumps)
            {
                DataPoint dp;
                if (pump.Data.TryGetValue(ID, out dp) && dp.ValueWithoutUnits != null)
                {
                    values.Add(dp.ValueWithoutUnits.Value);
                }
            }

            if (values.Count == 0)
            {
                return;
            }

            float result;
            switch (Type)
            {
                case CompositeType.Sum: result = values.Sum(); break;
                case CompositeType.Average: result = values.Average(); break;
                case CompositeType.Max: result = values.Max(); break;
                case CompositeType.Min: result = values.Min(); break;
                default: return;
            }

            ValueWithoutUnits = result;
            OnValueWithoutUnitsChanged?.Invoke(this, new DataPointValueWithoutUnitsChangedEventArgs(result));
        }
    }
}
