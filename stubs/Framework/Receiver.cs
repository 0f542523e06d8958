// Stand-in for the instrument framework: Receiver (the host program's part that this plug-in calls).

namespace Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer
{
    public enum AdjustmentModeEnum { ADJ_SCPI, DISABLED, FACTORY, Internal, MISTUNE, Precision, RESPONSE_COARSE, RESPONSE_FINE, TGOUT_FLATNESS, TGOUT_HARMONIC, VCO_PEG }
    public enum IFBandwidthSelection { AUTO, Auto, IF_WIDE_BW_160K, ViaVideoPanel }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public class BandsSA
    {
    }
    public class Complex
    {
    }
    public class CycleTimer
    {
    }
    public class CYVOTORBackgroundWorker<T1, T2>
    {
    }
    public enum FILiteSTATUS { FL_STATUS_EXT_REFLOCK_LOCK, FL_STATUS_EXT_REFLOCK_UNLOCK }
    public interface IFeatureController { }
    public class IncrementalResultsChangedEventArgs
    {
    }
    public enum RfTuneType { VCO }
    public class SaFeatureConSimGen
    {
    }
    public enum SAFI_QMessage { BUSY, CANCEL, ERROR, EXIT, MEAS_COMPLETE }
    public enum SaFiStatusInform { TRIGGERED, WAITING_FOR_TRIGGER }
    public class SaReceiverRfTuning
    {
    }
}
namespace Agilent.Cdf.Api
{
    public static class FFTSeqPInvoke
    {
    }
    public class SaFiConnection
    {
    }
    public class SaFiInteraction
    {
    }
    public class SaFiInteractorCargo
    {
    }
}
namespace FILiteNameSpace
{
    public class CalFileGrid
    {
    }
    public class CalGridAccess
    {
    }
    public class FILite
    {
    }
    public class FISpec
    {
        public enum AnalyzerCategory { CathySA, SA }
        public enum AverageTypeEnum { LOG_AVG, POWER_AVG }
        public enum DetectorModeEnum { AVERAGE, NEGATIVE, NORMAL, POSITIVE, SAMPLE }
        public enum MeasurementTypeEnum { FFT, SWEEP, TNL, ZERO_SPAN, ZSP }
        public enum SaIndependentSourceModeEnum { FRONT_DECOUPLED, INDEP_TRACK, NORMAL_SWEEP }
        public enum TnLDemodTypeEnum { AM, FM_Narrow, FM_Wide }
        public enum TriggerSlopeEnum { TRIG_NEG_EDGE, TRIG_POS_EDGE }
        public enum TriggerTypeEnum { FREE_RUN, TRIG_EXTERN, VIDEO }
        public enum DifFilterShapeEnum { IF_GAUSS_250_CHANNEL, IF_GAUSS_250K_CHANNEL, IF_GAUSS_25K_CHANNEL, IF_GAUSS_2P5K_CHANNEL }
    }
    public enum GridTag { DiagAnDisablePanZoom, DiagAnEnableIncrPntTrace, DiagAnTestPen, DUMP_RADIO_STANDARD_INFO, HWSUP_SPM_DISTANCETOACTION, Preselector, RFPreselector, SA_AIF_FILE_ID, SA_BW250_FILE_ID, SA_BW250k_FILE_ID, SA_BW25k_FILE_ID, SA_BW2p5k_FILE_ID, SA_DIAG_DATA_READY_COUNT, SA_DIAG_DATA_READY_MIN_MS, SA_DIAG_ENABLE_RF_TUNE_LOG, SA_DIAG_FREEZE_PLAYBACK, SA_DIAG_TNL_HANDSHAKE_PING, SA_USE_MAX_BUCKETING, SA_ZM_SOURCE19, UiDiagFeatureLevelModification }
    public class SaResultsFI
    {
    }
}
