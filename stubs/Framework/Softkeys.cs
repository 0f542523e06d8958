// Stand-in for the instrument framework: Softkeys (the host program's softkey definitions and menus that this plug-in builds).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.CYVOTOR.Explorer.GUI.ActiveEntry;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.GUI.ActiveEntry
{
    /// <summary>
    /// Models the softkey menus and their keys, where each key press on the panel in
    /// SoftkeyMenu2.Active first closes any open active entry (unless the key itself takes entry),
    /// then runs the key's own OnKeyPress, raises KeyPressEvent and refreshes the panel's keys.
    /// Keys that change a value all write through Apply, which runs the given command op when there
    /// is one and otherwise sets the element's ObjectValue directly. Enum and value-list keys
    /// either cycle to the next value or open a menu of ChoiceKeyDefinition keys built by
    /// ForValues, and those keys go back to the opening menu after a press. Menus start with six
    /// slots and grow when a higher index is set. Active-entry keys make themselves the panel's
    /// active entry, and typed text is parsed as a number with an optional unit suffix, scaled by
    /// that unit and converted to the element's value type before it is applied.
    /// </summary>
    public delegate double StepKeyDelegate(double currentValue, int step, object userObj);
    public delegate double RPGAcceleratorDelegate(int rpgTicks, double currentValue, double ticksPerSecond, object userObj, SessionId session);
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel
{
    public class FrontPanel
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.Softkey
{
    public delegate void SoftkeyMenuActivationDelegate(bool activate, SoftkeyMenuDefinition menu, bool userKeyPress, object userObj);
    public delegate void SoftkeyCallbackDelegate(int skIndex, string keyLabel);
    public delegate void ActiveEntryCloseDelegate();
    public delegate void UnitEnumUpdaterDelegate(DoubleDataElement value, EnumDataElement unit);
    public delegate List<CdfListElementGroup> CdfListRefreshDelegate(SessionId session);

    /// <summary>One softkey: a label, an enabled state and what a press does.</summary>
    public class SoftkeyDefinition : IDisposable
    {
        public SoftkeyDefinition() : this("") { }
        public SoftkeyDefinition(string label)
        {
            Label = label;
            ButtonEnabled = true;
        }

        public string Label { get; set; }
        public bool ButtonEnabled { get; set; }
        public bool ShowValueOnKey { get; set; }
        public event EventHandler KeyPressEvent;

        /// <summary>Value text shown under the label, or null.</summary>
        public virtual string ValueText { get { return null; } }
        /// <summary>True when this key is the selected one of a list.</summary>
        public virtual bool Selected { get { return false; } }
        /// <summary>True for keys that take the entry box's value after a press.</summary>
        public virtual bool TakesEntry { get { return false; } }

        /// <summary>Presses the key (skIndex is its slot in the shown menu).</summary>
        public void KeyPress(int skIndex)
        {
            SoftkeyMenu2 panel = SoftkeyMenu2.Active;
            if (panel != null && !TakesEntry) panel.CloseActiveEntry();
            OnKeyPress(skIndex, panel);
            KeyPressEvent?.Invoke(this, EventArgs.Empty);
            panel?.RefreshKeys();
        }

        protected virtual void OnKeyPress(int skIndex, SoftkeyMenu2 panel) { }

        /// <summary>Takes an entered value (entry keys only).</summary>
        public virtual void EnterValue(string text)
        {
            throw new InvalidOperationException("Key '" + Label + "' takes no value.");
        }

        public virtual void Dispose()
        {
            KeyPressEvent = null;
        }

        /// <summary>Screen text of a label: translated; a text id like "PauseResume_2lineTitle" shows its part before '_'.</summary>
        public static string DisplayText(string text)
        {
            text = Language.GetTranslator()(text ?? "");
            int i = text.IndexOf('_');
            return i > 0 ? text.Substring(0, i) : text;
        }

        internal static void Apply(GroupCommandUIAction op, SessionId session, DataElement element, object value)
        {
            if (op != null) op.Execute(session, new DataElement[] { element }, value);
            else element.ObjectValue = value;
        }
    }

    /// <summary>A key that sets one value of a list (used for enum and value-list submenus).</summary>
    public class ChoiceKeyDefinition : SoftkeyDefinition
    {
        private readonly DataElement m_element;
        private readonly SessionId m_session;
        private readonly GroupCommandUIAction m_op;

        public ChoiceKeyDefinition(string label, object value, DataElement element, SessionId session, GroupCommandUIAction op)
            : base(label)
        {
            Value = value;
            m_element = element;
            m_session = session;
            m_op = op;
        }

        public object Value { get; private set; }
        /// <summary>Go back to the menu that opened this list after a press.</summary>
        public bool ReturnAfterPress { get; set; }
        public override bool Selected { get { return Equals(m_element.ObjectValue, Value); } }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            SoftkeyMenuDefinition shown = panel?.CurrentMenu;
            Apply(m_op, m_session, m_element, Value);
            // back to the menu that opened the list, unless the op already showed another menu
            if (ReturnAfterPress && panel != null && panel.CurrentMenu == shown) panel.GoBack();
        }

        internal static SoftkeyMenuDefinition ListMenu(SoftkeyDefinition[] keys)
        {
            SoftkeyMenuDefinition menu = new SoftkeyMenuDefinition();
            for (int i = 0; i < keys.Length; i++) menu.SetKeyDefinition(i, keys[i]);
            return menu;
        }

        internal static SoftkeyDefinition[] ForValues(Array values, DataElement element, SessionId session, GroupCommandUIAction op)
        {
            SoftkeyDefinition[] keys = new SoftkeyDefinition[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                object v = values.GetValue(i);
                keys[i] = new ChoiceKeyDefinition(Convert.ToString(v, CultureInfo.InvariantCulture), v, element, session, op) { ReturnAfterPress = true };
            }
            return keys;
        }

        internal static Array EnumValues(DataElement element)
        {
            Type t = element.ObjectValue != null ? element.ObjectValue.GetType() : element.ValueType;
            if (!t.IsEnum) return new object[0];
            // One key per value: enum names that alias the same value share it.
            var distinct = new List<object>();
            foreach (object v in Enum.GetValues(t)) if (!distinct.Contains(v)) distinct.Add(v);
            return distinct.ToArray();
        }
    }

    public class OneOfNKeyDefinition : ChoiceKeyDefinition
    {
        public OneOfNKeyDefinition(Enum value, EnumDataElement element, SessionId session, GroupCommandUIAction op, GroupQueryUIAction query)
            : base(value.ToString(), value, element, session, op)
        {
        }
    }

    public class SoftkeyMenuDefinition : IDisposable
    {
        public const int KeyCount = 6;

        public SoftkeyMenuDefinition()
        {
            KeyDefs = new SoftkeyDefinition[KeyCount];
        }

        public SoftkeyDefinition[] KeyDefs { get; private set; }
        public object MenuActivationUserObject { get; set; }
        public event SoftkeyMenuActivationDelegate SoftkeyMenuActivation;

        public void SetKeyDefinition(int index, SoftkeyDefinition key)
        {
            if (index >= KeyDefs.Length)
            {
                SoftkeyDefinition[] grown = new SoftkeyDefinition[index + 1];
                Array.Copy(KeyDefs, grown, KeyDefs.Length);
                KeyDefs = grown;
            }
            KeyDefs[index] = key;
        }

        internal void RaiseActivation(bool activate, bool userKeyPress)
        {
            SoftkeyMenuActivation?.Invoke(activate, this, userKeyPress, MenuActivationUserObject);
        }

        public void Dispose()
        {
            SoftkeyMenuActivation = null;
        }
    }

    public class SubMenuKeyDefinition : SoftkeyDefinition
    {
        public SubMenuKeyDefinition(string label, SoftkeyMenuDefinition menu)
            : this(label, menu, TypeButton.ButtonType.Normal) { }
        public SubMenuKeyDefinition(string label, SoftkeyMenuDefinition menu, TypeButton.ButtonType buttonType)
            : base(label)
        {
            Menu = menu;
            ButtonType = buttonType;
        }

        public SoftkeyMenuDefinition Menu { get; private set; }
        public TypeButton.ButtonType ButtonType { get; private set; }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            panel?.ShowSubMenu(Menu);
        }
    }

    public class BackMenuKeyDefinition : SoftkeyDefinition
    {
        public BackMenuKeyDefinition() : base("Back") { }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            panel?.GoBack();
        }
    }

    public class UnusedKeyDefinition : SoftkeyDefinition
    {
        public UnusedKeyDefinition() : base("")
        {
            ButtonEnabled = false;
        }
    }

    public class ActionKeyDefinition : SoftkeyDefinition
    {
        private readonly SessionId m_session;
        private readonly GroupCommandUIAction m_op;

        public ActionKeyDefinition(string label, SessionId session, GroupCommandUIAction op)
            : this(label, session, op, TypeButton.ButtonType.Normal) { }
        public ActionKeyDefinition(string label, SessionId session, GroupCommandUIAction op, TypeButton.ButtonType buttonType)
            : base(label)
        {
            m_session = session;
            m_op = op;
            ButtonType = buttonType;
        }

        public TypeButton.ButtonType ButtonType { get; private set; }
        public bool EnableTimedHighlight { get; set; }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            m_op?.Execute(m_session);
        }
    }

    public class CallbackKeyDefinition : SoftkeyDefinition
    {
        private readonly SoftkeyCallbackDelegate m_callback;

        public CallbackKeyDefinition(string label, SoftkeyCallbackDelegate callback) : base(label)
        {
            m_callback = callback;
        }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            m_callback?.Invoke(skIndex, Label);
        }
    }

    public class BoolKeyDefinition : SoftkeyDefinition
    {
        public enum BoolVals { OffOn, OnOff, TrueFalse }

        private readonly BooleanDataElement m_element;
        private readonly SessionId m_session;
        private readonly GroupCommandUIAction m_op;

        public BoolKeyDefinition(string label, BoolVals vals, BooleanDataElement element, SessionId session, GroupCommandUIAction op)
            : this(label, vals, element, session, op, null) { }
        public BoolKeyDefinition(string label, BoolVals vals, BooleanDataElement element, SessionId session, GroupCommandUIAction op, GroupQueryUIAction query)
            : base(label)
        {
            Vals = vals;
            m_element = element;
            m_session = session;
            m_op = op;
        }

        public BoolVals Vals { get; private set; }
        private bool Current { get { return m_element.ObjectValue is bool && (bool)m_element.ObjectValue; } }

        public override string ValueText
        {
            get
            {
                if (Vals == BoolVals.TrueFalse) return Current ? "True" : "False";
                return Current ? "On" : "Off";
            }
        }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            Apply(m_op, m_session, m_element, !Current);
        }
    }

    /// <summary>Steps an enum value to the next one on each press.</summary>
    public class EnumKeyDefinition : SoftkeyDefinition
    {
        private readonly EnumDataElement m_element;
        private readonly SessionId m_session;
        private readonly GroupCommandUIAction m_op;

        public EnumKeyDefinition(string label, EnumDataElement element, SessionId session, GroupCommandUIAction op)
            : this(label, element, session, op, null) { }
        public EnumKeyDefinition(string label, EnumDataElement element, SessionId session, GroupCommandUIAction op, GroupQueryUIAction query)
            : base(label)
        {
            m_element = element;
            m_session = session;
            m_op = op;
        }

        public override string ValueText { get { return Convert.ToString(m_element.ObjectValue, CultureInfo.InvariantCulture); } }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            Array values = ChoiceKeyDefinition.EnumValues(m_element);
            if (values.Length == 0) return;
            int i = Array.IndexOf(values, m_element.ObjectValue);
            Apply(m_op, m_session, m_element, values.GetValue((i + 1) % values.Length));
        }
    }

    /// <summary>Steps an int value through a fixed list on each press.</summary>
    public class EnumIntKeyDefinition : SoftkeyDefinition
    {
        private readonly IntDataElement m_element;
        private readonly int[] m_values;
        private readonly SessionId m_session;
        private readonly GroupCommandUIAction m_op;

        public EnumIntKeyDefinition(string label, IntDataElement element, int[] values, SessionId session, GroupCommandUIAction op, GroupQueryUIAction query)
            : base(label)
        {
            m_element = element;
            m_values = values;
            m_session = session;
            m_op = op;
        }

        public override string ValueText { get { return Convert.ToString(m_element.ObjectValue, CultureInfo.InvariantCulture); } }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            if (m_values == null || m_values.Length == 0) return;
            int i = Array.IndexOf(m_values, Convert.ToInt32(m_element.ObjectValue, CultureInfo.InvariantCulture));
            Apply(m_op, m_session, m_element, m_values[(i + 1) % m_values.Length]);
        }
    }

    /// <summary>Opens a menu of the enum's values; a value key sets it and goes back.</summary>
    public class EnumSubMenuKeyDefinition : SoftkeyDefinition
    {
        private readonly EnumDataElement m_element;
        private readonly SessionId m_session;
        private readonly GroupCommandUIAction m_op;
        private SoftkeyDefinition[] m_keys;

        public EnumSubMenuKeyDefinition(string label, EnumDataElement element, SessionId session)
            : this(label, element, session, null, null) { }
        public EnumSubMenuKeyDefinition(string label, EnumDataElement element, SessionId session, GroupCommandUIAction op, GroupQueryUIAction query)
            : base(label)
        {
            m_element = element;
            m_session = session;
            m_op = op;
        }

        public override string ValueText { get { return Convert.ToString(m_element.ObjectValue, CultureInfo.InvariantCulture); } }

        public SoftkeyDefinition[] GetEnumKeyDefs()
        {
            if (m_keys == null) m_keys = ChoiceKeyDefinition.ForValues(ChoiceKeyDefinition.EnumValues(m_element), m_element, m_session, m_op);
            return m_keys;
        }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            panel?.ShowSubMenu(ChoiceKeyDefinition.ListMenu(GetEnumKeyDefs()));
        }
    }

    /// <summary>Opens a menu of fixed int values; a value key sets it and goes back.</summary>
    public class FixedValueSubMenuKeyDefinition : SoftkeyDefinition
    {
        private readonly IntDataElement m_element;
        private readonly SoftkeyDefinition[] m_keys;

        public FixedValueSubMenuKeyDefinition(string label, int[] values, IntDataElement element, SessionId session, GroupCommandUIAction op)
            : base(label)
        {
            m_element = element;
            m_keys = ChoiceKeyDefinition.ForValues(values, element, session, op);
        }

        public override string ValueText { get { return Convert.ToString(m_element.ObjectValue, CultureInfo.InvariantCulture); } }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            panel?.ShowSubMenu(ChoiceKeyDefinition.ListMenu(m_keys));
        }
    }

    /// <summary>Opens the list of the enum's values (all, or those given as ints) as a menu.</summary>
    public class PickListKeyDefinition : SoftkeyDefinition
    {
        private readonly EnumDataElement m_element;
        private readonly int[] m_values;
        private readonly SessionId m_session;
        private readonly GroupCommandUIAction m_op;

        public PickListKeyDefinition(string label, EnumDataElement element, SessionId session, Control parent, GroupCommandUIAction op, GroupQueryUIAction query)
            : this(label, null, element, session, parent, op) { }
        public PickListKeyDefinition(string label, int[] values, EnumDataElement element, SessionId session, Control parent, GroupCommandUIAction op)
            : base(label)
        {
            m_values = values;
            m_element = element;
            m_session = session;
            Parent = parent;
            m_op = op;
        }

        public Control Parent { get; private set; }
        public override string ValueText { get { return Convert.ToString(m_element.ObjectValue, CultureInfo.InvariantCulture); } }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            Array values = ChoiceKeyDefinition.EnumValues(m_element);
            if (m_values != null && values.Length > 0)
            {
                Type t = values.GetValue(0).GetType();
                Array picked = Array.CreateInstance(t, m_values.Length);
                for (int i = 0; i < m_values.Length; i++) picked.SetValue(Enum.ToObject(t, m_values[i]), i);
                values = picked;
            }
            panel?.ShowSubMenu(ChoiceKeyDefinition.ListMenu(ChoiceKeyDefinition.ForValues(values, m_element, m_session, m_op)));
        }
    }

    /// <summary>A key whose press makes it the active entry: the entry box's value goes to its element through its op.</summary>
    public class CDFActiveEntryKeyDefinition : SoftkeyDefinition
    {
        protected CDFActiveEntryKeyDefinition(string label, DataElement element, SessionId session, GroupCommandUIAction op, GroupQueryUIAction query)
            : base(label)
        {
            Element = element;
            Session = session;
            Op = op;
            Query = query;
        }

        public DataElement Element { get; protected set; }
        public SessionId Session { get; private set; }
        public GroupCommandUIAction Op { get; private set; }
        /// <summary>Fills the element with the current value (for entry elements that are not settings).</summary>
        public GroupQueryUIAction Query { get; private set; }

        public bool IntegerStyleFormatting { get; set; }
        public EnumDataElement UnitEnumElement { get; set; }
        public StepKeyDelegate StepDelegate { get; set; }
        public RPGAcceleratorDelegate RPGAccelerator { get; set; }
        public object RPGAcceleratorUserVal { get; set; }
        public ActiveEntryCloseDelegate ActiveEntryClose { get; set; }

        public override bool TakesEntry { get { return true; } }

        public override string ValueText
        {
            get
            {
                object v = Element.ObjectValue;
                object unit = UnitEnumElement?.ObjectValue;
                if (v is double && unit is TimeUnit && (TimeUnit)unit != TimeUnit.Sec)
                    return ((double)v / ((TimeUnit)unit == TimeUnit.Hour ? 3600 : 60)).ToString("0.###", CultureInfo.InvariantCulture)
                        + ((TimeUnit)unit == TimeUnit.Hour ? " h" : " min");
                if (v is double && IntegerStyleFormatting) return ((double)v).ToString("F0", CultureInfo.InvariantCulture) + UnitSuffix;
                if (v is double && Element is FrequencyDataElement) return Engineering((double)v, "Hz");
                if (v is double && Element is TimeDataElement) return Engineering((double)v, "s");
                return Element.FormatValue() + UnitSuffix;
            }
        }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            Query?.Execute(Session);
            panel?.SetActiveEntry(this);
        }

        public override void EnterValue(string text)
        {
            SetEntry(ParseEntry(text));
        }

        /// <summary>Sets the element to an entered number through the key's op, then re-reads it.</summary>
        protected void SetEntry(double value)
        {
            Apply(Op, Session, Element, ConvertEntry(value, Element));
            Query?.Execute(Session);
        }

        /// <summary>Up/down step keys: the new value comes from StepDelegate; false when the key has none.</summary>
        public bool Step(int steps)
        {
            if (StepDelegate == null) return false;
            SetEntry(StepDelegate(CurrentNumber, steps, AcceleratorUserObject));
            return true;
        }

        protected virtual object AcceleratorUserObject { get { return RPGAcceleratorUserVal; } }

        private double CurrentNumber
        {
            get { return Element.ObjectValue == null ? 0 : Convert.ToDouble(Element.ObjectValue, CultureInfo.InvariantCulture); }
        }

        internal void OnEntryClosed()
        {
            ActiveEntryClose?.Invoke();
        }

        private string UnitSuffix
        {
            get { return UnitEnumElement == null || UnitEnumElement.ObjectValue is TimeUnit ? "" : " " + UnitEnumElement.FormatValue(); }
        }

        private static string Engineering(double v, string unit)
        {
            string[] prefixes = { "n", "u", "m", "", "k", "M", "G" };
            int p = 3;
            double a = Math.Abs(v);
            while (unit == "Hz" && p < prefixes.Length - 1 && a >= 1000) { a /= 1000; v /= 1000; p++; }
            while (p > 0 && a != 0 && a < 1) { a *= 1000; v *= 1000; p--; }
            return v.ToString("0.######", CultureInfo.InvariantCulture) + " " + prefixes[p] + unit;
        }

        /// <summary>Reads "12.5", "100 MHz", "1.5GHz", "10 ms", "-20 dBm".</summary>
        public static double ParseEntry(string text)
        {
            string s = (text ?? "").Trim();
            int end = s.Length;
            while (end > 0 && char.IsLetter(s[end - 1])) end--;
            string unit = s.Substring(end).Trim();
            double value;
            if (!double.TryParse(s.Substring(0, end).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException("Not a number: '" + text + "'");
            return value * UnitFactor(unit, text);
        }

        private static double UnitFactor(string unit, string text)
        {
            switch (unit.ToLowerInvariant())
            {
                case "": case "hz": case "s": case "sec": case "db": case "dbm": case "v": case "w": case "pct": return 1;
                case "ghz": return 1e9;
                case "mhz": return 1e6;
                case "khz": case "k": return 1e3;
                case "ms": return 1e-3;
                case "us": return 1e-6;
                case "ns": return 1e-9;
                case "min": return 60;
                case "h": return 3600;
            }
            if (unit == "G") return 1e9;
            if (unit == "M") return 1e6;
            if (unit == "m") return 1e-3;
            throw new FormatException("Unknown unit in '" + text + "'");
        }

        internal static object ConvertEntry(double value, DataElement element)
        {
            Type t = element.ObjectValue != null ? element.ObjectValue.GetType() : element.ValueType;
            if (t == typeof(int)) return (int)Math.Round(value);
            if (t == typeof(long)) return (long)Math.Round(value);
            if (t == typeof(float)) return (float)value;
            return value;
        }
    }

    public class DoubleValKeyDefinition : CDFActiveEntryKeyDefinition
    {
        public DoubleValKeyDefinition(string label, DataElement element, SessionId session, GroupCommandUIAction op,
            GroupQueryUIAction query = null, INumericStepProvider stepProvider = null)
            : base(label, element, session, op, query)
        {
        }
        public DoubleValKeyDefinition(string label, DataElement element, List<CdfListElementGroup> relatedElements, SessionId session,
            GroupCommandUIAction op, GroupQueryUIAction query, INumericStepProvider stepProvider = null)
            : base(label, element, session, op, query)
        {
        }
        public DoubleValKeyDefinition(string label, DataElement element, int minimum, int maximum, SessionId session,
            GroupCommandUIAction op, GroupQueryUIAction query)
            : base(label, element, session, op, query)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public int? Minimum { get; private set; }
        public int? Maximum { get; private set; }

        public override void EnterValue(string text)
        {
            double v = ParseEntry(text);
            if (Minimum.HasValue) v = Math.Max(Minimum.Value, Math.Min(Maximum.Value, v));
            SetEntry(v);
        }
    }

    /// <summary>A value with an auto/manual state: a press while active toggles auto, an entered value sets manual.</summary>
    public class AutoManualValueKeyDefinition : CDFActiveEntryKeyDefinition
    {
        private readonly BooleanDataElement m_autoElement;
        private readonly GroupCommandUIAction m_autoOp;

        public AutoManualValueKeyDefinition(string label, DataElement element, SessionId session, GroupCommandUIAction op, GroupQueryUIAction query,
            BooleanDataElement autoElement, GroupCommandUIAction autoOp, GroupQueryUIAction autoQuery, INumericStepProvider stepProvider = null)
            : base(label, element, session, op, query)
        {
            m_autoElement = autoElement;
            m_autoOp = autoOp;
            AnnotAutoString = "Auto";
            AnnotManualString = "Man";
        }

        public string AnnotAutoString { get; set; }
        public string AnnotManualString { get; set; }
        /// <summary>The boolean element is true for manual (e.g. "delay on") instead of auto.</summary>
        public bool InvertedAutoControl { get; set; }
        public UnitEnumUpdaterDelegate JustInTimeUnitEnumUpdater { get; set; }

        public bool IsAuto
        {
            get
            {
                bool b = m_autoElement.ObjectValue is bool && (bool)m_autoElement.ObjectValue;
                return InvertedAutoControl ? !b : b;
            }
        }

        public override string ValueText
        {
            get { return IsAuto ? DisplayText(AnnotAutoString) : DisplayText(AnnotManualString) + " " + base.ValueText; }
        }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            if (panel != null && panel.ActiveEntryKey == this) SetAuto(!IsAuto);
            UpdateUnit();
            base.OnKeyPress(skIndex, panel);
        }

        public override void EnterValue(string text)
        {
            double value = ParseEntry(text);
            if (IsAuto) SetAuto(false);
            SetEntry(value);
            UpdateUnit();
        }

        private void UpdateUnit()
        {
            if (JustInTimeUnitEnumUpdater != null && Element is DoubleDataElement && UnitEnumElement != null)
                JustInTimeUnitEnumUpdater((DoubleDataElement)Element, UnitEnumElement);
        }

        private void SetAuto(bool auto)
        {
            Apply(m_autoOp, Session, m_autoElement, InvertedAutoControl ? !auto : auto);
        }
    }

    /// <summary>One of several values of an array selected by an enum state: a press selects the state, an entry sets that value.</summary>
    public class DoubleWithEnumOnArrayValKeyDefinition : CDFActiveEntryKeyDefinition
    {
        private readonly Enum m_state;
        private readonly EnumDataElement m_stateElement;
        private readonly GroupCommandUIAction m_stateOp;

        public DoubleWithEnumOnArrayValKeyDefinition(Enum state, EnumDataElement stateElement, GroupCommandUIAction stateOp,
            IntDataElement index, string label, DoubleDataElement[] values, SessionId session, GroupCommandUIAction op,
            GroupQueryUIAction query, INumericStepProvider stepProvider, string unitLabel)
            : base(label, null, session, op, query)
        {
            m_state = state;
            m_stateElement = stateElement;
            m_stateOp = stateOp;
            Values = (DoubleDataElement[])values.Clone();
            Index = index;
            int i = Convert.ToInt32(index.ObjectValue, CultureInfo.InvariantCulture) - 1;
            Element = Values[Math.Max(0, Math.Min(Values.Length - 1, i))];
        }

        public DoubleDataElement[] Values { get; private set; }
        public IntDataElement Index { get; private set; }
        public object[] RPGAcceleratorUserVals { get; set; }

        protected override object AcceleratorUserObject
        {
            get
            {
                int i = Convert.ToInt32(Index.ObjectValue, CultureInfo.InvariantCulture) - 1;
                return RPGAcceleratorUserVals != null && i >= 0 && i < RPGAcceleratorUserVals.Length ? RPGAcceleratorUserVals[i] : RPGAcceleratorUserVal;
            }
        }
        public override bool Selected { get { return Equals(m_stateElement.ObjectValue, m_state); } }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            Apply(m_stateOp, Session, m_stateElement, m_state);
            base.OnKeyPress(skIndex, panel);
        }
    }

    /// <summary>Opens a table editor (the host's IArrayEditEntryHandler) on a list of element rows.</summary>
    public class CDFElementGroupKeyDefinition : SoftkeyDefinition
    {
        private readonly SessionId m_session;
        private readonly IArrayEditEntryHandler m_handler;
        private readonly CdfListRefreshDelegate m_refresh;

        public CDFElementGroupKeyDefinition(string label, List<CdfListElementGroup> rows, SessionId session, IArrayEditEntryHandler handler,
            bool readOnly, CdfListRefreshDelegate refresh, bool newTable, string itemName)
            : base(label)
        {
            Rows = rows;
            m_session = session;
            m_handler = handler;
            m_refresh = refresh;
            NewTable = newTable;
            ItemName = itemName;
        }

        public List<CdfListElementGroup> Rows { get; private set; }
        public bool NewTable { get; private set; }
        public string ItemName { get; private set; }

        protected override void OnKeyPress(int skIndex, SoftkeyMenu2 panel)
        {
            if (m_refresh != null) Rows = m_refresh(m_session);
            m_handler?.EditList(Label, Rows, m_session, NewTable, ItemName);
        }
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    /// <summary>The host's table editor for a list of element rows (correction tables).</summary>
    public interface IArrayEditEntryHandler
    {
        void EditList(string title, List<Agilent.Cdf.Api.UI.CdfListElementGroup> rows, SessionId session, bool newTable, string itemName);
    }
}
namespace Agilent.Cdf.Api.UI
{
    public static class SessionListActivity
    {
        public const int RegisterArmMenu = 1;
        public const int GenericManager = 2;
    }
    public static class TypeButton
    {
        public enum ButtonType { Normal, Normal2Line13Char, Normal2Line40Char, RecorderPlay, RecorderRecord, RecorderStop }
    }
}
