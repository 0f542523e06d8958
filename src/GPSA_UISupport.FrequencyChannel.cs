namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
using System;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using System.Xml.XPath;

using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Interfaces;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;

using GPSA_Constants = global::Agilent.CYVOTOR.Explorer.Applications.GPSA.Constants;

public partial class GPSA_UISupport : ExplorerUISupport, Agilent.CYVOTOR.Interfaces.IApplication
{
	public bool SquelchDirtyUpdate { get; private set; }

 	///////////////////////////////////////////////////////////////////////////////
	// couplings
    
	private bool StartStopFreqChange (GPSA_Settings s, SessionId session)
	{
		// go to start-stop entry mode when you change start or stop frequency
		// but don't go there when you hit preset
		double span = s.StopFrequency - s.StartFrequency;
		// A request is refused with no change when start is not at least 10 Hz below stop, either
		// edge is outside the instrument range, or the span exceeds the maximum. Radio band edges
		// therefore never get clamped here; they are simply dropped.
		if ((s.StartFrequency >= s.StopFrequency - 10) || (s.StartFrequency < (Constants.SaMinFreq)) || (s.StopFrequency > (Constants.SaMaxFreq)) || (span > Constants.SaMaxSpan)) {
			return false;
		}
		s.IsInStartStopEntryMode = true;
		s.SpanFrequency = span;
		s.CenterFrequency = (s.StopFrequency + s.StartFrequency) / 2.0;
		
		return commonFreqChangeCouplings (s, session);
	}
	private bool StartFreqChange (GPSA_Settings s, SessionId session)
	{
		if (FrozenForPlayback (s, session)) {
			return false;
		}
		s.IsInStartStopEntryMode = true;
		double minBumpSpan, minNonZspanSpan;
		GetMinSpanParms (s, out minBumpSpan, out minNonZspanSpan);
		var isAtZerospan = DerivedCoupling.IsZerospanMode;
		if (s.StartFrequency > (Constants.SaMaxFreq)) {
			PublishSCPIOnly (session, StatusSeverity.Warning, AppError.ValueOutofRange);
			// When start is above the range, both edges are set to the maximum. Outside zero span,
			// start is then pulled down by the minimum span so that start stays below stop.
			s.StopFrequency = (Constants.SaMaxFreq);
			s.StartFrequency = (Constants.SaMaxFreq);
			if (!isAtZerospan) {
				s.StartFrequency -= minBumpSpan;
			}
		} else if (s.StartFrequency < (Constants.SaMinFreq)) {
			PublishSCPIOnly (session, StatusSeverity.Warning, AppError.ValueOutofRange);
			s.StartFrequency = (Constants.SaMinFreq);
		} else if (s.StartFrequency >= s.StopFrequency) {
			// Stop is pushed up to keep at least the minimum span, or to equal start in zero span,
			// and is then capped at the top of the range.
			s.StopFrequency = s.StartFrequency + (isAtZerospan ? 0.0 : minBumpSpan);
			if (s.StopFrequency > (Constants.SaMaxFreq)) {
				s.StopFrequency = (Constants.SaMaxFreq);
			}
		}
		var span = s.StopFrequency - s.StartFrequency;
		// The zero-span state is recomputed from the clamped edges. The clamps above may have
		// collapsed start and stop onto the same frequency, for example both at SaMaxFreq while in
		// zero span.
		isAtZerospan = span <= 0;
		// Stop is limited and start is kept, because start is the value the user entered.
		if (span > Constants.SaMaxSpan) {		// limit the span, maintain start
			span = (Constants.SaMaxSpan);
			s.StopFrequency = s.StartFrequency + span;
		} else if (!isAtZerospan && span < minNonZspanSpan) {	// stay out of zero span
			span = minNonZspanSpan;
			s.StopFrequency = s.StartFrequency + span;
		}
		s.SpanFrequency = span;
		s.CenterFrequency = (s.StopFrequency + s.StartFrequency) / 2.0;
		m_mostRecentFreqParmUpdate = s.StartFrequency;
		
		return commonFreqChangeCouplings (s, session);
	}
	private bool commonFreqChangeCouplings (GPSA_Settings s, SessionId session)
	{
		// Zero span is checked first because the later couplings, such as CF step and RBW, may
		// read DerivedCoupling.IsZerospanMode.
		if (checkCoupleZerospan (s)) {
			updateMarkerXAxis (s, null, session);
		}

		checkCoupleCFStep (s);
		checkCoupleResBwAndSweepType (s, session);
		checkCoupleVidBw (s);
		checkCoupleMinimumDwell (s);
		CheckDeactivateSourceNormalization (s);
		
		// no coupling required for 5 ch pwr and acp channel power, but acp span default spacing is a function of the channel spacing
		return ComponentNotifyHelper (s, session, true);
	}
	private void coupleMeasDependentFreqControl (GPSA_Settings s, SessionId session)
	{
		// if we changed spans or cf, need to change channel spacing defaults (except maybe occ bw)
		// if lir, have to also change freq rate and ref power coupling
		// if in obw, have to change ref power and analysis bw
		if (DerivedCoupling.IsMeasurement (SaDerivedMeasSelect.AdjacentChannelPower)) {
			CheckSetAcpSpan (s, session);
		}
	}
	private bool checkCoupleZerospan (GPSA_Settings s)
	{
		var oldIsZerospanMode = DerivedCoupling.IsZerospanMode;
		// Zero span means an exact 0.0 span. The return value reports whether the mode changed, so
		// the marker X axis switches between time and frequency only on a transition.
		DerivedCoupling.IsZerospanMode = (0.0 == s.SpanFrequency);
		return (oldIsZerospanMode != DerivedCoupling.IsZerospanMode);
	}
	private void updateMarkerXAxis (GPSA_Settings s, MarkerCollectionSnapshot mkrsnap, SessionId session)
	{
		var isAtZerospan = DerivedCoupling.IsZerospanMode;
		var axisUnits = isAtZerospan ? FlexiXUnitEnum.MakerFlexiXUnitTime : FlexiXUnitEnum.MakerFlexiXUnitFreq;
		// A marker snapshot takes priority. Without one, the group is updated through the session.
		// If both are null, nothing is updated.
		if (mkrsnap != null) {
			mkrsnap.VarXUnitEnum = axisUnits;
		} else if (session != null) {
			MarkerSupport.UpdateGroupXUnitEnum (axisUnits, session);
		}
	}
	private bool StopFreqChange (GPSA_Settings s, SessionId session)
	{
		if (FrozenForPlayback (s, session)) {
			return false;
		}
		s.IsInStartStopEntryMode = true;
		double minBumpSpan, minNonZspanSpan;
		GetMinSpanParms (s, out minBumpSpan, out minNonZspanSpan);
		var isAtZerospan = DerivedCoupling.IsZerospanMode;
		if (s.StopFrequency < (Constants.SaMinFreq)) {
			PublishSCPIOnly (session, StatusSeverity.Warning, AppError.ValueOutofRange);
			s.StartFrequency = (Constants.SaMinFreq);
			s.StopFrequency = (Constants.SaMinFreq);
			if (!isAtZerospan) {
				s.StopFrequency += minBumpSpan;
			}
		} else if (s.StopFrequency > (Constants.SaMaxFreq)) {
			PublishSCPIOnly (session, StatusSeverity.Warning, AppError.ValueOutofRange);
			s.StopFrequency = (Constants.SaMaxFreq);
		} else if (s.StopFrequency <= s.StartFrequency) {
			// Start is pulled down below stop and floored at the bottom of the range. In zero span
			// the two edges are made equal.
			s.StartFrequency = s.StopFrequency - (isAtZerospan ? 0.0 : minBumpSpan);
			if (s.StartFrequency < (Constants.SaMinFreq)) {
				s.StartFrequency = (Constants.SaMinFreq);
			}
		}
		var span = s.StopFrequency - s.StartFrequency;
		isAtZerospan = span <= 0;
		// This mirrors StartFreqChange. Here stop is the entered value and is kept, so start moves
		// instead.
		if (span > Constants.SaMaxSpan) {
			span = (Constants.SaMaxSpan);
			s.StartFrequency = s.StopFrequency - span;
		} else if (!isAtZerospan && span < minNonZspanSpan) {
			span = minNonZspanSpan;
			s.StartFrequency = s.StopFrequency - span;
		}
		s.SpanFrequency = span;
		s.CenterFrequency = (s.StopFrequency + s.StartFrequency) / 2.0;
		m_mostRecentFreqParmUpdate = s.StopFrequency;

		return commonFreqChangeCouplings (s, session);
	}

