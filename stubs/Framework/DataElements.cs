// Stand-in for the instrument framework: DataElements (the host program's data elements, accuracies, step providers and name attributes).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Agilent.CYVOTOR.Explorer.Utility
{
    /// <summary>A numeric value shown in a selectable amplitude unit.</summary>
    public class FlexiYDataElement : Agilent.Cdf.Api.UI.DoubleDataElement
    {
        public FlexiYDataElement(double NumericValue, FlexiYUnitEnum Unit, Agilent.Cdf.Api.UI.Accuracy Accuracy,
            Agilent.CYVOTOR.Explorer.Utility.NumericConstraint LowerConstraint, Agilent.CYVOTOR.Explorer.Utility.NumericConstraint UpperConstraint)
            : base(NumericValue, Accuracy, LowerConstraint, UpperConstraint)
        {
            this.Unit = Unit;
        }

        public FlexiYUnitEnum Unit { get; set; }
    }

    /// <summary>A fixed list of step values.</summary>
    public class ExplicitSequence
    {
        public ExplicitSequence(double[] values)
        {
            Values = values.OrderBy(v => v).ToArray();
        }

        public double[] Values { get; }
    }

    /// <summary>A lower or upper limit of a numeric element.</summary>
    public class NumericConstraint
    {
        public NumericConstraint(double value) { Value = value; }

        public double Value { get; }

        public static implicit operator NumericConstraint(double value) { return new NumericConstraint(value); }
    }
}
namespace Agilent.Cdf.Api.Persistence
{
    public class PersistenceAttribute : System.Attribute
    {
        public string Name { get; set; }
    }
}
namespace Agilent.Cdf.Api.UI
{
    using Agilent.CYVOTOR.Explorer.Utility;

    /// <summary>
    /// Base of every data element: one value. ObjectValue, FormatValue and
    /// ParseValue are the untyped access the SCPI engine, the softkeys and the host use.
    /// </summary>
    public class DataElement
    {
        protected object m_value;

        public virtual object ObjectValue
        {
            get { return m_value; }
            set
            {
                object v = Normalize(value);
                if (Equals(m_value, v)) return;
                m_value = v;
                OnValueChanged();
            }
        }

        public virtual Type ValueType { get { return m_value == null ? typeof(object) : m_value.GetType(); } }

        protected void OnValueChanged()
        {
        }

        /// <summary>The value this element would hold if given <paramref name="value"/>: converted to
        /// ValueType, limited and rounded. Does not change the element.</summary>
        public virtual object Normalize(object value)
        {
            return ValueConvert.To(value, ValueType);
        }

        /// <summary>Normalize without the element's limits: what a group op's coupling is given of an
        /// entered value, so that the SA's own range rules (pull back and report) see it.</summary>
        public virtual object NormalizeUnlimited(object value)
        {
            return Normalize(value);
        }

        /// <summary>The value as a SCPI query answers it.</summary>
        public virtual string FormatValue()
        {
            return Convert.ToString(m_value, CultureInfo.InvariantCulture);
        }

        /// <summary>The value that SCPI or entry text stands for, without setting it; FormatException on text that is no value.</summary>
        public virtual object ParseText(string text)
        {
            try
            {
                return Convert.ChangeType(text.Trim(), ValueType, CultureInfo.InvariantCulture);
            }
            catch (InvalidCastException e)
            {
                throw new FormatException(e.Message, e);
            }
        }

        /// <summary>Sets the value from SCPI or entry text; throws FormatException on text that is no value.</summary>
        public virtual void ParseValue(string text)
        {
            ObjectValue = ParseText(text);
        }
    }

    /// <summary>Conversion of values between element and snapshot property types.</summary>
    public static class ValueConvert
    {
        public static object To(object value, Type type)
        {
            if (type == null || type == typeof(object) || value == null) return value;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum)
            {
                if (value is string s) return Enum.Parse(type, s, true);
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(int) || type == typeof(long) || type == typeof(short))
            {
                if (value is double d) value = Math.Round(d);
                else if (value is float f) value = Math.Round(f);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            return value;
        }
    }

    /// <summary>Rounding of a numeric value.</summary>
    public abstract class Accuracy
    {
        public abstract double Round(double value);
    }

    /// <summary>Rounds to a fixed number of decimal digits.</summary>
    public class FixedAccuracy : Accuracy
    {
        public FixedAccuracy(int digits) { Digits = digits; }

        public int Digits { get; }

