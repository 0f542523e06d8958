/*
 * Bundles a spec, the action to perform, a flow id tag and three flags, with every value set only
 * by the constructor because all setters are private.
 */
using System;



namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public class FeatureConArg
    {
        public GpsaSpec gpsaSpec { get; private set; }
        public FeatureConArg.Action ActionTodo { get; private set; }
        public int FlowIdTag { get; private set; }
        public bool Dirty { get; private set; }
        public bool ResetProgressCount { get; private set; }
        public bool UseHwSPM_atEOS { get; private set; }

        /// <summary>
        /// Each argument is stored unchanged; forceReset becomes ResetProgressCount and useSPM
        /// becomes UseHwSPM_atEOS.
        /// </summary>
        public FeatureConArg(GpsaSpec s, FeatureConArg.Action a, int flowIdTag, bool dirty, bool forceReset, bool useSPM)
        {
            this.gpsaSpec = s;
            this.ActionTodo = a;
            this.FlowIdTag = flowIdTag;
            this.Dirty = dirty;
            this.ResetProgressCount = forceReset;
            this.UseHwSPM_atEOS = useSPM;
        }


        /// <summary>
        /// With no explicit values, Idle is 0 and CalDataProcess is 3.
        /// </summary>
        public enum Action
        {
            Idle, DefaultMeasCycle, CompoundMeasCycle, CalDataProcess
        }

    }
}
