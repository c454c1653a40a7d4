/*
 * Wraps a DisplayConstraintState that limits when a display rule may apply; DataPoint lets a rule
 * with the Running bit apply only while its pump's engine reports non-zero speed. Instances
 * compare by state alone, convert implicitly to and from the enum, and write State as an XML
 * attribute.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Xml.Serialization;
using Norvator.Common.UI.Controls;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    public class DisplayConstraint : IEquatable<DisplayConstraint>
    {
        /// <summary>
        /// Shared instances with a settable State; DisplayRule starts each rule with Default, so
        /// changing State on it would change every rule that still holds it.
        /// </summary>
        public static DisplayConstraint Default { get; private set; } = new DisplayConstraint(DisplayConstraintState.Default);
        public static DisplayConstraint Running { get; private set; } = new DisplayConstraint(DisplayConstraintState.Running);

        private DisplayConstraintState _state = DisplayConstraintState.Default;
        [XmlAttribute]
        public DisplayConstraintState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public DisplayConstraint()
        {
        }

        public DisplayConstraint(DisplayConstraint constraint)
        {
            State = constraint.State;
        }

        public DisplayConstraint(DisplayConstraintState state)
        {
            State = state;
        }

        public override string ToString()
        {
            return State.GetDescription();
        }

        #region enum conversions

        /// <summary>
        /// Enables implicit casts to <see cref="DisplayConstraintState"/> enum values.
        /// </summary>
        public static implicit operator DisplayConstraintState(DisplayConstraint instance)
        {
            // Reads the field directly, so the instance must not be null.
            return instance._state;
        }

        /// <summary>
        /// Enables implicit casts from <see cref="DisplayConstraintState"/> enum values.
        /// </summary>
        public static implicit operator DisplayConstraint(DisplayConstraintState @enum)
        {
            // Builds a new object on each conversion; because equality is by state, the result
            // still equals the shared instance with that state, though it is a different
            // reference.
            return new DisplayConstraint(@enum);
        }

        #endregion

        /// <summary>
        /// Two nulls are equal and a null never equals a constraint; otherwise the states are
        /// compared.
        /// </summary>
        public static bool operator ==(DisplayConstraint x, DisplayConstraint y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(DisplayConstraint x, DisplayConstraint y)
        {
            return !Equals(x, y);
        }

        public override bool Equals(object obj)
        {
            return obj is DisplayConstraint && Equals((DisplayConstraint)obj);
        }

        bool IEquatable<DisplayConstraint>.Equals(DisplayConstraint other)
        {
            return Equals(other);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool Equals(DisplayConstraint other)
        {
            return _state == other._state;
        }

        /// <summary>
        /// Hashes only the state, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return State.GetHashCode();
        }
    }
}
