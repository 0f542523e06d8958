// Stand-in for the instrument framework: DataElements (the UI actions that run a plug-in's delegates on element values and group snapshots).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Agilent.Cdf.Api.UI.UIAdapters
{
    using Agilent.Cdf.Api;
    using Agilent.Cdf.Api.UI;

    static class DelegateCall
    {
        /// <summary>Invokes the delegate; an exception it throws comes out unwrapped.</summary>
        public static object Invoke(Delegate d, object[] args)
        {
            try
            {
                return d.DynamicInvoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Arguments for <paramref name="d"/> from the elements' values; SessionIdDataElement gives the session.</summary>
        public static object[] Arguments(Delegate d, DataElement[] elements, SessionId session)
        {
            ParameterInfo[] ps = d.Method.GetParameters();
            var args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
                DataElement e = elements != null && i < elements.Length ? elements[i] : null;
                if (e is SessionIdDataElement || (e == null && t == typeof(SessionId))) args[i] = session;
                else if (e != null) args[i] = ValueConvert.To(e.ObjectValue, t);
                else args[i] = t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            return args;
        }

        /// <summary>Writes out/ref results back to their elements.</summary>
        public static void WriteBack(Delegate d, DataElement[] elements, object[] args)
        {
            ParameterInfo[] ps = d.Method.GetParameters();
            for (int i = 0; i < ps.Length && elements != null && i < elements.Length; i++)
                if (ps[i].ParameterType.IsByRef && elements[i] != null && !(elements[i] is SessionIdDataElement))
                    elements[i].ObjectValue = args[i];
        }
    }

    /// <summary>A command that calls a handler with the values of its parameter elements.</summary>
    public class CommandUIAction
    {
        public CommandUIAction(Delegate defaultAction, Delegate handler, Delegate completionAction, params DataElement[] parameters)
        {
            DefaultAction = defaultAction;
            Handler = handler;
            CompletionAction = completionAction;
            Parameters = parameters ?? new DataElement[0];
        }

        public Delegate DefaultAction { get; }
        public Delegate Handler { get; }
        public Delegate CompletionAction { get; }
        public DataElement[] Parameters { get; }

        /// <summary>Runs the action with the elements' current values.</summary>
        public virtual bool Execute(SessionId session)
        {
            foreach (Delegate d in new[] { DefaultAction, Handler, CompletionAction })
            {
                if (d == null) continue;
                object[] args = DelegateCall.Arguments(d, Parameters, session);
                DelegateCall.Invoke(d, args);
                DelegateCall.WriteBack(d, Parameters, args);
            }
            return true;
        }
    }

    /// <summary>
    /// A command on a group: takes the group's snapshot, lets the coupling delegate
    /// (bool coupling(TSnapshot, SessionId)) adjust it, and when that returns true writes the snapshot
    /// back to the elements and calls the device action (void action(TSnapshot, SessionId)).
    /// </summary>
    public class GroupCommandUIAction : CommandUIAction
    {
        public GroupCommandUIAction(Delegate coupling, Delegate action, DataElementGroup group)
            : base(null, null, null)
        {
            Coupling = coupling;
            Action = action;
            Group = group;
        }

        public Delegate Coupling { get; }
        public Delegate Action { get; }
        public DataElementGroup Group { get; }

        /// <summary>When true the device action runs only if writing the snapshot back changed an element.</summary>
        public bool RunDeviceActionOnlyIfSomethingChanged { get; set; }

        /// <summary>Runs on the elements' current values.</summary>
        public override bool Execute(SessionId session)
        {
            return Run(session, Group, Group.GetData());
        }

        /// <summary>Runs as if <paramref name="elements"/> held <paramref name="value"/> (one element), or the
        /// items of an array <paramref name="value"/> (or a plain object[]) one per element. The elements change only if the coupling accepts.</summary>
        public bool Execute(SessionId session, DataElement[] elements, object value)
        {
            var overrides = new Dictionary<DataElement, object>();
            Array values = elements.Length > 1 || value?.GetType() == typeof(object[]) ? value as Array : null;
            for (int i = 0; i < elements.Length; i++)
            {
                object v = values != null && i < values.Length ? values.GetValue(i) : value;
                if (Group.Contains(elements[i])) overrides[elements[i]] = v;
                else elements[i].ObjectValue = v;
            }
            return Run(session, Group, Group.GetData(overrides));
        }

        /// <summary>Runs on a given snapshot of <paramref name="group"/> and writes it back to that group.</summary>
        public bool Execute(SessionId session, DataElementGroup group, object snapshot)
        {
            return Run(session, group, snapshot);
        }

        bool Run(SessionId session, DataElementGroup group, object snapshot)
        {
            if (Coupling != null && DelegateCall.Invoke(Coupling, new object[] { snapshot, session }) is bool ok && !ok)
                return false;
            bool changed = group.ApplyData(snapshot);
            if (Action != null && (changed || !RunDeviceActionOnlyIfSomethingChanged))
                DelegateCall.Invoke(Action, new object[] { snapshot, session });
            return true;
        }
    }

    /// <summary>A query that calls a handler; its return value goes to the result element, out parameters to their elements.</summary>
    public class QueryUIAction
    {
        /// <summary>No handler: the query answers the element's own value.</summary>
        public static readonly QueryUIAction Empty = new QueryUIAction(null, null);

        public QueryUIAction(Delegate handler, DataElement resultElement, params DataElement[] parameters)
        {
            Handler = handler;
            ResultElement = resultElement;
            Parameters = parameters ?? new DataElement[0];
        }

        public Delegate Handler { get; }
        public DataElement ResultElement { get; }
        public DataElement[] Parameters { get; }

        public virtual bool IsEmpty { get { return Handler == null; } }

        public virtual bool Execute(SessionId session)
        {
            if (Handler == null) return true;
            object[] args = DelegateCall.Arguments(Handler, Parameters, session);
            object r = DelegateCall.Invoke(Handler, args);
            DelegateCall.WriteBack(Handler, Parameters, args);
            if (ResultElement != null && Handler.Method.ReturnType != typeof(void)) ResultElement.ObjectValue = r;
            return true;
        }
    }

    /// <summary>A query on a group: the coupling delegate fills the group's snapshot, which is then written
    /// back to the elements (so the queried element holds the answer) and the action, if any, is called.</summary>
    public class GroupQueryUIAction : QueryUIAction
    {
        public static new readonly GroupQueryUIAction Empty = new GroupQueryUIAction(null, null, null);

        public GroupQueryUIAction(Delegate coupling, Delegate action, DataElementGroup group)
            : base(null, null)
        {
            Coupling = coupling;
            Action = action;
            Group = group;
        }

        public Delegate Coupling { get; }
        public Delegate Action { get; }
        public DataElementGroup Group { get; }

        public override bool IsEmpty { get { return Group == null; } }

        public override bool Execute(SessionId session)
        {
            if (Group == null) return true;
            object snapshot = Group.GetData();
            if (Coupling != null && DelegateCall.Invoke(Coupling, new object[] { snapshot, session }) is bool ok && !ok)
                return false;
            Group.ApplyData(snapshot);
            if (Action != null) DelegateCall.Invoke(Action, new object[] { snapshot, session });
            return true;
        }
    }
}
