/*
 * Checks how a DataPoint turns a raw reading into a value and then into a display rule. The raw
 * number is scaled and translated according to its data type and converted to the display unit. It
 * is then tested against the point's rules, which may carry a tolerance, depend on the pump's RPM,
 * or compare with a composite value over several pumps. The helpers build points with rules and
 * feed raw values in the way readings arrive.
 */
using System.Collections.Generic;
using System.Linq;
using Norvator.Common.Data;
using Xunit;

namespace Norvator.Tests
{
    public class DataPointTests
    {
        private static DataPoint Point(DataTypes id, params DisplayRule[] rules)
        {
            // The point's rules are replaced with exactly those given, in the given order.
            return new DataPoint { ID = id, Rules = new List<DisplayRule>(rules) };
        }

        private static void Set(DataPoint dp, decimal raw)
        {
            // The flag is set before Raw so that Raw arrives as a meaningful value. With the flag
            // false the point has no value, as the RPM case below shows.
            dp.ValueIsMeaningful = true;
            dp.Raw = raw;
        }

        private static DisplayRule Rule(DisplayCondition condition, DisplayEvaluation evaluation, float value, DataUnits units, float tolerance = 0f)
        {
            return new DisplayRule(units) { Condition = condition, Evaluation = evaluation, Value = value, Tolerance = tolerance };
        }

        /// <summary>
        /// Raw 140 translated by -40 gives 100 Celsius, which ValueWithoutUnits holds. The event
        /// reports it in the display unit, 100 * 9 / 5 + 32 = 212 Fahrenheit, and FormatValue shows
        /// it with one decimal in the current culture. RPM raw 40 scaled by 25 gives 1000.
        /// </summary>
        [Fact]
        public void RawIsScaledTranslatedAndShownInDisplayUnits()
        {
            // EngineTemperature: [Translate(-40)], primary unit Celsius.
            var temp = Point(DataTypes.EngineTemperature);
            Assert.Equal(DataUnits.Celsius, temp.Units);
            temp.Units = DataUnits.Fahrenheit;
            float? shown = null;
            temp.OnDataPointValueChanged += (s, e) => shown = e.Value;

            Set(temp, 140);

            Assert.Equal(100f, temp.ValueWithoutUnits);
            Assert.Equal(212f, shown.Value, 3);
            Assert.Equal(212f.ToString("F1"), temp.FormatValue(shown.Value));

            // RPM: [Scale(25)].
            var rpm = Point(DataTypes.RPM);
            Set(rpm, 40);
            Assert.Equal(1000f, rpm.ValueWithoutUnits);

            // A value that is not meaningful has no value.
            rpm.ValueIsMeaningful = false;
            rpm.Raw = 40;
            Assert.Null(rpm.ValueWithoutUnits);
        }

        /// <summary>
        /// 14.503774 PSI is one bar, and one litre per second is 15.850323 US gallons per minute;
        /// both are checked to five decimal places. AllowedUnits lists Kilopascals first for
        /// OilPressure, and PressureIn has a scale of 1.
        /// </summary>
        [Fact]
        public void UnitConversionsAndStatics()
        {
            Assert.Equal(1.0, DataPoint.ConvertUnits(14.503774, DataUnits.PoundsPerSquareInch, DataUnits.Bars), 5);
            Assert.Equal(15.850323, DataPoint.ConvertUnits(1, DataUnits.LitresPerSecond, DataUnits.GallonsPerMinute), 5);
            Assert.Equal(DataUnits.Kilopascals, DataPoint.AllowedUnits(DataTypes.OilPressure)[0]);
            DataPoint.GetScale(DataTypes.PressureIn, out double scale);
            Assert.Equal(1.0, scale);
        }

