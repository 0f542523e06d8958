/*
 * Registers the SCPI command and query tree for the general-purpose spectrum analyzer feature.
 * Each command path is mapped onto a change operation and a data element held by the
 * GPSA_UISupport object passed to the constructor. AddFeatureScpiToEngine does nearly all the
 * work: it adds the frequency, power, sweep, bandwidth, trigger, amplitude, radio, measurement,
 * listen, ACP, recorder, diagnostic, INITiate and trace nodes, and skips option-gated groups when
 * their Constants flags are off. It then hands marker and limit-line registration to helper
 * objects built in the constructor. A few nodes are assembled by hand so their queries can run
 * handlers in this class, and the list parameters made for block trace data are kept in a field
 * and reformatted both at registration and whenever FormatDataChanged fires.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Scpi;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Interfaces;
using MarkerScpi=Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers.Scpi;
using LimitLineScpi=Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines.Scpi;


namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
	/// <summary>
	/// Feature-level SCPI table for GPSA. It owns three helper SCPI objects (markers, general limit
	/// lines and frequency mask trigger limit lines) that share one channel and are filled in from
	/// this class's registration methods.
	/// </summary>
	public class FeatureScpi : ExplorerFeatureScpi
	{
		/// <summary>
		/// Stores the UI support first because all three helpers are built from its marker and
		/// limit-line supports. Both limit-line helpers use the same channel but different
		/// limit-line supports, so general limits and frequency-mask-trigger limits keep separate
		/// data.
		/// </summary>
		public FeatureScpi(ApplicationScpiEngine scpiChannel, GPSA_UISupport support)
		{
			m_uiSupport = support;
			m_MarkerScpi = new MarkerScpi(scpiChannel, m_uiSupport.MarkerSupport, null);
			m_LimitLineScpi = new LimitLineScpi(scpiChannel, m_uiSupport.GeneralLimitLineSupport);
			m_FmtLimitLineScpi = new LimitLineScpi(scpiChannel, m_uiSupport.FreqMaskTriggerLimitLineSupport);
		}
			
		/// <summary>
		/// Can run more than once. The block-data list is cleared and the event hookup is guarded,
		/// so a second call starts from an empty list and does not attach the handler twice. The
		/// bracketed segments in the paths below follow SCPI's optional-keyword notation.
		/// </summary>
		public override void AddFeatureScpiToEngine()
		{
			// Cleared so ListParameter objects from an earlier registration are not reformatted
			// again alongside the new ones.
			m_ListParamsForBlockData.Clear();
			// Without this guard each registration would add another handler, and
			// ModifyListParameters would then run once per attached handler on every format
			// change.
			if(!m_SubscribedToFormDataChange)
			{ // this is one-time-only subscription
				m_SubscribedToFormDataChange = true;
				FormatDataChanged += ExplorerFeatureScpi_FormatDataChanged;
			}
			
			#region ==================== COMMAND GROUP [:SENSe]:FREQuency ====================
			// Each simple node takes the path, the operation tied to setting the value, a query
			// action and the data element the parameter binds to. QueryUIAction.Empty means no
			// separate query handler is supplied for that node.
			AddSimpleCommandQueryNode(
				"[:SENSe]:FREQuency:STARt"
				, m_uiSupport.StartFreqChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.StartFrequency
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:FREQuency:STOP"
				, m_uiSupport.StopFreqChangeOp 
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.StopFrequency
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:FREQuency:CENTer"
				, m_uiSupport.CenterFreqChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.CenterFrequency
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:FREQuency:SPAN"
				, m_uiSupport.SpanFreqChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpanFrequency
				);
			// Parameterless commands take only a path and the operation to run; no data element is
			// bound.
			AddSimpleParameterlessCommand(
				"[:SENSe]:FREQuency:SPAN:FULL"
				, m_uiSupport.FullSpanOp
				);
			AddSimpleParameterlessCommand(
				"[:SENSe]:FREQuency:SPAN:ZERO"
				, m_uiSupport.ZeroSpanOp
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:FREQuency:CENTer:STEP"
				, m_uiSupport.CFStepSizeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.CentFreqStepSize
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:FREQuency:CENTer:STEP:AUTO"
				, m_uiSupport.CFStepAutoChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.CentFreqStepAuto
				);
			#endregion // [:SENSe]:FREQuency
			
			#region ==================== COMMAND GROUP [:SENSe]:POWer ====================
			AddSimpleCommandQueryNode(
				"[:SENSe]:POWer:[RF]:ATTenuation"
				, m_uiSupport.RfAttenChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.RfAttenuation
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:POWer:[RF]:ATTenuation:AUTO"
				, m_uiSupport.RfAttenAutoChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.RfAttenuationAuto
				);
			// When the preamp option flag is off, the GAIN node is not added to the tree at all.
			if(Constants.OptionPreAmpForSA)				
			{
				AddSimpleCommandQueryNode(
					"[:SENSe]:POWer:[RF]:GAIN[:STATe]"
					, m_uiSupport.PreampChangeOp
					, QueryUIAction.Empty
					, m_uiSupport.SetGroup.PreampOnState
					);
			}
			AddSimpleCommandQueryNode(
				"[:SENSe]:POWer:[RF]:EXTGain"
				, m_uiSupport.ExtGainChangeOp	
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.ExternalGain_dB
				);
            
            // ENABle and MODE both run IndepSourceModeChangeOp, so setting either element triggers
            // the same operation.
            ScpiNode indepSourceEnableNode =
                AddSimpleCommandQueryNode(
				"[:SENSe]:ISOurce:ENABle"
				, m_uiSupport.IndepSourceModeChangeOp	
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SourceControl.IndepSourceEnable
				);
			ScpiNode indepSourceModeNode =
                AddSimpleCommandQueryNode(
				"[:SENSe]:ISOurce:MODE"
				, m_uiSupport.IndepSourceModeChangeOp	
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SourceControl.IndepSourceMode
				);
			
			ScpiNode indepSourceAttenNode =
                AddSimpleCommandQueryNode(
				"[:SENSe]:ISOurce:POWer:ATTenuation"
				, m_uiSupport.DummyActionOp	
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SourceControl.IndepSourceAttenuation
				);

			ScpiNode indepSourceCwNode =
                AddSimpleCommandQueryNode(
				"[:SENSe]:ISOurce:FREQuency[:CW]"
				, m_uiSupport.DummyActionOp	
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SourceControl.IndepSourceCwFrequency
				);

			AddSimpleCommandQueryNode(
				"[:SENSe]:ISOurce:NORMalize"
				, m_uiSupport.IndepSourceNormalizeChangeOp	
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SourceControl.IndepSourceNormalizeOn
				);

            #endregion // [:SENSe]:POWer
			
			#region ==================== COMMAND GROUP [:SENSe]:SWEep ====================
			AddSimpleCommandQueryNode(
				"[:SENSe]:SWEep:TYPe"
				, m_uiSupport.SaSwpModeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SaSweepType
				);
			// MODE registers the same operation and element as TYPe, so both paths write
			// SaSweepType. CustomerVisible is cleared on this second path only.
			ScpiNode sweepModeNode =
                AddSimpleCommandQueryNode(
				"[:SENSe]:SWEep:MODE"
				, m_uiSupport.SaSwpModeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SaSweepType
				);
			sweepModeNode.CustomerVisible = false;
			
			AddSimpleCommandQueryNode(
				"[:SENSe]:SWEep:POINts"
				, m_uiSupport.NumberOfPointsChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.NumberOfPoints
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:SWEep:TIME"
				, m_uiSupport.SweeptimeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.ZspanSweepTime
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:SWEep:ACQuisition"
				, m_uiSupport.DwellFactorChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.MinimumDwellPerBin
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:SWEep:ACQuisition:AUTO"
				, m_uiSupport.AutoDwellChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.AutoDwell
				);
			#endregion // [:SENSe]:SWEep
			
			#region ==================== COMMAND GROUP [:SENSe]:BANDwidth ====================
			AddSimpleCommandQueryNode(
				"[:SENSe]:BANDwidth[:RESolution]"
				, m_uiSupport.ResBWChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.ResolutionBandwidth
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:BANDwidth[:RESolution]:AUTO"
				, m_uiSupport.ResBWAutoChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.ResolutionBandwidthAuto
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:BANDwidth:VIDeo"
				, m_uiSupport.VidBWChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.VideoBandwidth
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:BANDwidth:VIDeo:AUTO"
				, m_uiSupport.VidBWAutoChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.VideoBandwidthAuto
				);
			#endregion // [:SENSe]:BANDwidth
			
			#region ==================== COMMAND LEAVES ====================
			AddSimpleCommandQueryNode(
				"[:SENSe]:AVERage:COUNt"
				, m_uiSupport.AvgOrHoldNumberChangesOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.AvgOrHoldNumber
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:AVERage:TYPE"
				, m_uiSupport.AverageTypeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.AverageType
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:DETector:FUNCtion"
				, m_uiSupport.DetectorModeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DetectorMode
				);

		#region -- Trigger control commands --
			// Source, slope, delay and auto-trigger values all bind TriggerControl members. Delay
			// and auto-trigger each have a value node and a separate STATe node.
			AddSimpleCommandQueryNode(
				":TRIGger[:SEQuence]:SOURce"
				, m_uiSupport.TrigTypeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TriggerControl.TriggerType
				);
			AddSimpleCommandQueryNode(
				":TRIGger[:SEQuence]:SLOPe"
				, m_uiSupport.TrigSlopeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TriggerControl.TriggerSlope
				);
			AddSimpleCommandQueryNode(
				":TRIGger[:SEQuence]:DELay"
				, m_uiSupport.TriggerDelayValueChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TriggerControl.TriggerDelay
				);
			AddSimpleCommandQueryNode(
				":TRIGger[:SEQuence]:DELay:STATe"
				, m_uiSupport.TrigDelayStateChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TriggerControl.TriggerDelayOn
				);
			
			AddSimpleCommandQueryNode(
				":TRIGger[:SEQuence]:ATRigger"
				, m_uiSupport.AutoTrigTimeValueChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TriggerControl.AutoTriggerTime
				);
			AddSimpleCommandQueryNode(
				":TRIGger[:SEQuence]:ATRigger:STATe"
				, m_uiSupport.AutoTrigStateChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TriggerControl.AutoTriggerOn
				);
			
			// Unlike the other trigger nodes, video level binds FlexiTriggerLevelIO rather than a
			// SetGroup member, and it supplies its own query operation, TrigLevelQueryOp.
			AddSimpleCommandQueryNode(
				":TRIGger[:SEQuence]:VIDeo:LEVel"
				, m_uiSupport.TrigLevelChangeOp
				, m_uiSupport.TrigLevelQueryOp
				, m_uiSupport.FlexiTriggerLevelIO
				);
		#endregion // Trigger controls
		
			AddSimpleCommandQueryNode(
				"[:SENSe]:AMPLitude:SCALe"
				, m_uiSupport.AmplitudeScaleTypeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.OutputAmplitudeScale
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:AMPLitude:UNIT"
				, m_uiSupport.AmplitudeUnitChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.PresentationAmplitudeUnit
				);
		#region Normal (general) ampcor commands
			// The general, antenna and cable STATe nodes all run AmpcorGeneralStateChangeOp; only
			// the bound element differs.
			AddSimpleCommandQueryNode(
				"[:SENSe]:AMPLitude:CORRections[:STATe]"
				, m_uiSupport.AmpcorGeneralStateChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.AmplitudeCorrectionsOn
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:AMPLitude:CORRections:ANTenna[:STATe]"
				, m_uiSupport.AmpcorGeneralStateChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.AntennaAmpcorLoadEnable
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:AMPLitude:CORRections:CABLe[:STATe]"
				, m_uiSupport.AmpcorGeneralStateChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.CableAmpcorLoadEnable
				);
		#endregion
		#region Ampcor Recall/Save commands for independent CABLE and ANTENNA calibration
			// Each load and store node takes two parameters in this order: the file name element,
			// then the storage device element shared by cable and antenna. These nodes pass null
			// as the query action instead of QueryUIAction.Empty.
			DataElement[] ampcorFileParams = new DataElement[]
				{ m_uiSupport.SetGroup.TraceControl.CableCorrectionsFileName
				, m_uiSupport.SetGroup.TraceControl.CorrectionFileStorageDevice
				};
			AddSimpleCommandQueryNode(
				"MMEMory:LOAD:CABLe"
				, m_uiSupport.CableRecallOperation
				, null
				, ampcorFileParams
				);
			AddSimpleCommandQueryNode(
				"MMEMory:STORe:CABLe"
				, m_uiSupport.CableSaveOperation
				, null
				, ampcorFileParams
				);
			// A new array is built instead of overwriting the first array's entries, which leaves
			// the array already handed to the cable nodes unchanged.
			ampcorFileParams = new DataElement[]
				{ m_uiSupport.SetGroup.TraceControl.AntennaCorrectionsFileName 
				, m_uiSupport.SetGroup.TraceControl.CorrectionFileStorageDevice
				};
			AddSimpleCommandQueryNode(
				"MMEMory:LOAD:ANTenna"
				, m_uiSupport.AntennaRecallOperation
				, null
				, ampcorFileParams
				);
			AddSimpleCommandQueryNode(
				"MMEMory:STORe:ANTenna"
				, m_uiSupport.AntennaSaveOperation
				, null
				, ampcorFileParams
				);
			
			// The antenna and cable ADEX nodes are registered and then hidden by clearing
			// CustomerVisible. The same local is reused for the second node.
			ScpiNode ampcorAuxNode =
                AddSimpleCommandQueryNode(
				"[:SENSe]:AMPLitude:CORRections:ANTenna:ADEX"
				, m_uiSupport.AntennaAmpcorAuxFileDexChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.AntennaAmpcorAuxFileDex
				);
			ampcorAuxNode.CustomerVisible = false;
			ampcorAuxNode =
                AddSimpleCommandQueryNode(
				"[:SENSe]:AMPLitude:CORRections:CABle:ADEX"
				, m_uiSupport.CableAmpcorAuxFileDexChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.CableAmpcorAuxFileDex
				);
			ampcorAuxNode.CustomerVisible = false;
		#endregion
			AddSimpleCommandQueryNode(
				"[:SENSe]:RADio:STANdard[:SELect]"
				, m_uiSupport.RadioChannelStandardChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.RadioChannelStandard
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:RADio:TEUNit"
				, m_uiSupport.RadioCenterTuneEntryUnitChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.RadioCenterTuneEntryUnit
				);
			// CENTer, STARt and STOP bind the same ChannelNumberIO element and differ only in
			// their change and query operations.
			AddSimpleCommandQueryNode(
				"[:SENSe]:RADio:CHANnel:CENTer"
				, m_uiSupport.CenterChannelChangeOp
				, m_uiSupport.CenterChannelQueryOp
				, m_uiSupport.ChannelNumberIO
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:RADio:CHANnel:STARt"
				, m_uiSupport.StartChannelChangeOp
				, m_uiSupport.StartChannelQueryOp
				, m_uiSupport.ChannelNumberIO
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:RADio:CHANnel:STOP"
				, m_uiSupport.StopChannelChangeOp
				, m_uiSupport.StopChannelQueryOp
				, m_uiSupport.ChannelNumberIO
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:RADio:CHANnel:STEP"
				, m_uiSupport.DummyActionOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.RadioChannelNumberStepSize
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:RADio:CHANnel:DIRection"
				, m_uiSupport.RadioChannelDirectionChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.RadioChannelDirection
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:MEASurement:CHANnel"
				, m_uiSupport.ChannelMeasSelectChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.ChannelMeasSelect
				);
			// Interference measurement selection is registered only with the interference analyzer
			// option. The same flag gates the spectrogram group and the whole recorder and
			// playback group below.
			if (Constants.OptionInterferenceAnalyzer)
			{
				AddSimpleCommandQueryNode(
				"[:SENSe]:MEASurement:INTerference"
				, m_uiSupport.InterferenceMeasSelectChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.InterferenceMeasSelect
				);
			}
			AddSimpleCommandQueryNode(
				"[:SENSe]:MEASurement:TAListen"
				, m_uiSupport.TuneAndListenMeasSelectChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TuneAndListenMeasSelect
				);
			AddSimpleParameterlessCommand(
				"[:SENSe]:MEASurement:AOFF"
				, m_uiSupport.AllMeasOffCouplingOp
				);
			AddSimpleParameterlessCommand(
				"[:SENSe]:MEASurement:PRESet"
				, m_uiSupport.MeasPresetOp
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:CMEasurement:IBW"
				, m_uiSupport.ChpIntegrationBwChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.cpIntegratingBW
				);
			// Shares AvgOrHoldNumberChangesOp with [:SENSe]:AVERage:COUNt, so setting either
			// element runs the same operation.
			AddSimpleCommandQueryNode(
				"[:SENSe]:CMEasurement:AVERage:ENABle"
				, m_uiSupport.AvgOrHoldNumberChangesOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.chanmAvgOrHoldNumberEnable
				);
			// RRC filter on/off and its alpha value share one change operation.
			AddSimpleCommandQueryNode(
				"[:SENSe]:CMEasurement:RRCFilter"
				, m_uiSupport.ChanMeasRRCFilterChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.chanmRRCFilterOn
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:CMEasurement:RRCFilter:ALPHa"
				, m_uiSupport.ChanMeasRRCFilterChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.chanmRRCFilterAlpha
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:OBW:PPOW"
				, m_uiSupport.ObwPowerPercentageChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.obwPowerPercentage
				);
			if (Constants.OptionInterferenceAnalyzer)
			{
				AddSimpleCommandQueryNode(
				"[:SENSe]:SPECtrogram:VIEW"
				, m_uiSupport.SpectrogramViewChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpectrogramControl.SpectrogramView
				);
				AddSimpleCommandQueryNode(
				"[:SENSe]:SPECtrogram:WANGle"
				, m_uiSupport.SpectrogramWaterfallAngleChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpectrogramControl.WaterfallAngle
				);
				// Red and blue power levels share SpectrogramColorLimitsChangeOp, so changing
				// either bound runs the same operation.
				AddSimpleCommandQueryNode(
				"[:SENSe]:SPECtrogram:RPLevel"
				, m_uiSupport.SpectrogramColorLimitsChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpectrogramControl.RedPowerLevel
				);
				AddSimpleCommandQueryNode(
				"[:SENSe]:SPECtrogram:BPLevel"
				, m_uiSupport.SpectrogramColorLimitsChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpectrogramControl.BluePowerLevel
				);
				AddSimpleCommandQueryNode(
				"[:SENSe]:SPECtrogram:TMARker:STATe"
				, m_uiSupport.SpectrogramTimeMarkerStateChangeOp  
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpectrogramControl.TimeMarkerState
				);
				AddSimpleCommandQueryNode(
				"[:SENSe]:SPECtrogram:TMARker:VALue"
				, m_uiSupport.SpectrogramTimeMarkerChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpectrogramControl.TimeMkrValue
				);
				AddSimpleCommandQueryNode(
				"[:SENSe]:SPECtrogram:TMARker:DVALue"
				, m_uiSupport.SpectrogramDeltaTimeMarkerChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SpectrogramControl.DeltaTimeMkrValue
				);
			}
			#region Common listen commands
			// The tune-and-listen nodes are registered regardless of the interference analyzer
			// flag. Each binds a TnLControl member with its own change operation.
			AddSimpleCommandQueryNode(
				"[:SENSe]:TAListen:LTIMe"
				, m_uiSupport.TnLDemodListenTimeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TnLControl.ListenTime
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:TAListen:DTYPe"
				, m_uiSupport.TnLDemodTypeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TnLControl.DemodType
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:TAListen:DSTate"
				, m_uiSupport.TnLDemodOnChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TnLControl.DemodOn
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:TAListen:TFReq"
				, m_uiSupport.TnLDemodFrequencyChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TnLControl.TuneFrequency
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:TAListen:AVOLume"
				, m_uiSupport.TnLVolumeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.TnLControl.AudioVolume
				);
			#endregion
			
			#region ==================== GROUP [:ACPower] ====================
			AddSimpleCommandQueryNode(
				"[:SENSe]:ACPower:LIMit[:STATe]"
				, m_uiSupport.DummyActionOp	
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.AcpControl.EnabledOffsetLimitTest
				);
			// All five ACP offset-list nodes use ScpiAcpOffsetQueryOp for reads and bind members
			// of ScpiAcpOffsetGroup, each with its own change operation. The two limit nodes sit
			// under CALCulate even though they are grouped here with the SENSe offset lists.
			AddSimpleCommandQueryNode(
				"[:SENSe]:ACPower:OFFSet:LIST[:FREQuency]"
				, m_uiSupport.ScpiOffsetFrequenciesChangeOp
				, m_uiSupport.ScpiAcpOffsetQueryOp
				, m_uiSupport.ScpiAcpOffsetGroup.OffsetFrequencies
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:ACPower:OFFSet:LIST:STATe"
				, m_uiSupport.ScpiOffsetStatesChangeOp
				, m_uiSupport.ScpiAcpOffsetQueryOp
				, m_uiSupport.ScpiAcpOffsetGroup.OffsetStates
				);
			AddSimpleCommandQueryNode(
				"[:SENSe]:ACPower:OFFSet:LIST:BANDwidth|BWIDth[:INTegration]"
				, m_uiSupport.ScpiRefBWsChangeOp
				, m_uiSupport.ScpiAcpOffsetQueryOp
				, m_uiSupport.ScpiAcpOffsetGroup.RefBWs
				);
			AddSimpleCommandQueryNode(
				":CALCulate:ACPower:OFFSet:LIST:LIMit:POSitive[:UPPer]:DATA"
				, m_uiSupport.ScpiPosLimitsChangeOp
				, m_uiSupport.ScpiAcpOffsetQueryOp
				, m_uiSupport.ScpiAcpOffsetGroup.PositiveOffsetLimits
				);
			AddSimpleCommandQueryNode(
				":CALCulate:ACPower:OFFSet:LIST:LIMit:NEGative[:UPPer]:DATA"
				, m_uiSupport.ScpiNegLimitsChangeOp
				, m_uiSupport.ScpiAcpOffsetQueryOp
				, m_uiSupport.ScpiAcpOffsetGroup.NegativeOffsetLimits
				);
			#endregion // [:ACPower]
			#endregion // COMMAND LEAVES
		#region Recorder & Playback commands
			if (Constants.OptionInterferenceAnalyzer)
			{
				// The session anchor is looked up with an extra trailing segment appended. OPEN is
				// then attached to the returned node as a child, and that step is skipped if no
				// node comes back.
				string rsppath = ":RECPlayback:SESSion";
				ScpiNode rpSessionNode = FindOrCreateAnchor(rsppath + ":FOO");
				
			#region -- Recorder & playback name/open/new commands --
				AddSimpleCommandQueryNode(
					":RECPlayback:SESSion:SDEVice"
					, m_uiSupport.DummyActionOp
					, QueryUIAction.Empty
					, m_uiSupport.SetGroup.RecPlayControl.SessionStorageDevice
					);
				AddSimpleParameterlessCommand(
					":RECPlayback:SESSion:CLOSe"
					, m_uiSupport.RecorderCloseSessionOp
					);
				AddSimpleParameterlessCommand(
					":RECPlayback:SESSion:NEW"
					, m_uiSupport.RecorderNewSessionOp
					);

				if (rpSessionNode != null)
				{
					// Both record counts are whole numbers held in DoubleDataElements with zero
					// decimal places. The same element objects back the query action's outputs and
					// the response parameters, which is how the counts written by
					// RecorderOpenSessionQuery reach the reply.
					DoubleDataElement trcRecordsAvail = new DoubleDataElement(0.0, AccuracyFactory.Fixed(0));
					DoubleDataElement stateRecordsAvail = new DoubleDataElement(0.0, AccuracyFactory.Fixed(0));
					ScpiNumericParameter trn_ScpiParm = new ScpiNumericParameter(trcRecordsAvail);
					ScpiNumericParameter str_ScpiParm = new ScpiNumericParameter(stateRecordsAvail);
					// The session name parameter starts with an empty string element, and it is
					// the only input parameter of the OPEN query.
					StringParameter ssessionName_ScpiParm = new StringParameter(new StringDataElement(""));

					RecorderOpenSessionQueryHandler queryHandler = RecorderOpenSessionQuery;
					// The argument order matches RecorderOpenSessionQueryHandler: name in, two
					// counts out, then the session id supplied by SessionIdDataElement.Instance.
					QueryUIAction queryAction = new QueryUIAction(
						queryHandler
						, null
						, ssessionName_ScpiParm.DataElement
						, trcRecordsAvail
						, stateRecordsAvail
						, SessionIdDataElement.Instance
						);
					ScpiQuery sessionQuery = new ScpiQuery(
						new ScpiParameter[] { ssessionName_ScpiParm }
						, queryAction
						, trn_ScpiParm
						, str_ScpiParm
						);
					// OPEN is added with a null command part and sessionQuery as its query, so it
					// exists only in query form.
					rpSessionNode.AddChild(
						"OPEN"
						, null
						, sessionQuery
						);
				}
			#endregion // Recorder & playback name/open/new commands
			
				AddSimpleParameterlessCommand(
					":RECPlayback:SESSion:CARecords"
					, m_uiSupport.RecorderClearDataOp
					);
				AddSimpleCommandQueryNode(
					":RECPlayback:SESSion:TRLimit"
					, m_uiSupport.RecordingGenParmsOp
					, QueryUIAction.Empty
					, m_uiSupport.SetGroup.RecPlayControl.TraceRecordLimit
					);
				#region -- Recorder Related Property Setting/Querying (CONFig group)
				// The RTLSeconds, RTINterval, RSCLength and PTINterval nodes all bind
				// RecorderDoubleIO, and each uses its own pair of change and query operations.
				AddSimpleCommandQueryNode(
					":RECPlayback:CONFig:RTLSeconds"
					, m_uiSupport.IoRecordTimeLimitChangeOp
					, m_uiSupport.IoRecordTimeLimitQueryOp
					, m_uiSupport.RecorderDoubleIO
					);
				AddSimpleCommandQueryNode(
					":RECPlayback:CONFig:RSOurce"
					, m_uiSupport.DummyActionOp  
					, QueryUIAction.Empty
					, m_uiSupport.SetGroup.RecPlayControl.WhichTraceToRecord
					);

				AddSimpleCommandQueryNode(
					":RECPlayback:CONFig:RTINterval"
					, m_uiSupport.IoRecordTimeIntervalChangeOp
					, m_uiSupport.IoRecordTimeIntervalQueryOp
					, m_uiSupport.RecorderDoubleIO
					);

				AddSimpleCommandQueryNode(
					":RECPlayback:CONFig:RSCLength"
					, m_uiSupport.IoRecordSegmentLengthChangeOp
					, m_uiSupport.IoRecordSegmentLengthQueryOp
					, m_uiSupport.RecorderDoubleIO
					);
					
				// Shares RecordingGenParmsOp with the TRLimit node above.
				AddSimpleCommandQueryNode(
					":RECPlayback:CONFig:FMTRigger:ENABle"
					, m_uiSupport.RecordingGenParmsOp
					, QueryUIAction.Empty
					, m_uiSupport.SetGroup.RecPlayControl.EnableFreqMaskTrigger
					);
					
				AddSimpleCommandQueryNode(
					":RECPlayback:CONFig:PTINterval"
					, m_uiSupport.IoPlaybackTimeIntervalChangeOp
					, m_uiSupport.IoPlaybackTimeIntervalQueryOp
					, m_uiSupport.RecorderDoubleIO
					);
				#endregion
				#region -- Recorder and playback state machine actions --
				AddSimpleParameterlessCommand(
					":RECPlayback:ACTion:STOP"
					, m_uiSupport.RecorderStopOp
					);
				AddSimpleParameterlessCommand(
					":RECPlayback:ACTion:PLAY"
					, m_uiSupport.RecorderPlayOp
					);
				AddSimpleParameterlessCommand(
					":RECPlayback:ACTion:RECord"
					, m_uiSupport.RecorderRecordOp
					);
				// PAUSe maps to a single pause/resume operation; no separate resume command is
				// registered here.
				AddSimpleParameterlessCommand(
					":RECPlayback:ACTion:PAUSe"
					, m_uiSupport.RecorderPauseResumeOp
					);
				// The trace and state positions each have their own entry element plus change and
				// query operations, so both can be set and read.
				AddSimpleCommandQueryNode(
					":RECPlayback:ACTion:TPOSition"
					, m_uiSupport.RecorderTracePositionOp
					, m_uiSupport.RecorderTracePositionQuery
					, m_uiSupport.PlaybackTracePositionEntryElement
					);
				AddSimpleCommandQueryNode(
					":RECPlayback:ACTion:SPOSition"
					, m_uiSupport.RecorderStatePositionOp
					, m_uiSupport.RecorderStatePositionQuery
					, m_uiSupport.PlaybackStatePositionEntryElement
					);
				#endregion
			} // End of Recorder & Playback option commands
		#endregion // recorder & playback commands
		
		#region Diagnostics commands
			// Several diagnostic nodes below bind AbortActionOp or DummyActionOp as their change
			// operation, while their values are held in DiagControl elements.
			AddSimpleCommandQueryNode(
				"DIAGnostic:BANDwidth:IF"
				, m_uiSupport.IfBwChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.IFBWSelection
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:BANDwidth:SIF"
				, m_uiSupport.AbortActionOp 
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.SecondIfWidth
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:CAL:ADJust[:MODE]"
				, m_uiSupport.DiagAdjModeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.AdjustmentMode
				);
			AddSimpleParameterlessCommand(
				"DIAGnostic:CAL:ADJust:TAKE"
				, m_uiSupport.AbsorbCalDataActionOp
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:SWEep:HBANd:LOCK"
				, m_uiSupport.DummyActionOp 
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.BandLock
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:TUNE:SDODge"
				, m_uiSupport.DummyActionOp 
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.EnableSpurDodging
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:TUNE:VCOResmode"
				, m_uiSupport.AbortActionOp 
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.VCOResMode
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:ATTenuation:IF"
				, m_uiSupport.AbortActionOp 
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.IfAttenuation
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:SWEep:SIMulation[:MODE]"
				, m_uiSupport.AbortActionOp 
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.SimulationMode
				);
			// Same operation and element as [:SENSe]:SWEep:TYPe, registered again under
			// DIAGnostic.
			AddSimpleCommandQueryNode(
				"DIAGnostic:SWEep:TYPe"
				, m_uiSupport.SaSwpModeChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.SaSweepType
				);
			AddSimpleParameterlessCommand(
				"DIAGnostic:DVEC:INFO"
				, m_uiSupport.DiagDumpDspVecInfoOp
				);
			string path = "DIAGnostic:SWEep";
			// The returned anchor gets a query-only SPEed child. Its value comes from
			// SaMeasSwpTimeQuery and is held in a DoubleDataElement with six decimal places.
			ScpiNode anchor = FindOrCreateAnchor(path + ":FOO");
			if (anchor != null)
			{
				var swpTime_ScpiParm = new ScpiNumericParameter(
					new DoubleDataElement(0.0, AccuracyFactory.Fixed(6))
					);
				DblQueryHandler sw = SaMeasSwpTimeQuery;	// just to keep the line width legal below
				QueryUIAction quyTime = new QueryUIAction(sw, ((DecimalNumericParameter)swpTime_ScpiParm).DataElement, null);
				var timeQuery = new ScpiQuery(null, quyTime, swpTime_ScpiParm);
				anchor.AddChild("SPEed", null, timeQuery);	// because we are sharing "DIAG:SWE" with SA
			}
			path = "[:SENSe]:QUANtity";
			// Dev note: Only adding TACTive for GP-SA, since SA uses new QUANtity scpi
			// and doesn't need the obsolete one here.
			anchor = FindOrCreateAnchor(path + ":FOO");
			if (anchor != null)
			{
				// Both counts are held in zero-decimal DoubleDataElements that are shared between
				// the action outputs and the response parameters, so QuantActiveTracesQuery's out
				// values are what the query returns.
				DoubleDataElement currLiveTraces = new DoubleDataElement(0.0, AccuracyFactory.Fixed(0));
				DoubleDataElement currAvailTraces = new DoubleDataElement(0.0, AccuracyFactory.Fixed(0));
				var currLiveTraces_ScpiParm = new ScpiNumericParameter(currLiveTraces);
				var currAvailTraces_ScpiParm = new ScpiNumericParameter(currAvailTraces);
				ActiveTraceQuantityQueryHandler tracesHandler = QuantActiveTracesQuery;
				QueryUIAction quyTraces = new QueryUIAction(
					tracesHandler
					, null
					, currLiveTraces
					, currAvailTraces
					);
				var tracesQuery = new ScpiQuery(
					null
					, quyTraces
					, currLiveTraces_ScpiParm
					, currAvailTraces_ScpiParm
					);
				anchor.AddChild("TACTive", null, tracesQuery);
			}
			// MPARm takes an integer index followed by a five-decimal double value. These elements
			// are passed to the CommandUIAction in the same order as ValueSetDelegate's
			// parameters.
			var index_ScpiParm = new ScpiNumericParameter(
				new IntDataElement(0)
				);
			var value_ScpiParm = new ScpiNumericParameter(
				new DoubleDataElement(0.0, AccuracyFactory.Fixed(5))
				);
			string fftDiagPath = "DIAGnostic:SFFT:MPARm";
			// This anchor is looked up with the full path including MPARm. The MPARm child is then
			// attached with a command part only and no query part.
			ScpiNode mparmAnchor = FindOrCreateAnchor(fftDiagPath);
			var diagParmUIFn = new ValueSetDelegate(FFTSeqDiagControlValueSet);
			var diagParmAction = new CommandUIAction(
				null	// No default behavior
				, diagParmUIFn
				, null
				, index_ScpiParm.DataElement
				, value_ScpiParm.DataElement
				);
			var ffd_debug_msg_ScpiCommand = new ScpiCommand(
				new ScpiParameter[] { index_ScpiParm, value_ScpiParm }
				, diagParmAction
				);
			mparmAnchor.AddChild("MPARm"
				, ffd_debug_msg_ScpiCommand
				, null );
			AddSimpleCommandQueryNode(
				"DIAGnostic:CAL:COMP:GAIN"
				, m_uiSupport.DummyActionOp	// no longer used
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.SaGainCompensation
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:CAL:COMP:RF"
				, m_uiSupport.DummyActionOp	// no longer used
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.SaRfCompensation
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:CAL:COMP:IF"
				, m_uiSupport.DummyActionOp	// no longer used
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.SaIfCompensation
				);
			AddSimpleCommandQueryNode(
				"DIAGnostic:CAL:COMP:TEMP"
				, m_uiSupport.DummyActionOp	// no longer used
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.DiagControl.SaTempCompensation
				);
		#endregion
		
			#region ==================== COMMAND GROUP INITiate ====================
			// Of the three INITiate nodes, only CONTinuous carries a value, bound to
			// FlowControl.ContinuousSweep.
			AddSimpleParameterlessCommand(
				"INITiate[:IMMediate]"
				, m_uiSupport.InitImmActionOp
				);
			AddSimpleCommandQueryNode(
				"INITiate:CONTinuous"
				, m_uiSupport.ContinuousSweepChangeOp
				, QueryUIAction.Empty
				, m_uiSupport.SetGroup.FlowControl.ContinuousSweep
				);
			AddSimpleParameterlessCommand(
				"INITiate:RESTart"
				, m_uiSupport.RestartActionOp
				);
			#endregion // INITiate
			
			#region ==================== COMMAND GROUP TRACE ====================
			#region Create TRACE:Data
			string path_DATA = "TRACe:DATA";
			// The NumericSuffixDataElement is built over SelectedTraceNum, which ties the node's
			// numeric suffix to that setting. The helper then adds the data node with this class's
			// command and query handlers and returns its ListParameter.
			ScpiNode anchor_DATA = FindOrCreateAnchor(path_DATA);
			NumericSuffixDataElement nsde = new NumericSuffixDataElement(m_uiSupport.SetGroup.TraceControl.SelectedTraceNum);
			anchor_DATA.NumericSuffix = nsde;
			ListParameter listParm = TraceDataScpiHelper.AddSuffixedTraceDataNode(
				anchor_DATA
				, new TraceDataCmdDelegate(OnTraceDataCmd)
				, new TraceDataQueryDelegate(OnTraceDataQuery)
				);
			// Kept so ModifyListParameters can adjust it now, and again later from
			// ExplorerFeatureScpi_FormatDataChanged.
			m_ListParamsForBlockData.Add(listParm);
			#endregion
			// Runs only after the list parameter has been added. Calling it before the TRACe:DATA
			// node is built would leave that parameter out.
			ModifyListParameters(m_ListParamsForBlockData);
			AddSimpleCommandQueryNode(
				"TRACe:TYPE"
				, m_uiSupport.ScpiTraceStateChangeOp
				, m_uiSupport.ScpiTraceStateGetOp
				, m_uiSupport.SetGroup.TraceControl.CurrentTraceState
				);
			#region Create CALC:MEAS:DATA
			string path_MEAS = "CALCulate:MEASurement";
			// The anchor is looked up with :DATA appended, and DATA is then added under it as a
			// query-only child.
			ScpiNode anchor_MEAS = FindOrCreateAnchor(path_MEAS + ":DATA");
			if(anchor_MEAS != null)
			{
				// The list starts as a single 0.0, and its entries are constrained as doubles with
				// seven decimal places. The numeric parameter is built over that same constraints
				// element.
				ListDataElement measData_Element = new ListDataElement(
					new ListValue(0.0));
				measData_Element.ConstraintsDataElement = new DoubleDataElement(
					0.0,
					AccuracyFactory.Fixed(7)
					);
				ListParameter listParm3 = new ListParameter(
					measData_Element, new ScpiNumericParameter(
						(DoubleDataElement)measData_Element.ConstraintsDataElement));
				listParm3.EmptyListResponseEnabled = true;	// ...x, NAN, NAN, NAN, NAN, NAN
				MeasDataQueryDelegate sw = OnMeasDataQuery;		// just to keep the code width down
				QueryUIAction queryAction = new QueryUIAction(sw, listParm3.DataElement, null);
				ScpiQuery scpiQuery = new ScpiQuery(null, queryAction, listParm3);
				anchor_MEAS.AddChild(
					"DATA"
					, null				// no 'Set' part for this query
					, scpiQuery		// only supports "Get Measurement data" query
					);
			}
			#endregion
			#region Scale controls on TRACE
			// PDIVision and RPOSition pass GroupQueryUIAction.Empty. RLEVel, TOP and BOTTom
			// instead bind ScpiDoubleAmplLevelIO with their own query operations.
			AddSimpleCommandQueryNode(
				"DISPlay:WINDow:TRACe:Y:[SCALe]:PDIVision"
				, m_uiSupport.LogScalePerDivChangeOp
				, GroupQueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.ScalePerDivision_dB
				);
			AddSimpleCommandQueryNode(
				"DISPlay:WINDow:TRACe:Y:[SCALe]:RLEVel"
				, m_uiSupport.ScpiRefLevelChangeOp
				, m_uiSupport.ScpiRefLevelQueryOp
				, m_uiSupport.ScpiDoubleAmplLevelIO
				);
			AddSimpleCommandQueryNode(
				"DISPlay:WINDow:TRACe:Y:[SCALe]:RPOSition"
				, m_uiSupport.RefPositionChangeOp
				, GroupQueryUIAction.Empty
				, m_uiSupport.SetGroup.TraceControl.ReferencePosition
				);
			// TOP and BOTTom pass null as the change operation and supply only a query operation.
			AddSimpleCommandQueryNode(
				"DISPlay:WINDow:TRACe:Y:[SCALe]:TOP"
				, null
				, m_uiSupport.ScpiTopScaleQueryOp
				, m_uiSupport.ScpiDoubleAmplLevelIO
				);
			AddSimpleCommandQueryNode(
				"DISPlay:WINDow:TRACe:Y:[SCALe]:BOTTom"
				, null
				, m_uiSupport.ScpiBottomScaleQueryOp
				, m_uiSupport.ScpiDoubleAmplLevelIO
				);
			AddSimpleParameterlessCommand(
				"DISPlay:WINDow:TRACe:Y:[SCALe]:AUTO"
				, m_uiSupport.DoAutoscaleOp
				);
			#endregion // Scale controls on TRACE
			#endregion // TRACE group
		#region Add Marker Commands
			// The marker and general limit-line helpers register their full command sets on the
			// same channel. The frequency-mask-trigger helper adds only its limit data command and
			// query under the recorder FMTRigger config path.
			m_MarkerScpi.AddFeatureScpiToEngine();
		#endregion Marker commands
		#region Add Generic Limit Line Commands
			m_LimitLineScpi.AddFeatureScpiToEngine();			
		#endregion Generic Limit Line commands
		#region Add Frequency Mask Trigger Limit Line Commands
			m_FmtLimitLineScpi.AddLimitDataCommandQuery(":RECPlayback:CONFig:FMTRigger");
		#endregion Adding Freq Mask Trigger Limit Lines SCPI
		}	// end of AddFeatureScpiToEngine
		
        /// <summary>
        /// Runs on each FormatDataChanged event and reapplies formatting to the stored block-data
        /// list parameters. Because the list is cleared at the start of registration, it only
        /// touches parameters from the latest registration.
        /// </summary>
        private void ExplorerFeatureScpi_FormatDataChanged(object sender, EventArgs e)
        {
            ModifyListParameters(m_ListParamsForBlockData);
        }
		
		
		#region Handlers for Explorer Feature Related Commands
		// All command and query tables, and all handler delegates, should reside with their feature
		
		private delegate void RecorderOpenSessionQueryHandler(
			string existingSessionName
			, out double trcRecordsAvail
			, out double stateRecordsAvail
			, SessionId id);

		/// <summary>
		/// Opens the named session through the UI support, which reports trace and state record
		/// counts as ints. They are widened to double for the numeric response; for example, 12
		/// trace records and 3 state records come back as 12.0 and 3.0.
		/// </summary>
		internal void RecorderOpenSessionQuery(string existingSessionName, out double trcRecordsAvail, out double stateRecordsAvail, SessionId id)
		{
			int trn, str;
			m_uiSupport.EnableNamedSession(existingSessionName, out trn, out str, id);
			trcRecordsAvail = trn;
			stateRecordsAvail = str;
		}

		/// <summary>
		/// Matches QuantActiveTracesQuery so it can be handed to the TACTive QueryUIAction.
		/// </summary>
		private delegate void ActiveTraceQuantityQueryHandler(out double currLiveTraces, out double currAvailTraces);
		/// <summary>
		/// Counts live traces among the first NumActiveTraces entries, where any state other than
		/// Remember counts as live. Example: with 4 active traces and only trace 3 in Remember, the
		/// loop gives 3 live and 4 available. If NumActiveTraces is 0, both outputs are 0.
		/// </summary>
		internal void QuantActiveTracesQuery(out double currLiveTraces, out double currAvailTraces)
		{
			GPSA_Settings cs = m_uiSupport.CurrentSpec.Snapshot;
			int availTraces = cs.TraceControl.NumActiveTraces;
			int liveTraces = 0;
			for (int i = 0; i < availTraces; ++i)
			{
				if (cs.TraceControl.TheTraceStates[i] != TraceState.Remember) ++liveTraces;
			}
			currLiveTraces = liveTraces;
			currAvailTraces = availTraces;
		}
		/// <summary>
		/// Parameterless double query signature used for the DIAGnostic SPEed node.
		/// </summary>
		private delegate double DblQueryHandler();
		/// <summary>
		/// Returns the published sweep time result for the SPEed query.
		/// </summary>
		private double SaMeasSwpTimeQuery()
		{
			return m_uiSupport.PublishedResults.ResultSweepTime;
		}
		
		#endregion // Functional command and query handlers
		
		/// <summary>
		/// Only the general limit-line helper gets a one-time channel hookup. Neither the marker
		/// helper nor the FMT limit-line helper is called here.
		/// </summary>
		public override void AddOneTimeFeatureScpiToChannel()
		{
			m_LimitLineScpi.AddOneTimeFeatureScpiToChannel();
		}
			
		#region Scpi Query/Command Delegates for Features
		// Arguments are by-value trace number in FFT terms (1-based) and the double parm value
		private delegate void ValueSetDelegate(int	index, double value);
		/// <summary>
		/// Receives the index and value from the MPARm command and passes them straight to the FFT
		/// sequencer through the P/Invoke wrapper.
		/// </summary>
		private void FFTSeqDiagControlValueSet(int index, double value)
		{
			FFTSeqPInvoke.directiveMiscDiagParm(index,value);
			
			// Without this, the next measurement won't do the SWEEP command
			// upon which vmValidPair relies. This has to mean we can't just
			// send a block of DIAG:FFT:MPARm commands, which is unfortunate.
			m_uiSupport.ForceDirtySettingsGroup();
		}

		
		// For query on :TRACe:DATA
		private delegate ListValue TraceDataQueryDelegate(int dataID);
		// For command/set on :TRACe:DATA
		private delegate void TraceDataCmdDelegate(int dataID, ListValue data);


		/// <summary>
		/// Maps the 1-based SCPI trace number to an array index and returns that trace's
		/// presentation data in the current Y-axis unit. Example: selectedTrace 3 gives index 2,
		/// while 0 or NumTraces + 1 falls back to trace 1, index 0.
		/// </summary>
		private ListValue OnTraceDataQuery(int selectedTrace)
		{
			// if selectedTrace is out-of-range, then return data from trace 1
			if (selectedTrace < 1 || selectedTrace > Constants.NumTraces)
				selectedTrace = 1;

			// subtract one for zero-based array index from one-based SCPI view of the world
			int arrayTraceNum = selectedTrace - 1;

			double[] rawPowerDataArray = m_uiSupport.PublishedResults.GetPresentationTraceData(
				arrayTraceNum,
				m_uiSupport.CurrentSpec.Derived.PresentationYAxisUnit);

			return new ListValue(rawPowerDataArray);
		} // end of OnTraceDataQuery

		/// <summary>
		/// Converts the incoming list to a double array and assigns it as the Data of the chosen
		/// trace vector. Out-of-range trace numbers fall back to trace 1, as in the query. The
		/// conversion runs before the range check, so it happens even when the trace number is
		/// replaced.
		/// </summary>
		private void OnTraceDataCmd(int selectedTrace, ListValue listValueData)
		{
			double[] rawPowerDataArray = (double[])listValueData.ToArray();
			
			if (selectedTrace < 1 || selectedTrace > Constants.NumTraces)
				selectedTrace = 1;
			int arrayTraceNum = selectedTrace - 1;
			m_uiSupport.PublishedResults.TheTraceVecs[arrayTraceNum].Data = rawPowerDataArray;
			
		} // end of OnTraceDataCmd

		/// <summary>
		/// Returns measurement data converted to the current presentation Y-axis unit, wrapped in a
		/// ListValue for the CALCulate:MEASurement:DATA query.
		/// </summary>
		private ListValue OnMeasDataQuery()
		{
			// MEASurement quantity is a 6-element trace result...
			// The measurement of coupling step compuation, for example relies on the 
			// last two elements. This is shoehorning the general trace API to the
			// measurement API because the measurement returns a trace.
			double[] rawMeasDataArray = m_uiSupport.PublishedResults.GetPresentationMeasData(
	            m_uiSupport.CurrentSpec.Derived.PresentationYAxisUnit );
			
			return new ListValue(rawMeasDataArray);
		}

		/// <summary>
		/// Signature of the CALCulate:MEASurement:DATA query handler.
		/// </summary>
		private delegate ListValue MeasDataQueryDelegate();

		/// <summary>
		/// Source of every change operation, query operation and data element registered here; set
		/// in the constructor.
		/// </summary>
		private GPSA_UISupport m_uiSupport;

		#region Feature Scpi structures
		/// <summary>
		/// Holds the ListParameter objects that carry block trace data. It is readonly, so the same
		/// list instance is cleared and refilled on each registration.
		/// </summary>
		private readonly List<ListParameter>	m_ListParamsForBlockData
			= new List<ListParameter>();
		private MarkerScpi m_MarkerScpi;
		private LimitLineScpi m_LimitLineScpi;
		private LimitLineScpi m_FmtLimitLineScpi;
		/// <summary>
		/// Guards the FormatDataChanged subscription so it is attached only once per instance.
		/// </summary>
		private bool m_SubscribedToFormDataChange = false;
		#endregion
		#endregion // Scpi Query/Command Delegates for Features
	}
}	// namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