	///////////////////////////////////////////////////////////////////////////////
	// if in freq change op (like analog drags), use the fast mechanisms to avoid
	// constantly restarting the worker thread
	
	private bool CanDoFastCoupling (GPSA_FastFreqGroupSnapshot ss)
	{
		GpsaFlowControlSnapshot ctrl = ss.FlowControl;
		// Fast coupling needs continuous, unpaused, free-run sweeping that is not slow and has no
		// pending dirty status. If any of these fails, FastFreqChange uses the normal change
		// operations instead.
		return ctrl.ContinuousSweep && !ctrl.MeasurementPaused && ss.TriggerType == TriggerTypeEnum.Freerun && !m_controller.isSlowSweep() && !dirtyStatusForRun(false);
	}
	
	/// <summary>
	/// Used during drags. When fast coupling is allowed, the couplings run directly on the cached
	/// snapshot and the slower settings-group write is postponed. Otherwise the value goes through
	/// the normal change operation. Either way, the active-function value is replaced with the
	/// value the couplings settled on.
	/// </summary>
	private bool FastFreqChange (WhichFreqParm whichParm, GPSA_FastFreqGroupSnapshot s, SessionId session)
	{
		var retval = true;
		if (CanDoFastCoupling (s)) {
			// The dirty-count bump is suppressed only while the couplings run, so each drag step
			// does not count as a new measurement spec. It is cleared before the delayed update is
			// armed.
			m_squelchDirtyBump = true;
			switch (whichParm) {
				case WhichFreqParm.wfpCENTER: {
					CurrentSpec.Snapshot.CenterFrequency = s.theActiveFuncFrequency;
					retval = CenterFreqChange (CurrentSpec.Snapshot, session); 
					s.theActiveFuncFrequency = CurrentSpec.Snapshot.CenterFrequency;
					break;
				}
				case WhichFreqParm.wfpSPAN: {
					CurrentSpec.Snapshot.SpanFrequency = s.theActiveFuncFrequency;
					retval = SpanFreqChange (CurrentSpec.Snapshot, session);
					s.theActiveFuncFrequency = CurrentSpec.Snapshot.SpanFrequency;
					break;
				}
				case WhichFreqParm.wfpSTART: {
					CurrentSpec.Snapshot.StartFrequency = s.theActiveFuncFrequency;
					retval = StartFreqChange (CurrentSpec.Snapshot, session);
					s.theActiveFuncFrequency = CurrentSpec.Snapshot.StartFrequency;
					break;
				}
				case WhichFreqParm.wfpSTOP: {
					CurrentSpec.Snapshot.StopFrequency = s.theActiveFuncFrequency;
					retval = StopFreqChange (CurrentSpec.Snapshot, session);
					s.theActiveFuncFrequency = CurrentSpec.Snapshot.StopFrequency;
					break;
				}
			}
			m_squelchDirtyBump = false;
			// The rebuild is deferred to the next work cycle instead of restarting the worker on
			// every drag step.
			m_needRestartNextWorkCycle = true;			// invoke a rebuild when the browser pulls the raw data status
			CommonDelayedFreqUpdate ();
			// retval is ignored for fast freq opertions
		} else {
			// not fast ok, so switch back to normmal cache update op
			switch (whichParm) {
				case WhichFreqParm.wfpCENTER: {
					CenterFreqChangeOp.Execute (session, new DataElement[]{SetGroup.CenterFrequency}, new object[]{s.theActiveFuncFrequency});
					break;
				}
				case WhichFreqParm.wfpSPAN: {
					SpanFreqChangeOp.Execute (session, new DataElement[]{SetGroup.SpanFrequency}, new object[]{s.theActiveFuncFrequency});
					break;
				}
				case WhichFreqParm.wfpSTART: {
					StartFreqChangeOp.Execute (session, new DataElement[]{SetGroup.StartFrequency}, new object[]{s.theActiveFuncFrequency});
					break;
				}
				case WhichFreqParm.wfpSTOP: {
					StopFreqChangeOp.Execute (session, new DataElement[]{SetGroup.StopFrequency}, new object[]{s.theActiveFuncFrequency});
					break;
				}
			}
			// Only the slow path reads the value back from m_mostRecentFreqParmUpdate. Each
			// coupling method sets this field to the parameter it just clamped, so the entry field
			// shows the limited value and not the raw drag value.
			s.theActiveFuncFrequency = m_mostRecentFreqParmUpdate;
			// returned retval is ignored
		}
		return retval;
	}
	
	
	private bool FastStartFreqChange (GPSA_FastFreqGroupSnapshot s, SessionId session)
	{
		bool retval = FastFreqChange (WhichFreqParm.wfpSTART, s, session);
		return retval;
	}
	
