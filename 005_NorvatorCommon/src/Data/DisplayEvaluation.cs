/*
 * Wraps one DisplayEvaluationState value and gives it value equality, so two separate instances
 * holding the same state compare equal and hash alike. The static instances cover every state, and
 * ToString supplies the state's description text for display.
 */
using System;
using System.Runtime.CompilerServices;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    /// <summary>
    /// Wraps a DisplayEvaluationState so it can be compared, copied and offered in a combo box.
    /// The "...To" statics carry the enum's GreaterThanOrEqual and LessThanOrEqual states.
    /// </summary>
    public class DisplayEvaluation : IEquatable<DisplayEvaluation>
    {
        /// <summary>
        /// Each static is one shared instance whose State has a public setter, so a change made
        /// through any reference to it is seen by every other user of that static; the copy
        /// constructor gives an independent instance.
        /// </summary>
        public static DisplayEvaluation Default { get; private set; } = new DisplayEvaluation(DisplayEvaluationState.Default);
        public static DisplayEvaluation GreaterThan { get; private set; } = new DisplayEvaluation(DisplayEvaluationState.GreaterThan);
        public static DisplayEvaluation LessThan { get; private set; } = new DisplayEvaluation(DisplayEvaluationState.LessThan);
        public static DisplayEvaluation GreaterThanOrEqualTo { get; private set; } = new DisplayEvaluation(DisplayEvaluationState.GreaterThanOrEqual);
        public static DisplayEvaluation LessThanOrEqualTo { get; private set; } = new DisplayEvaluation(DisplayEvaluationState.LessThanOrEqual);
        public static DisplayEvaluation Equal { get; private set; } = new DisplayEvaluation(DisplayEvaluationState.Equal);
        public static DisplayEvaluation NotEqual { get; private set; } = new DisplayEvaluation(DisplayEvaluationState.NotEqual);

        /// <summary>
        /// A new instance made with the parameterless constructor holds Default.
        /// </summary>
        private DisplayEvaluationState _state = DisplayEvaluationState.Default;
        public DisplayEvaluationState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public DisplayEvaluation()
        {
        }

        /// <summary>
        /// Reads evaluation.State directly, so passing null throws NullReferenceException.
        /// </summary>
        public DisplayEvaluation(DisplayEvaluation evaluation)
        {
            State = evaluation.State;
        }

        public DisplayEvaluation(DisplayEvaluationState state)
        {
            State = state;
        }

        /// <summary>
        /// Returns the state's description text rather than the enum name, so this is what a combo
        /// box shows.
        /// </summary>
        public override string ToString()
        {
            return State.GetDescription();
        }

        /// <summary>
        /// Calls Equals on the left operand, so a null left side throws rather than yielding false.
        /// </summary>
        public static bool operator ==(DisplayEvaluation x, DisplayEvaluation y)
        {
            return x.Equals(y);
        }

        /// <summary>
        /// Negates the same Equals call as ==, so the same null rules apply.
        /// </summary>
        public static bool operator !=(DisplayEvaluation x, DisplayEvaluation y)
        {
            return !x.Equals(y);
        }

        /// <summary>
        /// The is test is false for null and for other types, so both return false here instead of
        /// throwing.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DisplayEvaluation && Equals((DisplayEvaluation)obj);
        }

        bool IEquatable<DisplayEvaluation>.Equals(DisplayEvaluation other)
        {
            return Equals(other);
        }

        /// <summary>
        /// Inside this class, x.Equals(y) in the operators binds to this private overload, so a
        /// null right operand also throws when it reads other._state. IEquatable.Equals(null)
        /// throws for the same reason.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool Equals(DisplayEvaluation other)
        {
            return _state == other._state;
        }

        /// <summary>
        /// Hashes only the state, matching Equals, so equal instances land in the same dictionary
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return State.GetHashCode();
        }
    }
}