        /// <summary>
        /// All three rules are in PSI. At 50 only the Default fallback applies, and at 120 only the
        /// warning (&gt; 100) matches. At 150 both the warning and the danger (&gt;= 150) match,
        /// and Danger wins as the more severe, with Alarm set.
        /// </summary>
        [Fact]
        public void EvaluateRulesPicksMostSevereMatchElseFallback()
        {
            var psi = DataUnits.PoundsPerSquareInch;
            var fallback = Rule(DisplayCondition.WithinRange, DisplayEvaluation.Default, 0, psi);
            var warning = Rule(DisplayCondition.Warning, DisplayEvaluation.GreaterThan, 100, psi);
            var danger = Rule(DisplayCondition.Danger, DisplayEvaluation.GreaterThanOrEqualTo, 150, psi);
            var dp = Point(DataTypes.PressureOut, fallback, warning, danger);

            Assert.False(dp.EvaluateRules(out DisplayRule rule)); // no value yet
            Assert.Null(rule);

            Set(dp, 50);
            Assert.True(dp.EvaluateRules(out rule));
            Assert.Same(fallback, rule);

            Set(dp, 120);
            dp.EvaluateRules(out rule);
            Assert.Same(warning, rule);

            Set(dp, 150);
            dp.EvaluateRules(out rule);
            Assert.Same(danger, rule);
            Assert.True(rule.Alarm);
        }

        /// <summary>
        /// Readings arrive in PSI and are converted before the bar rule compares them with its
        /// value plus tolerance. When no rule matches, as at 106 and at 170, EvaluateRules returns
        /// false.
        /// </summary>
        [Fact]
        public void EvaluateRulesToleranceAndUnits()
        {
            // Equal within +/- 5 PSI; GreaterThan 10 bar moves out to 12 bar with tolerance 2.
            var near = Rule(DisplayCondition.WithinRange, DisplayEvaluation.Equal, 100, DataUnits.PoundsPerSquareInch, 5);
            var high = Rule(DisplayCondition.Danger, DisplayEvaluation.GreaterThan, 10, DataUnits.Bars, 2);
            var dp = Point(DataTypes.PressureOut, near, high);

            Set(dp, 104);
            Assert.True(dp.EvaluateRules(out DisplayRule rule));
            Assert.Same(near, rule);

            Set(dp, 106);
            Assert.False(dp.EvaluateRules(out rule));

            Set(dp, 170); // 11.7 bar: above 10 but within the tolerance
            Assert.False(dp.EvaluateRules(out rule));

            Set(dp, 180); // 12.4 bar
            Assert.True(dp.EvaluateRules(out rule));
            Assert.Same(high, rule);
        }

        /// <summary>
        /// CreateCopy must carry over each rule's Tolerance and each valve's IsProportional. A
        /// DisplayCondition compares with null from either side, and a rule's Constraint is not
        /// null by default.
        /// </summary>
        [Fact]
        public void CopiedPumpKeepsItsRulesToleranceAndValveKinds_AndConditionsCompareWithNull()
        {
            var pumps = new PumpCollection();
            Pump lead = pumps.CreateNew();
            pumps.Add(lead);
            DisplayRule rule = Rule(DisplayCondition.Danger, DisplayEvaluation.GreaterThan, 100, DataUnits.PoundsPerSquareInch, 5);
            lead[DataTypes.PressureOut].Rules.Add(rule);
            lead.Valves.Add(new Valve { Name = "Boom", Index = 1, IsProportional = true });

            Pump copy = pumps.CreateCopy(lead);
            Assert.Equal(5f, copy[DataTypes.PressureOut].Rules.Single().Tolerance);
            Assert.True(copy.Valves.Single().IsProportional);

            DisplayCondition none = null;
            Assert.False(rule.Condition == null);
            Assert.True(none != rule.Condition);
            Assert.True(rule.Constraint != null);
        }