	private bool FastStopFreqChange (GPSA_FastFreqGroupSnapshot s, SessionId session)
	{
		bool retval = FastFreqChange (WhichFreqParm.wfpSTOP, s, session);
		return retval;
	}
	
	private bool FastSpanFreqChange (GPSA_FastFreqGroupSnapshot s, SessionId session)
	{
		bool retval = FastFreqChange (WhichFreqParm.wfpSPAN, s, session);
		return retval;
	}
	
	private bool FastCenterFreqChange (GPSA_FastFreqGroupSnapshot s, SessionId session)
	{
		bool retval = FastFreqChange (WhichFreqParm.wfpCENTER, s, session);
		return retval;
	}
	
	// Do a slight delay after setting either the settings group, even for freq change inheritance, and the marker group for better response but
	// mostly to cut flashing on small view workspaces
	
	private void CommonDelayedFreqUpdate ()
	{
		// the hint to dirty has to get through first
		ForceDirtyWorkerFlush ();
		// The timer is created lazily, once. It is a Windows Forms timer, so Tick runs on the UI
		// thread that owns it.
		if (m_DelaySettingsUpdateTimer == null) {
			m_DelaySettingsUpdateTimer = new System.Windows.Forms.Timer ();
			m_DelaySettingsUpdateTimer.Interval = 500;
			m_DelaySettingsUpdateTimer.Tick += new EventHandler (DelayedReaction);
		}
		// Disabling and then re-enabling restarts the 500 ms interval. A continuous drag therefore
		// keeps pushing the write back until input pauses for half a second.
		if (m_DelaySettingsUpdateTimer.Enabled) {
			m_DelaySettingsUpdateTimer.Enabled = false;
		}
		m_DelaySettingsUpdateTimer.Enabled = true;
		// This flag lets ActiveEntryClose flush an update that is still waiting, so the final
		// value is not lost when the entry closes before the timer fires.
		m_delayedReactionPending = true;
	}
	private void DelayedReaction (Object sender, EventArgs e)
	{
		m_delayedReactionPending = false;
		m_DelaySettingsUpdateTimer.Enabled = false;
		// The settings-group writes below carry values the couplings have already applied.
		// SquelchDirtyUpdate marks them so they are not treated as a fresh change. It is set only
		// around these two writes.
		SquelchDirtyUpdate = true;
		// Markers are written before settings, in this fixed order. Both come from the cached
		// snapshots that the fast path changed.
		MarkerSetGroup.SetData (MarkerSupport.CurrentCacheMarkerSnapshot);
		SetGroup.SetData (CurrentSpec.Snapshot);
		SquelchDirtyUpdate = false;
	}
	public void ActiveEntryClose ()
	{
		if (m_delayedReactionPending) {
			// This is a synchronous flush with null sender and args. DelayedReaction does not use
			// either argument.
			DelayedReaction (null, null);
		}
	}
	
