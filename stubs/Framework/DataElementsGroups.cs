// Stand-in for the instrument framework: DataElements (element groups, their snapshots and the snapshot property descriptions).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Agilent.Cdf.Api.UI
{
    public delegate T2 PropertyGetMethod<T1, T2>(T1 snapshot, object[] index);
    public delegate void PropertySetMethod<T1, T2>(T1 snapshot, T2 value, object[] index);

    /// <summary>One named property of a snapshot class, read and written without reflection.</summary>
    public interface ISnapshotPropertyInfo
    {
        string Name { get; }
        Type PropertyType { get; }
        object GetValue(object snapshot);
        void SetValue(object snapshot, object value);
    }

    /// <summary>A snapshot class that lists its properties itself.</summary>
    public interface ICustomPropertyProvider
    {
        CustomPropertyHelper GetCustomPropertyHelper();
    }

    public class CustomPropertyInfo<T1, T2> : ISnapshotPropertyInfo
    {
        readonly PropertyGetMethod<T1, T2> m_get;
        readonly PropertySetMethod<T1, T2> m_set;

        public CustomPropertyInfo(string name, PropertyGetMethod<T1, T2> getMethod, PropertySetMethod<T1, T2> setMethod)
        {
            Name = name;
            m_get = getMethod;
            m_set = setMethod;
        }

        public string Name { get; }
        public Type PropertyType { get { return typeof(T2); } }
        public object GetValue(object snapshot) { return m_get((T1)snapshot, null); }
        public void SetValue(object snapshot, object value)
        {
            if (value == null && typeof(T2).IsValueType) return;
            m_set((T1)snapshot, (T2)ValueConvert.To(value, typeof(T2)), null);
        }
    }

    /// <summary>The ordered property list of a snapshot class.</summary>
    public class CustomPropertyHelper
    {
        public CustomPropertyHelper(IEnumerable<ISnapshotPropertyInfo> properties)
        {
            Properties = properties.ToArray();
        }

        public ISnapshotPropertyInfo[] Properties { get; }

        public ISnapshotPropertyInfo Find(string name)
        {
            return Properties.FirstOrDefault(p => p.Name == name);
        }

        static readonly Dictionary<Type, CustomPropertyHelper> s_byType = new Dictionary<Type, CustomPropertyHelper>();

        /// <summary>The properties of a snapshot type: its own list (ICustomPropertyProvider), else its public
        /// read/write properties in declaration order.</summary>
        public static CustomPropertyHelper For(Type snapshotType)
        {
            lock (s_byType)
            {
                CustomPropertyHelper h;
                if (s_byType.TryGetValue(snapshotType, out h)) return h;
                if (typeof(ICustomPropertyProvider).IsAssignableFrom(snapshotType))
                    h = ((ICustomPropertyProvider)Activator.CreateInstance(snapshotType)).GetCustomPropertyHelper();
                else
                    h = new CustomPropertyHelper(snapshotType
                        .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                        .OrderBy(p => p.MetadataToken)
                        .Select(p => (ISnapshotPropertyInfo)new ReflectedPropertyInfo(p)));
                s_byType[snapshotType] = h;
                return h;
            }
        }

        class ReflectedPropertyInfo : ISnapshotPropertyInfo
        {
            readonly PropertyInfo m_p;
            public ReflectedPropertyInfo(PropertyInfo p) { m_p = p; }
            public string Name { get { return m_p.Name; } }
            public Type PropertyType { get { return m_p.PropertyType; } }
            public object GetValue(object snapshot) { return m_p.GetValue(snapshot, null); }
            public void SetValue(object snapshot, object value)
            {
                if (value == null && m_p.PropertyType.IsValueType) return;
                m_p.SetValue(snapshot, ValueConvert.To(value, m_p.PropertyType), null);
            }
        }
    }

    /// <summary>A plain two-value snapshot.</summary>
    public class Snapshot<T1, T2>
    {
        public T1 Item1 { get; set; }
        public T2 Item2 { get; set; }
    }

    /// <summary>
    /// A set of data elements and sub-groups bound to a snapshot class: member i of the Populate list
    /// is the snapshot's property i. A DataElement maps to its value, a DataElementGroup to its
    /// sub-snapshot, an array of either to an array of values / sub-snapshots.
    /// </summary>
    public class DataElementGroup
    {
        object[] m_members = new object[0];
        readonly List<DataElementGroup> m_subscribed = new List<DataElementGroup>();
        int m_settingData;

        public DataElementGroup() { }

        public DataElementGroup(Type snapshotType, params object[] members)
        {
            Populate(snapshotType, members);
        }

        public Type SnapshotType { get; private set; }

        /// <summary>The elements, sub-groups and arrays given to Populate, in snapshot property order.</summary>
        public IList<object> Members { get { return Array.AsReadOnly(m_members); } }

        /// <summary>Raised after SetData changed a value, and when a sub-group raises it.</summary>
        public event EventHandler GroupChanged;

        protected void OnGroupChanged()
        {
            GroupChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Populate(Type snapshotType, params object[] members)
        {
            foreach (var g in m_subscribed) g.GroupChanged -= SubGroupChanged;
            m_subscribed.Clear();
            SnapshotType = snapshotType;
            m_members = members ?? new object[0];
            foreach (object m in m_members)
            {
                if (m is DataElementGroup g) m_subscribed.Add(g);
                else if (m is Array a) m_subscribed.AddRange(a.OfType<DataElementGroup>());
            }
            foreach (var g in m_subscribed) g.GroupChanged += SubGroupChanged;
        }

        void SubGroupChanged(object sender, EventArgs e)
        {
            if (m_settingData == 0) OnGroupChanged();
        }

        ISnapshotPropertyInfo[] Properties()
        {
            return SnapshotType == null ? new ISnapshotPropertyInfo[0] : CustomPropertyHelper.For(SnapshotType).Properties;
        }

        /// <summary>A new snapshot holding the current values.</summary>
        public virtual object GetData()
        {
            return GetData(null);
        }

        /// <summary>A new snapshot holding the current values, except that elements found in
        /// <paramref name="overrides"/> give the value stored there (normalized by the element, but not limited: the coupling applies its own range rules and writing back limits it).</summary>
        public object GetData(IDictionary<DataElement, object> overrides)
        {
            if (SnapshotType == null) return null;
            object snap = Activator.CreateInstance(SnapshotType);
            var props = Properties();
            for (int i = 0; i < props.Length && i < m_members.Length; i++)
            {
                object v;
                if (ReadMember(m_members[i], props[i].PropertyType, overrides, out v))
                    props[i].SetValue(snap, v);
            }
            return snap;
        }

        static bool ReadMember(object member, Type type, IDictionary<DataElement, object> overrides, out object value)
        {
            value = null;
            if (member is DataElement e)
            {
                object o;
                value = overrides != null && overrides.TryGetValue(e, out o) ? e.NormalizeUnlimited(o) : e.ObjectValue;
                value = ValueConvert.To(value, type);
                return true;
            }
            if (member is DataElementGroup g)
            {
                value = overrides == null ? g.GetData() : g.GetData(overrides);
                return true;
            }
            if (member is Array a && type.IsArray)
            {
                Type et = type.GetElementType();
                Array r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object v;
                    if (ReadMember(a.GetValue(i), et, overrides, out v)) r.SetValue(v, i);
                }
                value = r;
                return true;
            }
            return false;
        }

        /// <summary>Writes the snapshot's values to the elements; raises GroupChanged when one changed.</summary>
        public virtual void SetData(object snapshot)
        {
            ApplyData(snapshot);
        }

        /// <summary>SetData that tells whether any element changed.</summary>
        public bool ApplyData(object snapshot)
        {
            if (snapshot == null || SnapshotType == null) return false;
            bool changed = false;
            m_settingData++;
            try
            {
                var props = Properties();
                for (int i = 0; i < props.Length && i < m_members.Length; i++)
                    changed |= WriteMember(m_members[i], props[i].GetValue(snapshot));
            }
            finally
            {
                m_settingData--;
            }
            if (changed) OnGroupChanged();
            return changed;
        }

        static bool WriteMember(object member, object value)
        {
            if (member is DataElement e)
            {
                object before = e.ObjectValue;
                e.ObjectValue = value;
                return !Equals(before, e.ObjectValue);
            }
            if (member is DataElementGroup g)
                return value != null && g.ApplyData(value);
            if (member is Array a && value is Array v)
            {
                bool changed = false;
                for (int i = 0; i < a.Length && i < v.Length; i++)
                    changed |= WriteMember(a.GetValue(i), v.GetValue(i));
                return changed;
            }
            return false;
        }

        /// <summary>Whether the element is a member of this group or of one of its sub-groups.</summary>
        public bool Contains(DataElement element)
        {
            foreach (object m in m_members)
            {
                if (ReferenceEquals(m, element)) return true;
                if (m is DataElementGroup g && g.Contains(element)) return true;
                if (m is Array a)
                    foreach (object x in a)
                        if (ReferenceEquals(x, element) || (x is DataElementGroup xg && xg.Contains(element))) return true;
            }
            return false;
        }
    }

    /// <summary>One row of a table editor (label, the element edited in it, the action run on a change).</summary>
    public class CdfListElementGroup
    {
        public delegate int SelectedTableItemDelegate(int currentIndex);
        public delegate bool IsEnabledDelegate();

        public string label;
        public string[] label2 = new string[2];
        public bool bIsLineSeparator;
        public bool bLineCanBeDeleted;
        public bool bLineIsEnabled = true;
        public int dataTableOffset;
        public int numberOfDataColumns = 1;
        public SelectedTableItemDelegate selectedTableItem;
        public IsEnabledDelegate IsEnabled;
        public Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction commandUIAction;
        public Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction[] commandUIAction2 = new Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction[2];
        public Agilent.Cdf.Api.UI.UIAdapters.GroupCommandUIAction tableGroupCommandAction;
        public DoubleDataElement doubleDataElement;
        public DoubleDataElement[] doubleDataElement2 = new DoubleDataElement[2];
        public EnumDataElement enumDataElement;
        public StringDataElement stringDataElement;
        public Agilent.CYVOTOR.Explorer.Utility.NumericParameter numericParameter;
        public Agilent.CYVOTOR.Explorer.Utility.NumericParameter[] numericParameter2 = new Agilent.CYVOTOR.Explorer.Utility.NumericParameter[2];
        public Agilent.CYVOTOR.Explorer.Utility.EnumParameter enumParameter;
        public StringParameter stringParameter;
    }
}
