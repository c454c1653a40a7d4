/*
 * Holds a display condition as a state plus a colour, with shared instances for the standard
 * states. Conditions compare by value, so two objects with equal state and colour are equal.
 * DataPoint therefore treats a freshly built copy of its current condition as no change and keeps
 * Silenced. ToString gives the state's description.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Xml.Serialization;
using Norvator.Common.UI.Controls;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    public class DisplayCondition : IColor, IEquatable<DisplayCondition>
    {
        /// <summary>
        /// These instances are shared and State and Color have public setters, so changing one
        /// changes it for every holder; DisplayRule starts each rule with Default.
        /// </summary>
        public static DisplayCondition Default { get; private set; } = new DisplayCondition(DisplayConditionState.Default, Color.Transparent);
        public static DisplayCondition WithinRange { get; private set; } = new DisplayCondition(DisplayConditionState.WithinRange, Color.FromArgb(0x36, 0xFF, 0xFF));
        public static DisplayCondition Warning { get; private set; } = new DisplayCondition(DisplayConditionState.Warning, Color.FromArgb(255, 204, 0));
        /// <summary>
        /// AudibleWarning has the same colour as Warning, so the two differ, and compare unequal,
        /// only by state.
        /// </summary>
        public static DisplayCondition AudibleWarning { get; private set; } = new DisplayCondition(DisplayConditionState.AudibleWarning, Color.FromArgb(255, 204, 0));
        public static DisplayCondition Danger { get; private set; } = new DisplayCondition(DisplayConditionState.Danger, Color.FromArgb(0xE7, 0x00, 0x00));

        private DisplayConditionState _state = DisplayConditionState.Default;
        public DisplayConditionState State
        {
            get { return _state; }
            set { _state = value; }
        }


        private Color _color;
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public DisplayCondition()
        {
        }

        public DisplayCondition(DisplayConditionState state, Color color)
        {
            State = state;
            Color = color;
        }

        /// <summary>
        /// Copies state and colour into a new object; DisplayRule's copy constructor uses it so
        /// that a copied rule shares no condition.
        /// </summary>
        public DisplayCondition(DisplayCondition condition)
        {
            State = condition.State;
            Color = condition.Color;
        }

        public override string ToString()
        {
            return State.GetDescription();
        }

        /// <summary>
        /// Two nulls are equal and a null never equals a condition; otherwise state and colour are
        /// compared.
        /// </summary>
        public static bool operator ==(DisplayCondition x, DisplayCondition y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(DisplayCondition x, DisplayCondition y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// The type test turns away null and other types, so the private overload always gets an
        /// object whose fields it can read.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DisplayCondition && Equals((DisplayCondition)obj);
        }

        bool IEquatable<DisplayCondition>.Equals(DisplayCondition other)
        {
            return Equals(other);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool Equals(DisplayCondition other)
        {
            return _state == other._state
                && _color == other._color;
        }

        /// <summary>
        /// Mixes state and ARGB colour, the same two fields Equals compares, so equal conditions
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return (((17 * 23) + State.GetHashCode()) * 23) + Color.ToArgb();
        }
    }
}