	// set the freq parameters (also called by drag freq change)
	
	private bool CenterFreqChange (GPSA_Settings s, SessionId session)
	{
		if (FrozenForPlayback (s, session)) {
			return false;
		}
		s.IsInStartStopEntryMode = false;
		var isAtZerospan = DerivedCoupling.IsZerospanMode;
		double minBumpSpan, minNonZspanSpan;
		GetMinSpanParms (s, out minBumpSpan, out minNonZspanSpan);
		// The allowed centre range is shrunk by half the minimum span, so a minimum-width span
		// still fits within the instrument limits.
		var maxcenter = (Constants.SaMaxFreq) - minBumpSpan/2.0;
		var mincenter = (Constants.SaMinFreq) + minBumpSpan/2.0;
		if (s.CenterFrequency > maxcenter) {
			s.CenterFrequency = maxcenter;
			// When the centre was clamped, the span is reduced to the minimum outside zero span,
			// because no wider span would fit at the edge.
			if (!isAtZerospan) {
				s.SpanFrequency = minBumpSpan;
			}
		} else if (s.CenterFrequency < mincenter) {
			s.CenterFrequency = mincenter;
			if (!isAtZerospan) {
				s.SpanFrequency = minBumpSpan;
			}
		}
		var halfspan = s.SpanFrequency/2.0;
		var startfreq = s.CenterFrequency - halfspan;
		// The span is shrunk symmetrically around the centre instead of moving the centre. For
		// example, a centre 1 MHz above SaMinFreq with a 10 MHz span ends up with a 2 MHz span.
		if (startfreq < (Constants.SaMinFreq)) {
			halfspan = s.CenterFrequency - (Constants.SaMinFreq);
			s.SpanFrequency = halfspan * 2.0;
		}
		var stopfreq = s.CenterFrequency + halfspan;
		if (stopfreq > (Constants.SaMaxFreq)) {
			halfspan = (Constants.SaMaxFreq) - s.CenterFrequency;
			s.SpanFrequency = halfspan * 2.0;
		}
		// This can widen the span again after the edge trims. Start and stop are derived from the
		// final span afterwards.
		if (!isAtZerospan && s.SpanFrequency < minNonZspanSpan) {
			s.SpanFrequency = minNonZspanSpan;
		}
		s.StartFrequency = s.CenterFrequency - s.SpanFrequency/2.0;
		s.StopFrequency = s.StartFrequency + s.SpanFrequency;
		m_mostRecentFreqParmUpdate = s.CenterFrequency;

		return commonFreqChangeCouplings (s, session);
	}
	private bool SpanFreqChange (GPSA_Settings s, SessionId session)
	{
		if (FrozenForPlayback (s, session)) {
			return false;
		}
		return DoSpanFreqChange (s, session, true);
	}
	private bool FullSpanCoupling (GPSA_Settings s, SessionId session)
	{
		s.SpanFrequency = Constants.SaMaxSpan;
		s.CenterFrequency = Constants.SaNominalCF;
		return SpanFreqChange (s, session);
	}
	private bool ZeroSpanCoupling (GPSA_Settings s, SessionId session)
	{
		// Zero span is refused during channel power and ACP, which need a frequency sweep.
		if (s.ChannelMeasSelect == SaChannelMeasSelect.ChannelPower || s.ChannelMeasSelect == SaChannelMeasSelect.AdjacentChannelPower) {
			return false;
		}
		s.SpanFrequency = 0.0;
		return SpanFreqChange (s, session);
	}
	private bool DoSpanFreqChange (GPSA_Settings s, SessionId session, bool isaDirectChange)
	{
		// not checking playback "frozen" test because the derived values will have been pulled in, if
		// running a playback already
		bool inmeasmode = IsSomeChannelMeas (s);
		if (isaDirectChange || inmeasmode) {
			s.IsInStartStopEntryMode = false;
		}
		double minBumpSpan, minNonZspanSpan;
		GetMinSpanParms (s, out minBumpSpan, out minNonZspanSpan);
		// rule: in channel meas type, don't allow span less than the selected channel spacing
		if (inmeasmode && s.SpanFrequency < minNonZspanSpan) {
			s.SpanFrequency = minNonZspanSpan;
		}
		if (s.SpanFrequency < 0.0) {
			PublishSCPIOnly (session, StatusSeverity.Warning, AppError.ValueOutofRange);
			s.SpanFrequency = 0.0;
		} else if (s.SpanFrequency > 0.0 && s.SpanFrequency < minNonZspanSpan) {
			s.SpanFrequency = minNonZspanSpan;
		}
		// An over-range span is taken to mean full span, so the centre is reset to the nominal
		// full-span centre.
		if (s.SpanFrequency > Constants.SaMaxSpan) {
			s.SpanFrequency = Constants.SaMaxSpan;
			s.CenterFrequency = Constants.SaNominalCF;
		}
		// keep the bw in frequency range
		double low = s.CenterFrequency - s.SpanFrequency/2.0;
		double high = low + s.SpanFrequency;
		// The span is kept and the centre is moved to bring both edges inside the range. This is
		// the opposite of CenterFreqChange, which keeps the centre and shrinks the span.
		if (low < Constants.SaMinFreq) {
			s.CenterFrequency = (Constants.SaMinFreq) + s.SpanFrequency/2.0;
		} else if (high > Constants.SaMaxFreq) {
			s.CenterFrequency = (Constants.SaMaxFreq) - s.SpanFrequency/2.0;
		}
		s.StartFrequency = s.CenterFrequency - s.SpanFrequency/2.0;
		s.StopFrequency = s.StartFrequency + s.SpanFrequency;
		m_mostRecentFreqParmUpdate = s.SpanFrequency;
		// Coupling calls pass false here, so only a user span change turns off channel-power
		// integration-bandwidth tracking.
		if (isaDirectChange && DerivedCoupling.IsMeasurement (SaDerivedMeasSelect.ChannelPower)) {
			// for a real control change (not coupling), do as told: turn off ibw coupling to span
			DerivedCoupling.ChpSpanIbwTrackingOn = false;
		}
		

		return commonFreqChangeCouplings (s, session);
	}
	
