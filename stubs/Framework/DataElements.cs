// Stand-in for the instrument framework: DataElements (the host program's part that this plug-in calls).
using System;

namespace Agilent.CYVOTOR.Explorer.Utility
{
    public class FlexiYDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public class ExplicitSequence
    {
    }
    public class NumericConstraint
    {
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
    public static class AccuracyFactory
    {
    }
    public class CustomPropertyHelper
    {
    }
    public class CustomPropertyInfo<T1, T2>
    {
    }
    public class DataElementGroup
    {
    }
    public enum DbmUnit { dB, Db, dBm, Dbm }
    public class DoubleDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public class EnumDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public interface ICustomPropertyProvider { }
    public class IntDataElement
    {
    }
    public interface ISnapshotPropertyInfo { }
    public delegate void PropertyGetMethod<T1, T2>();
    public delegate void PropertySetMethod<T1, T2>();
    public class BooleanDataElement
    {
    }
    public class DbmDataElement : DoubleDataElement
    {
    }
    public class FixedAccuracy
    {
    }
    public class FrequencyDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public class GuiNameAttribute : System.Attribute
    {
        public GuiNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }
    public class LinearSequenceProvider
    {
    }
    public class ScpiNameAttribute : System.Attribute
    {
        public ScpiNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }
    public class StringDataElement : Agilent.Cdf.Api.UI.DataElement
    {
    }
    public class CdfListElementGroup
    {
    }
    /// <summary>
    /// Base of every data element: one value with its change event. ObjectValue, FormatValue and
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
                if (Equals(m_value, value)) return;
                m_value = value;
                OnValueChanged();
            }
        }

        public virtual Type ValueType { get { return m_value == null ? typeof(object) : m_value.GetType(); } }

        public event EventHandler ValueChanged;

        protected void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The value as a SCPI query answers it.</summary>
        public virtual string FormatValue()
        {
            return Convert.ToString(m_value, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Sets the value from SCPI or entry text; throws FormatException on text that is no value.</summary>
        public virtual void ParseValue(string text)
        {
            ObjectValue = Convert.ChangeType(text.Trim(), ValueType, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
    public class DbcDbmDataElement
    {
    }
    public static class EnumHelper
    {
    }
    public class ExplicitSequenceProvider
    {
    }
    public enum ExtendedDbmUnit { dB, dBm, DbmRelative }
    public class ImpedanceDataElement
    {
    }
    public interface INumericStepProvider { }
    public class ListDataElement
    {
    }
    public class LogarithmicSequenceProvider
    {
    }
    public class NumericSuffixDataElement
    {
    }
    public class SessionIdDataElement
    {
    }
    public class TimeDataElement
    {
    }
    public enum TimeUnit { Hour, Min, Sec }
    public class Accuracy
    {
    }
    public class Snapshot<T1, T2>
    {
    }
}
namespace Agilent.Cdf.Api.UI.UIAdapters
{
    public class GroupCommandUIAction
    {
    }
    public class GroupQueryUIAction
    {
    }
    public class CommandUIAction
    {
    }
    public class QueryUIAction
    {
    }
    public class SettingsGroupUIAdapter
    {
        public class Group
        {
        }
    }
}