        public override double Round(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) return value;
            return Math.Round(value, Math.Max(0, Math.Min(15, Digits)), MidpointRounding.AwayFromZero);
        }
    }

    public static class AccuracyFactory
    {
        public static Accuracy Fixed(int digits) { return new FixedAccuracy(digits); }
    }

    /// <summary>Gives the next value when a numeric element is stepped (knob, arrow keys, UP/DOWN).</summary>
    public interface INumericStepProvider
    {
        /// <summary>The value <paramref name="steps"/> steps (negative: down) away from <paramref name="value"/>.</summary>
        double Step(double value, int steps);
    }

    public class LinearSequenceProvider : INumericStepProvider
    {
        public LinearSequenceProvider(double increment) { Increment = increment; }

        public double Increment { get; }

        public double Step(double value, int steps) { return value + steps * Increment; }
    }

    /// <summary>Steps through a sorted list; from a value between entries the first step goes to the neighbouring entry.</summary>
    public class ExplicitSequenceProvider : INumericStepProvider
    {
        public ExplicitSequenceProvider(ExplicitSequence sequence) { Sequence = sequence; }

        public ExplicitSequence Sequence { get; }

        public double Step(double value, int steps)
        {
            double[] v = Sequence.Values;
            if (v.Length == 0 || steps == 0) return value;
            int i;
            if (steps > 0)
            {
                i = Array.FindIndex(v, x => x > value * (1 + 1e-12) + 1e-15);
                if (i < 0) return v[v.Length - 1];
                i += steps - 1;
            }
            else
            {
                i = Array.FindLastIndex(v, x => x < value * (1 - 1e-12) - 1e-15);
                if (i < 0) return v[0];
                i += steps + 1;
            }
            return v[Math.Max(0, Math.Min(v.Length - 1, i))];
        }
    }

    /// <summary>Steps by a fixed number of points per decade.</summary>
    public class LogarithmicSequenceProvider : INumericStepProvider
    {
        public LogarithmicSequenceProvider(int pointsPerDecade, Accuracy accuracy)
        {
            PointsPerDecade = pointsPerDecade;
            Accuracy = accuracy;
        }

        public int PointsPerDecade { get; }
        public Accuracy Accuracy { get; }

        public double Step(double value, int steps)
        {
            if (value <= 0) return steps > 0 ? 1.0 : value;
            double r = value * Math.Pow(10.0, (double)steps / Math.Max(1, PointsPerDecade));
            return Accuracy == null ? r : Accuracy.Round(r);
        }
    }

    /// <summary>Common part of the numeric elements: limits, step provider and the value as a double.</summary>
    public abstract class NumericDataElement : DataElement
    {
        protected NumericDataElement(NumericConstraint lower, NumericConstraint upper)
        {
            LowerConstraint = lower;
            UpperConstraint = upper;
        }

        public NumericConstraint LowerConstraint { get; set; }
        public NumericConstraint UpperConstraint { get; set; }
        public INumericStepProvider StepProvider { get; set; }

        public double NumericValue
        {
            get { return Convert.ToDouble(ObjectValue, CultureInfo.InvariantCulture); }
            set { ObjectValue = value; }
        }

        protected double Limit(double v)
        {
            if (LowerConstraint != null && v < LowerConstraint.Value) v = LowerConstraint.Value;
            if (UpperConstraint != null && v > UpperConstraint.Value) v = UpperConstraint.Value;
            return v;
        }

        /// <summary>Moves the value by <paramref name="steps"/> steps of the step provider (1 per step without one).</summary>
        public void Step(int steps)
        {
            double v = NumericValue;
            ObjectValue = StepProvider != null ? StepProvider.Step(v, steps) : v + steps;
        }

        public override string FormatValue()
        {
            return NumericValue.ToString("R", CultureInfo.InvariantCulture);
        }

        public override object ParseText(string text)
        {
            string t = text.Trim();
            string u = t.ToUpperInvariant();
            if (u == "MIN" || u == "MINIMUM") return Normalize(LowerConstraint != null ? LowerConstraint.Value : double.MinValue);
            if (u == "MAX" || u == "MAXIMUM") return Normalize(UpperConstraint != null ? UpperConstraint.Value : double.MaxValue);
            if (u == "UP" || u == "DOWN") return Normalize(StepProvider != null ? StepProvider.Step(NumericValue, u == "UP" ? 1 : -1) : NumericValue + (u == "UP" ? 1 : -1));
            int n = t.Length;
            while (n > 0 && char.IsLetter(t[n - 1])) n--;
            string unit = t.Substring(n).ToUpperInvariant();
            double scale;
            if (!s_units.TryGetValue(unit, out scale))
                throw new FormatException("'" + text + "' has an unknown unit");
            double d;
            if (!double.TryParse(t.Substring(0, n).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                throw new FormatException("'" + text + "' is no number");
            return Normalize(d * scale);
        }

        static readonly System.Collections.Generic.Dictionary<string, double> s_units = new System.Collections.Generic.Dictionary<string, double>
        {
            { "", 1 }, { "HZ", 1 }, { "KHZ", 1e3 }, { "MHZ", 1e6 }, { "GHZ", 1e9 },
            { "S", 1 }, { "MS", 1e-3 }, { "US", 1e-6 }, { "NS", 1e-9 },
            { "DB", 1 }, { "DBM", 1 }, { "DBC", 1 }, { "PCT", 1 },
        };
    }

    public class DoubleDataElement : NumericDataElement
    {
        public DoubleDataElement(double NumericValue, Accuracy Accuracy,
            NumericConstraint LowerConstraint = null, NumericConstraint UpperConstraint = null)
            : base(LowerConstraint, UpperConstraint)
        {
            this.Accuracy = Accuracy;
            m_value = Normalize(NumericValue);
        }

        public Accuracy Accuracy { get; set; }

        public double Value
        {
            get { return (double)m_value; }
            set { ObjectValue = value; }
        }

        public override Type ValueType { get { return typeof(double); } }

        public override object Normalize(object value)
        {
            double v = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (double.IsNaN(v)) return v;
            v = Limit(v);
            return Accuracy != null ? Accuracy.Round(v) : v;
        }

        public override object NormalizeUnlimited(object value)
        {
            double v = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return Accuracy != null && !double.IsNaN(v) ? Accuracy.Round(v) : v;
        }
    }

    public class FrequencyDataElement : DoubleDataElement
    {
        public FrequencyDataElement(double NumericValue, Accuracy Accuracy,
            NumericConstraint LowerConstraint = null, NumericConstraint UpperConstraint = null)
            : base(NumericValue, Accuracy, LowerConstraint, UpperConstraint) { }
    }

    public class TimeDataElement : DoubleDataElement
    {
        public TimeDataElement(double NumericValue, Accuracy Accuracy,
            NumericConstraint LowerConstraint = null, NumericConstraint UpperConstraint = null)
            : base(NumericValue, Accuracy, LowerConstraint, UpperConstraint) { }
    }

    /// <summary>A reference impedance for power values.</summary>
    public class ImpedanceDataElement : DoubleDataElement
    {
        public ImpedanceDataElement(double NumericValue, Accuracy Accuracy) : base(NumericValue, Accuracy) { }
    }

    public class DbmDataElement : DoubleDataElement
    {
        public DbmDataElement(double NumericValue, Accuracy Accuracy,
            NumericConstraint LowerConstraint = null, NumericConstraint UpperConstraint = null,
            ImpedanceDataElement ReferenceImpedance = null, DbmDataElement DefaultRecord = null)
            : base(NumericValue, Accuracy, LowerConstraint, UpperConstraint)
        {
            this.ReferenceImpedance = ReferenceImpedance;
            this.DefaultRecord = DefaultRecord;
        }

        public DbmDataElement(double NumericValue, Accuracy Accuracy, ImpedanceDataElement ReferenceImpedance, DbmDataElement DefaultRecord)
            : this(NumericValue, Accuracy, null, null, ReferenceImpedance, DefaultRecord) { }

        public ImpedanceDataElement ReferenceImpedance { get; set; }
        public DbmDataElement DefaultRecord { get; set; }
    }

    public class DbcDbmDataElement : DbmDataElement
    {
        public DbcDbmDataElement(double NumericValue, Accuracy Accuracy,
            NumericConstraint LowerConstraint = null, NumericConstraint UpperConstraint = null,
            ImpedanceDataElement ReferenceImpedance = null, DbmDataElement DefaultRecord = null)
            : base(NumericValue, Accuracy, LowerConstraint, UpperConstraint, ReferenceImpedance, DefaultRecord) { }
    }

    public class IntDataElement : NumericDataElement
    {
        public IntDataElement(int NumericValue, NumericConstraint LowerConstraint = null, NumericConstraint UpperConstraint = null)
            : base(LowerConstraint, UpperConstraint)
        {
            m_value = Normalize(NumericValue);
        }

        public int Value
        {
            get { return (int)m_value; }
            set { ObjectValue = value; }
        }

        public override Type ValueType { get { return typeof(int); } }

        public override object Normalize(object value)
        {
            double v = Limit(Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero));
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, v));
        }

        public override object NormalizeUnlimited(object value)
        {
            double v = Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero);
            return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, v));
        }

        public override string FormatValue()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class BooleanDataElement : DataElement
    {
        public BooleanDataElement(bool value) { m_value = value; }

        public bool Value
        {
            get { return (bool)m_value; }
            set { ObjectValue = value; }
        }

        public override Type ValueType { get { return typeof(bool); } }

        public override object Normalize(object value)
        {
            if (value is string s) return ParseText(s);
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public override string FormatValue() { return Value ? "1" : "0"; }

        public override object ParseText(string text)
        {
            switch (text.Trim().ToUpperInvariant())
            {
                case "1": case "ON": return true;
                case "0": case "OFF": return false;
                default: throw new FormatException("'" + text + "' is no boolean");
            }
        }
    }

    /// <summary>An enum value; SCPI text is the member's [ScpiName], else its name.</summary>
    public class EnumDataElement : DataElement
    {
        readonly Type m_enumType;

        public EnumDataElement(Enum value)
        {
            m_enumType = value.GetType();
            m_value = value;
        }

        public Enum Value
        {
            get { return (Enum)m_value; }
            set { ObjectValue = value; }
        }

        public override Type ValueType { get { return m_enumType; } }

        public override string FormatValue() { return EnumHelper.GetScpiNameOfField(Value); }

        public override object ParseText(string text)
        {
            string t = text.Trim();
            foreach (object v in Enum.GetValues(m_enumType))
                if (string.Equals(EnumHelper.GetScpiNameOfField((Enum)v), t, StringComparison.OrdinalIgnoreCase))
                    return v;
            foreach (string n in Enum.GetNames(m_enumType))
                if (string.Equals(n, t, StringComparison.OrdinalIgnoreCase))
                    return Enum.Parse(m_enumType, n);
            int i;
            if (int.TryParse(t, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) && Enum.IsDefined(m_enumType, Enum.ToObject(m_enumType, i)))
                return Enum.ToObject(m_enumType, i);
            throw new FormatException("'" + text + "' is no " + m_enumType.Name);
        }
    }

    /// <summary>A string; SCPI text is the quoted string.</summary>
    public class StringDataElement : DataElement
    {
        public StringDataElement(string value) { m_value = value ?? ""; }

        public string Value
        {
            get { return (string)m_value; }
            set { ObjectValue = value; }
        }

        public override Type ValueType { get { return typeof(string); } }

        public override object Normalize(object value) { return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture); }

        public override string FormatValue() { return "\"" + Value + "\""; }

        public override object ParseText(string text)
        {
            string t = text.Trim();
            if (t.Length >= 2 && (t[0] == '"' || t[0] == '\'') && t[t.Length - 1] == t[0])
                t = t.Substring(1, t.Length - 2);
            return t;
        }
    }

    /// <summary>A list of values (trace or measurement data); ConstraintsDataElement limits and formats each item.</summary>
    public class ListDataElement : DataElement
    {
        public ListDataElement(ListValue value) { m_value = value; }

        public ListValue Value
        {
            get { return (ListValue)m_value; }
            set { ObjectValue = value; }
        }

        public override Type ValueType { get { return typeof(ListValue); } }

        public DataElement ConstraintsDataElement { get; set; }
    }

    /// <summary>The numeric suffix of a SCPI node (e.g. TRACe2); it reads and writes the IntDataElement it stands for.</summary>
    public class NumericSuffixDataElement : DataElement
    {
        public NumericSuffixDataElement(IntDataElement target) { Target = target; }

        public IntDataElement Target { get; }

        public override object ObjectValue
        {
            get { return Target.ObjectValue; }
            set { Target.ObjectValue = value; }
        }

        public override Type ValueType { get { return typeof(int); } }

        public override object Normalize(object value) { return Target.Normalize(value); }

        public override string FormatValue() { return Target.FormatValue(); }

        public override object ParseText(string text) { return Target.ParseText(text); }
    }

    /// <summary>Stands for the session of the caller in a UI action's argument list; the action fills it in.</summary>
    public class SessionIdDataElement : DataElement
    {
        public static readonly SessionIdDataElement Instance = new SessionIdDataElement();

        SessionIdDataElement() { }

        public override Type ValueType { get { return typeof(SessionId); } }
    }

    public enum DbmUnit { dB, Db, dBm, Dbm }
    public enum ExtendedDbmUnit { dB, dBm, DbmRelative }
    public enum TimeUnit { Sec, Min, Hour }

    public class GuiNameAttribute : System.Attribute
    {
        public GuiNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public class ScpiNameAttribute : System.Attribute
    {
        public ScpiNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public static class EnumHelper
    {
        /// <summary>The [GuiName] of the enum member, else its name.</summary>
        public static string GetGuiNameOfField(Enum value)
        {
            var a = Field(value)?.GetCustomAttribute<GuiNameAttribute>();
            return a != null ? a.Name : value.ToString();
        }

        /// <summary>The [ScpiName] of the enum member, else its name.</summary>
        public static string GetScpiNameOfField(Enum value)
        {
            var a = Field(value)?.GetCustomAttribute<ScpiNameAttribute>();
            return a != null ? a.Name : value.ToString();
        }

        static FieldInfo Field(Enum value)
        {
            string name = Enum.GetName(value.GetType(), value);
            return name == null ? null : value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
        }
    }
}