	private bool IsSomeRadioStandard (GPSA_Settings s)
	{
		return (s.RadioChannelStandard != SaRadioChannelStandard.None);
	}
	private bool IsNoRadioStandard (GPSA_Settings s)
	{
		return (s.RadioChannelStandard == SaRadioChannelStandard.None);
	}
	private bool IsSomeChannelMeas (GPSA_Settings s)
	{
		return (s.ChannelMeasSelect != SaChannelMeasSelect.None);
	}
	private bool IsInChannelTuneMode (GPSA_Settings s)
	{
		return (s.RadioCenterTuneEntryUnit == SaRadioCenterTuneEntryUnit.Channel);
	}
	
	private bool RadioChannelStandardChange (GPSA_Settings s, SessionId session)
	{
		bool retval = true;
		// Radio parameters are updated before any branch. Every coupling below, and the channel
		// queries, read them from DerivedCoupling.
		DerivedCoupling.RadioParms = RadioStandardParms.SpecifyRadioStandard (s.RadioChannelStandard);
		if (IsNoRadioStandard (s)) {
			s.RadioCenterTuneEntryUnit = SaRadioCenterTuneEntryUnit.Frequency;
			s.chanmRRCFilterOn = false;
		} else {
			DerivedCoupling.ChpSpanIbwTrackingOn = true;
			if (!IsSomeChannelMeas (s)) {
				// During playback the frequencies are left as stored, but the radio standard
				// itself is still recorded.
				if (NotFrozenForPlayback (s)) {
					if (s.RadioCenterTuneEntryUnit == SaRadioCenterTuneEntryUnit.Frequency) {
						RadioStandardParms rs = DerivedCoupling.RadioParms;
						s.StartFrequency = rs.FreqBandStart;
						s.StopFrequency = rs.FreqBandStop;
						retval = StartStopFreqChange (s, session);
					} else {
						retval = RadioChannelSyncPerStartStop (s, session, true);
					}
				}
				// else change channel change while running, not pulling anything from stored value
			} else {
				// in a measurement
				// set channelmeas->IBW from radio standard parms
				s.cpIntegratingBW = DerivedCoupling.RadioParms.FreqChannelBW;
				if (s.ChannelMeasSelect == SaChannelMeasSelect.AdjacentChannelPower) {
					SetAcpSpecific (s.AcpControl, DerivedCoupling.RadioParms);
					if (DerivedCoupling.RadioParms.AcpRrcFilterAlpha > 0.0) {
						s.chanmRRCFilterOn = true;
						s.chanmRRCFilterAlpha = DerivedCoupling.RadioParms.AcpRrcFilterAlpha;
					} else {
						s.chanmRRCFilterOn = false;
					}
				} else {
					s.chanmRRCFilterOn = false;
				}
				// may have changed couplings, so move them
				ChpIntegrationBwChange (s, session);
				if (NotFrozenForPlayback (s)) {
					if (DerivedCoupling.IsMeasurement (SaDerivedMeasSelect.OccupiedBW)) {
						s.SpanFrequency = DerivedCoupling.RadioParms.FreqSpanOBW;
						DoSpanFreqChange (s, session, false);
					}
					if (IsInChannelTuneMode (s)) {
						retval = RadioChannelSyncPerCF (s, session);
					}
				}
				// else radio standard change while running, no replay coupling
			}
		}
		return retval;
	}
	private bool RadioCenterTuneEntryUnitChange (GPSA_Settings s, SessionId session)
	{
		if (IsInChannelTuneMode (s)) {
			if (IsSomeChannelMeas (s)) {
				RadioChannelSyncPerCF (s, session);
			} else {
				RadioChannelSyncPerStartStop (s, session, false);
			}
		} else {
			// the fancy channel-to-freq parms are not transferred, frequency, span remains the same
		}
		return true;
	}
	private bool RadioChannelSyncPerCF (GPSA_Settings s, SessionId session)
	{
		bool retval = true;
		if (NotFrozenForPlayback (s) && IsSomeRadioStandard (s) && IsInChannelTuneMode (s)) {
			// convert the tuning frequency to a nearest channel number
			double normFreq = 0.0;
			DerivedCoupling.RadioParms.CoupleFindNearestChannel (s.CenterFrequency, s.RadioChannelDirection, out normFreq);
			s.CenterFrequency = normFreq;
			retval = CenterFreqChange (s, session);
		}
		// else couple didn't happen, but need to retain new potential channel in radio parms setting
		return retval;
	}
	private bool RadioChannelSyncPerStartStop (GPSA_Settings s, SessionId session, bool forceFullBand)
	{
		bool retval = true;
		if (NotFrozenForPlayback (s) && IsSomeRadioStandard (s) && IsInChannelTuneMode (s)) {
			// convert the tuning frequency to a nearest channel number
			RadioStandardParms rs = DerivedCoupling.RadioParms;
			if (forceFullBand) {
				s.StartFrequency = rs.FreqBandStart;
				s.StopFrequency = rs.FreqBandStop;
			}
			double normFreq = 0.0;
			// The band edges lie half a channel outside the first and last channel centres. Each
			// edge is moved inward by half a channel, snapped to the nearest channel, and then
			// moved back out.
			double channOffset = rs.FreqChannelSpacing/2.0;
			// nearist freq near start
			double checkFreq = s.StartFrequency + channOffset;
			rs.CoupleFindNearestChannel (checkFreq, s.RadioChannelDirection, out normFreq);
			s.StartFrequency = normFreq - channOffset;
			// nearist freq near stop
			checkFreq = s.StopFrequency - channOffset;
			rs.CoupleFindNearestChannel (checkFreq, s.RadioChannelDirection, out normFreq);
			s.StopFrequency = normFreq + channOffset;
			retval = StartStopFreqChange (s, session);
		}
		// else couple didn't happen, but need to retain new potential channel in radio parms setting
		return retval;
	}
	private bool RadioChannelDirectionChange (GPSA_Settings s, SessionId session)
	{
		bool retval = true;
		if (NotFrozenForPlayback (s) && IsSomeRadioStandard (s) && IsInChannelTuneMode (s)) {
			RadioStandardParms rs = DerivedCoupling.RadioParms;
			
			if (IsSomeChannelMeas (s)) {
				double normFreq = 0.0;
				SaRadioChannelDirection oldDir;
				// The current centre is first resolved to a channel number. That number is then
				// re-entered in the new direction, so the channel number stays the same and only
				// its frequency changes.
				int thisChanNum = rs.CoupleFindNearestChannelAndDirection (s.CenterFrequency, out normFreq, out oldDir);
				thisChanNum = rs.CoupleChannelEntry (thisChanNum, s.RadioChannelDirection, out normFreq);
				s.CenterFrequency = normFreq;
				retval = CenterFreqChange (s, session);
			} else {
				// reinterpret current center freq with direction change
				double freqOffset = rs.FreqDownlinkChannelOffset;
				// The downlink offset is negated for uplink, so switching direction shifts the
				// current frequencies across to the other link's channels before they are snapped.
				if (s.RadioChannelDirection == SaRadioChannelDirection.Uplink) {
					freqOffset *= -1.0;
				}
				if (s.IsInStartStopEntryMode) {
					s.StartFrequency += freqOffset;	// other function will know which direction to TrimFrequency
					s.StopFrequency += freqOffset;
					retval = RadioChannelSyncPerStartStop (s, session, false);
				} else {
					s.CenterFrequency += freqOffset;
					retval = RadioChannelSyncPerCF (s, session);
				}
			}
		}
		// else couple didn't happen, but need to retain new potential channel in radio parms setting
		return retval;
	}
	private bool TrigLevelChange (IoDoublePlusGpsaSnapshot ios, SessionId session)
	{
		if (FrozenForPlayback (ios.gpsaSettings, session)) {
			return false;
		}
		bool retval = true;
		double newval = ios.DoubleParmIO;
		// The level arrives in the current display amplitude unit but is always stored in dBm.
		// TrigLevelQuery converts it back the other way.
		newval = UnitsHelper.CheckConvert (newval, ios.gpsaSettings.TraceControl.PresentationAmplitudeUnit, YAxisUnit.dBm);
		ios.gpsaSettings.TriggerControl.TriggerLevel_dBm = newval;
		// other trigger settings checked in dependent features triggering on it
		
		return retval;
	}
	private bool TrigLevelQuery (IoDoublePlusGpsaSnapshot ios, SessionId id)
	{
		double newval = ios.gpsaSettings.TriggerControl.TriggerLevel_dBm;
		newval = UnitsHelper.CheckConvert (newval, YAxisUnit.dBm, ios.gpsaSettings.TraceControl.PresentationAmplitudeUnit);
		ios.DoubleParmIO = newval;
		
		return true;
	}
	private bool CenterChannelChange (IoDoublePlusGpsaSnapshot ios, SessionId session)
	{
		bool retval = false;
		GPSA_Settings s = ios.gpsaSettings;
		// A fractional channel entry is rounded to the nearest whole channel. When no radio
		// standard or channel tuning is active, this returns false and leaves the frequencies
		// unchanged.
		int chanNum = (int)System.Math.Round (ios.DoubleParmIO);
		if (IsSomeRadioStandard (s) && IsInChannelTuneMode (s)) {
			double normFreq = 0.0;
			RadioStandardParms rs = DerivedCoupling.RadioParms;
			chanNum = rs.CoupleChannelEntry (chanNum, s.RadioChannelDirection, out normFreq);
			s.CenterFrequency = normFreq;
			retval = CenterFreqChange (s, session);
		}
		return retval;
	}
	private bool StartChannelChange (IoDoublePlusGpsaSnapshot ios, SessionId session)
	{
		bool retval = false;
		GPSA_Settings s = ios.gpsaSettings;
		int chanNum = (int)System.Math.Round (ios.DoubleParmIO);
		if (IsSomeRadioStandard (s) && IsInChannelTuneMode (s)) {
			double normFreq = 0.0;
			RadioStandardParms rs = DerivedCoupling.RadioParms;
			double channOffset = rs.FreqChannelSpacing/2.0;
			chanNum = rs.CoupleChannelEntry (chanNum, s.RadioChannelDirection, out normFreq);
			// The start edge is placed half a channel below the channel centre, so that the
			// channel's full width lies inside the sweep.
			s.StartFrequency = normFreq - channOffset;
			retval = StartFreqChange (s, session);
		}
		return retval;
	}
	private bool StopChannelChange (IoDoublePlusGpsaSnapshot ios, SessionId session)
	{
		bool retval = false;
		GPSA_Settings s = ios.gpsaSettings;
		int chanNum = (int)System.Math.Round (ios.DoubleParmIO);
		if (IsSomeRadioStandard (s) && IsInChannelTuneMode (s)) {
			double normFreq = 0.0;
			RadioStandardParms rs = DerivedCoupling.RadioParms;
			double channOffset = rs.FreqChannelSpacing/2.0;
			chanNum = rs.CoupleChannelEntry (chanNum, s.RadioChannelDirection, out normFreq);
			// The stop edge is placed half a channel above the channel centre.
			s.StopFrequency = normFreq + channOffset;
			retval = StopFreqChange (s, session);
		}
		return retval;
	}
	private bool CenterChannelQuery (IoDoublePlusGpsaSnapshot ios, SessionId id)
	{
		// computes a float required to bridge to setting stored for the CF, start or stop freq
		const double Toleranceinhz = 100.0;
		double nearestfreq = 0.0;
		var direction = ios.gpsaSettings.RadioChannelDirection;
		RadioStandardParms rs = DerivedCoupling.RadioParms;
		var checkfreq = ios.gpsaSettings.CenterFrequency;
		int chnumber = rs.CoupleFindNearestChannel (checkfreq, direction, out nearestfreq);
		double channelError = System.Math.Abs (nearestfreq - checkfreq);
		// Within 100 Hz, the centre counts as exactly on a channel. Within one channel spacing, a
		// signed fraction is reported instead. For example, 25 kHz spacing with the centre 5 kHz
		// above channel 10 gives 10.2. Anything farther away reports -1.
		if (channelError < Toleranceinhz) {
			// close enough to inservice channel center
			ios.DoubleParmIO = chnumber;
		} else if (channelError < rs.FreqChannelSpacing) {
			// between channel center and channel width - keep sign of error as fractional part of channel number, whic may be off 1/2 if it's in the next channel
			var fraction = (checkfreq - nearestfreq) / rs.FreqChannelSpacing;
			// modified tuning, mostly useful for half duplex
			ios.DoubleParmIO = fraction + chnumber;
		} else {
			ios.DoubleParmIO = -1.0;
		}
		return true;
	}
	private bool StartChannelQuery (IoDoublePlusGpsaSnapshot ios, SessionId id)
	{
		// computes a float required to bridge to setting stored for the CF, start or stop freq
		const double Toleranceinhz = 100.0;
		double nearestfreq = 0.0;
		var direction = ios.gpsaSettings.RadioChannelDirection;
		RadioStandardParms rs = DerivedCoupling.RadioParms;
		double channOffset = rs.FreqChannelSpacing/2.0;
		// The edge is moved inward by half a channel so it can be compared with a channel centre.
		// Only an exact match within 100 Hz gives a channel number; otherwise the result is -1,
		// and no fractional value is reported.
		var checkfreq = ios.gpsaSettings.StartFrequency + channOffset;
		int chnumber = rs.CoupleFindNearestChannel (checkfreq, direction, out nearestfreq);
		double channelError = System.Math.Abs (nearestfreq - checkfreq);
		if (channelError < Toleranceinhz) {
			// close enough to inservice channel center
			ios.DoubleParmIO = chnumber;
		} else {
			ios.DoubleParmIO = -1.0;
		}
		return true;
	}
	private bool StopChannelQuery (IoDoublePlusGpsaSnapshot ios, SessionId id)
	{
		// computes a float required to bridge to setting stored for the CF, start or stop freq
		const double Toleranceinhz = 100.0;
		double nearestfreq = 0.0;
		var direction = ios.gpsaSettings.RadioChannelDirection;
		RadioStandardParms rs = DerivedCoupling.RadioParms;
		double channOffset = rs.FreqChannelSpacing/2.0;
		var checkfreq = ios.gpsaSettings.StopFrequency - channOffset;
		int chnumber = rs.CoupleFindNearestChannel (checkfreq, direction, out nearestfreq);
		double channelError = System.Math.Abs (nearestfreq - checkfreq);
		if (channelError < Toleranceinhz) {
			// close enough to inservice channel center
			ios.DoubleParmIO = chnumber;
		} else {
			ios.DoubleParmIO = -1.0;
		}
		return true;
	}
	
