/*
 * Describes one display rule: a comparison of a data point's value with a fixed threshold or a
 * composite value, done in the rule's units with a tolerance, plus a constraint and the condition
 * to show on a match. Condition, evaluation and constraint are kept out of XML and written through
 * string proxy attributes, and ShouldSerialize methods drop attributes that hold defaults or
 * unused values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    [XmlRoot("Rule")]
    public class DisplayRule
    {
        [ScriptIgnore, XmlIgnore]
        public DisplayCondition Condition { get; set; } = DisplayCondition.Default;

        [ScriptIgnore, XmlIgnore]
        public DisplayEvaluation Evaluation { get; set; } = DisplayEvaluation.Default;

        [ScriptIgnore, XmlIgnore]
        public DisplayConstraint Constraint { get; set; } = DisplayConstraint.Default;

        public DisplayRule()
        {
        }

        public DisplayRule(DataUnits units)
        {
            Units = units;
        }

        /// <summary>
        /// Copies condition, evaluation and constraint as new objects, plus threshold, units and
        /// tolerance, so edits to the copy do not reach the source.
        /// </summary>
        public DisplayRule(DisplayRule rule)
        {
            Condition = new DisplayCondition(rule.Condition);
            Evaluation = new DisplayEvaluation(rule.Evaluation);
            Constraint = new DisplayConstraint(rule.Constraint);
            Value = rule.Value;
            Units = rule.Units;
            Tolerance = rule.Tolerance;
        }

        #region XML de/serializer functions

        [XmlAttribute("Display"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string SerializationCondition
        {
            get
            {
                // Written as the state name and the colour's hex text separated by one space,
                // which is the only shape the setter accepts.
                return string.Format("{0} {1}", Condition.State, ColorHelper.ToHexValue(Condition.Color));
            }

            set
            {
                // Null reads as empty, which splits into one part. Input without exactly two
                // parts, an unknown state name or an unparsable colour leaves Condition as it was.
                var parts = (value ?? "").Split(' ');

                if (parts != null && parts.Length == 2)
                {
                    DisplayConditionState cond;
                    if (Enum.TryParse(parts[0], out cond))
                    {
                        try
                        {
                            Condition = new DisplayCondition(cond, ColorTranslator.FromHtml(parts[1]));
                        }
                        catch
                        {
                            // Ignored invalid html-style color-string.
                        }
                    }
                }
            }
        }

        [XmlAttribute("Eval"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string SerializationEvaluation
        {
            get { return Enum.GetName(typeof(DisplayEvaluationState), Evaluation.State); }
            // Enum.Parse throws on a name that is not a DisplayEvaluationState, so unlike Display
            // a bad Eval value fails the read.
            set { Evaluation = new DisplayEvaluation((DisplayEvaluationState)Enum.Parse(typeof(DisplayEvaluationState), value)); }
        }

        private CompositeDataPoint _compositeData;
        [ScriptIgnore]
        [XmlIgnore]
        public CompositeDataPoint CompositeData
        {
            get { return _compositeData; }
            set
            {
                if (_compositeData != value)
                {
                    _compositeData = value;
                }
            }
        }

        [XmlAttribute("Threshold")]
        public float Value { get; set; }

        private string _compositeSource;
        /// <summary>
        /// DataPoint compares against CompositeData when it is set; a rule with a CompositeSource
        /// but no resolved CompositeData never matches.
        /// </summary>
        [XmlAttribute("CompositeThreshold"), DefaultValue((string)null)]
        public string CompositeSource
        {
            get { return _compositeSource; }
            set { _compositeSource = value; }
        }


        /// <summary>
        /// XmlSerializer calls these ShouldSerialize methods, so a rule writes exactly one of
        /// Threshold and CompositeThreshold, and writes Constraint and Tolerance only when they
        /// differ from their defaults.
        /// </summary>
        public bool ShouldSerializeCompositeSource()
        {
            return !string.IsNullOrWhiteSpace(CompositeSource);
        }

        public bool ShouldSerializeValue()
        {
            return string.IsNullOrWhiteSpace(CompositeSource);
        }

        public bool ShouldSerializeSerializationConstraint()
        {
            return Constraint.State != DisplayConstraintState.Default;
        }

        [XmlAttribute("Tolerance"), DefaultValue(0)]
        public float Tolerance { get; set; } = 0f;

        public bool ShouldSerializeTolerance()
        {
            return Tolerance != 0f;
        }

        /// <summary>
        /// Threshold is read in these units, not in the data point's display units.
        /// </summary>
        [XmlAttribute("Units")]
        public DataUnits Units { get; set; }

        [XmlAttribute("Constraint"), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string SerializationConstraint
        {
            get { return Enum.GetName(typeof(DisplayConstraintState), Constraint.State); }
            set { Constraint = new DisplayConstraint((DisplayConstraintState)Enum.Parse(typeof(DisplayConstraintState), value)); }
        }

        #endregion

        [ScriptIgnore, XmlIgnore]
        public bool Alarm
        {
            get
            {
                return (Condition.State == DisplayConditionState.Danger) ||
                       (Condition.State == DisplayConditionState.AudibleWarning);
            }
        }
    }
}