        /// <summary>
        /// A Running constraint holds the rule back until the point's pump has a meaningful RPM. A
        /// reading of 5 is below 20 yet picks no rule; once RPM raw 40 (1000 RPM) arrives, the
        /// danger rule applies.
        /// </summary>
        [Fact]
        public void RunningConstraintNeedsEngineSpeed()
        {
            var pump = new Pump();
            var rule = Rule(DisplayCondition.Danger, DisplayEvaluation.LessThan, 20, DataUnits.PoundsPerSquareInch);
            rule.Constraint = DisplayConstraint.Running;
            var dp = Point(DataTypes.PressureIn, rule);
            dp.Pump = pump;

            Set(dp, 5);
            Assert.False(dp.EvaluateRules(out DisplayRule chosen));

            Set(pump[DataTypes.RPM], 40);
            Assert.True(dp.EvaluateRules(out chosen));
            Assert.Same(rule, chosen);
        }

        /// <summary>
        /// Both composites subscribe to PressureOut on both pumps. While only a holds 100, the
        /// average is also 100, and the rule needs more than 100 + 0 + 10, so nothing changes. Once
        /// b reads 60, a receives the new average through its subscription and the warning is
        /// picked: that is the first change of conditions. Raising b to 90 drops the warning again,
        /// which is the second change.
        /// </summary>
        [Fact]
        public void CompositeOverTwoPumpsFeedsRules()
        {
            var a = new Pump();
            var b = new Pump();
            var average = new CompositeDataPoint { ID = DataTypes.PressureOut, Type = CompositeType.Average, Units = DataUnits.PoundsPerSquareInch };
            var max = new CompositeDataPoint { ID = DataTypes.PressureOut, Type = CompositeType.Max };
            foreach (var p in new[] { a, b })
            {
                Assert.NotNull(p[DataTypes.PressureOut]);
                average.Pumps.Add(p);
                average.Subscribe(p);
                max.Pumps.Add(p);
                max.Subscribe(p);
            }

            // Pump a: warn when 10 PSI above the average.
            var rule = Rule(DisplayCondition.Warning, DisplayEvaluation.GreaterThan, 0, DataUnits.PoundsPerSquareInch, 10);
            rule.CompositeSource = average.UniqueID;
            rule.CompositeData = average;
            var dp = a[DataTypes.PressureOut];
            dp.Rules.Add(rule);
            dp.SubscribeToCompositeDataChanges(average);
            float? passedOn = null;
            int changes = 0;
            dp.OnCompositeDataPointValueWithoutUnitsChanged += (s, e) => passedOn = e.Value;
            dp.OnDataPointConditionsChanged += (s, e) => changes++;

            Set(dp, 100);
            Assert.Equal(100f, average.ValueWithoutUnits);
            Set(b[DataTypes.PressureOut], 60);

            Assert.Equal(80f, average.ValueWithoutUnits);
            Assert.Equal(100f, max.ValueWithoutUnits);
            Assert.Equal(80f, passedOn);
            Assert.True(dp.EvaluateRules(out DisplayRule chosen)); // 100 > 80 + 10
            Assert.Same(rule, chosen);
            Assert.Equal(1, changes);

            Set(b[DataTypes.PressureOut], 90); // average 95
            Assert.False(dp.EvaluateRules(out chosen));
            Assert.Equal(2, changes);
        }

        /// <summary>
        /// Silencing lasts while the matched condition stays the same. Both 160 and 170 match
        /// Danger, so Silenced stays set. 120 matches only Warning, which clears it and raises the
        /// silenced event a second time, with false.
        /// </summary>
        [Fact]
        public void SilencedStaysUntilConditionChanges()
        {
            var warning = Rule(DisplayCondition.Warning, DisplayEvaluation.GreaterThan, 100, DataUnits.PoundsPerSquareInch);
            var danger = Rule(DisplayCondition.Danger, DisplayEvaluation.GreaterThan, 150, DataUnits.PoundsPerSquareInch);
            var dp = Point(DataTypes.PressureOut, warning, danger);
            var silenced = new List<bool>();
            dp.OnDataPointAlarmSilenced += (s, e) => silenced.Add(e.Silenced);

            Set(dp, 160);
            dp.Silenced = true;
            Set(dp, 170); // still Danger
            Assert.True(dp.Silenced);

            Set(dp, 120); // now Warning
            Assert.False(dp.Silenced);
            Assert.Equal(new[] { true, false }, silenced);
        }
    }
}