	private bool AverageTypeChange (GPSA_Settings s, SessionId session)
	{
		if (FrozenForPlayback (s, session)) {
			return false;
		}
		BumpDirtyMeasSpecCount (s);
		checkCoupleAverageType (s);
		CoupleMarkerSearchAndNoise (s);
		return true;
	}
	
	private bool AvgOrHoldNumberChanges (GPSA_Settings s, SessionId session)
	{
		// The average or hold count is raised to at least 1 before the dirty bump, so later
		// couplings never see zero or a negative count.
		if (s.AvgOrHoldNumber < 1) {
			s.AvgOrHoldNumber = 1;
		}
		BumpDirtyMeasSpecCount (s);
		coupleDerivedTraceFlags (s);
		return true;		
	}
	
	private bool ChanMeasRRCFilterChange (GPSA_Settings s, SessionId session)
	{
		// RRC weighting widens the ACP span's bandwidths, so move the couplings
		ChpIntegrationBwChange (s, session);
		return true;		
	}

	private bool checkCoupleAverageType (GPSA_Settings s)
	{
		// The return value reports only whether the derived average type changed. During playback
		// nothing is written, so this returns false.
		AverageTypeEnum oldavgtype = DerivedCoupling.AverageType;
		if (NotFrozenForPlayback (s)) {
			DerivedCoupling.AverageType = s.AverageType;
			if (s.AverageType == AverageTypeEnum.Auto) {
				// avg type power can be forced by other things, but it strong arms the selection
				if (DerivedCoupling.Detector == DetectionMode.Average) {
					DerivedCoupling.AverageType = AverageTypeEnum.PowerAvg;
				} else if (DerivedCoupling.AnyPowerMarkerFunction) {
					DerivedCoupling.AverageType = AverageTypeEnum.PowerAvg;
				} else if (DerivedCoupling.VbwAverageLength > 1) {
					DerivedCoupling.AverageType = AverageTypeEnum.LogAvg;
				} else {
					DerivedCoupling.AverageType = AverageTypeEnum.LogAvg;
				}
			}
		}
		// else playing an executed data snapshot, so just report the state we need to change the mode to
		return (oldavgtype != DerivedCoupling.AverageType);
	}	

	private bool DetectorModeChange (GPSA_Settings s, SessionId session)
	{	
		if (FrozenForPlayback (s, session)) {
			return false;
		}
		BumpDirtyMeasSpecCount (s);
		// The detector is coupled before the average type, because checkCoupleAverageType reads
		// DerivedCoupling.Detector.
		checkCoupleDetector (s);
		checkCoupleAverageType (s);
		checkCoupleMinimumDwell (s);
		CoupleMarkerSearchAndNoise (s);
		return true;
	}	
    
 }
}
