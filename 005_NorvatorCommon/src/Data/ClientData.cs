using System;
using System.Collections.Generic;
using System.Reflection;

namespace Norvator.Common.Data
{
    /// <summary>
    /// The tablet's own values, as sent to pumps in its dynamic data slots. Each value remembers
    /// whether it changed since it was last sent.
    /// </summary>
    public class ClientData
    {
        /// <summary>
        /// One stored value. Dirty is set by a change and cleared by whoever sends the value.
        /// </summary>
        public class ClientDataItem
        {
            private object value;

            public bool Dirty { get; set; }

            /// <summary>
            /// Null means there is no value to send.
            /// </summary>
            public object Get()
            {
                return this.value;
            }

            internal void Put(object value)
            {
                this.value = value;
                this.Dirty = true;
            }
        }

        /// <summary>
        /// Values are set from event handlers and read by the send loop, so every access locks.
        /// </summary>
        private readonly Dictionary<DataTypes, ClientDataItem> items = new Dictionary<DataTypes, ClientDataItem>();

        /// <summary>
        /// Stores the value and marks it dirty when it differs from the stored one. For a type with
        /// a ChangeThreshold, a numeric change smaller than the threshold is ignored and the old
        /// value kept, so slow drift is sent once it adds up to the threshold.
        /// </summary>
        public void Set(DataTypes type, object value)
        {
            lock (this.items)
            {
                ClientDataItem item;
                if (!this.items.TryGetValue(type, out item))
                {
                    item = new ClientDataItem();
                    this.items.Add(type, item);
                    item.Put(value);
                    return;
                }

                if (IsChange(type, item.Get(), value))
                {
                    item.Put(value);
                }
            }
        }

        public bool IsDirty(DataTypes type)
        {
            lock (this.items)
            {
                ClientDataItem item;
                return this.items.TryGetValue(type, out item) && item.Dirty;
            }
        }

        public bool TryGet(DataTypes type, out ClientDataItem item)
        {
            lock (this.items)
            {
                return this.items.TryGetValue(type, out item);
            }
        }

        private static bool IsChange(DataTypes type, object previous, object value)
        {
            if (Equals(previous, value)) return false;
            if (previous == null || value == null) return true;

            var attribute = typeof(DataTypes).GetField(type.ToString())?.GetCustomAttribute<ChangeThresholdAttribute>();
            if (attribute == null || attribute.Threshold <= 0) return true;

            return Math.Abs(Convert.ToDouble(value) - Convert.ToDouble(previous)) >= attribute.Threshold;
        }
    }
}
