/*
 * Holds the sweep flow settings, with continuous sweep on and the measurement unpaused by default;
 * the constructor registers both against GpsaFlowControlSnapshot at once, so the group is complete
 * when built.
 */
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA {
    using Agilent.Cdf.Api.UI;

    public class GpsaFlowControlGroup: DataElementGroup {
        public BooleanDataElement ContinuousSweep {
            get;
            private set;
        }
        public BooleanDataElement MeasurementPaused {
			get;
			private set;
		}

        public GpsaFlowControlGroup() {
            ContinuousSweep = new BooleanDataElement(true);
            MeasurementPaused = new BooleanDataElement(false);
            Populate(typeof(GpsaFlowControlSnapshot),
                new object[] {
                    ContinuousSweep,
                    MeasurementPaused
                }
            );
        }
    }

}
