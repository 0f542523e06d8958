/*
 * Handles GPSA user-interface actions for four areas: correction tables, amplitude units and trace
 * scale, source normalization and sweep settings, and marker-driven setting changes. Correction
 * files and edited tables are turned into a list of frequency/loss text entries in MHz and passed
 * to UpdateLocalCorrectionData. Amplitude-unit changes run CheckLimitUnitCoupling first and
 * flushCoupleAmplUnit second, so the marker and limit-line support classes receive the final
 * presentation unit. Trace scale values are stored in dBm, and the query handlers convert them to
 * the presentation unit. Sweep and source handlers bump the dirty measurement count and re-run RBW
 * coupling, which updates the shared DerivedCoupling state that the marker noise settings read.
 */
using System;
using System.Collections.Generic;
using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.UIAdapters;
using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Interfaces;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.Markers;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.LimitLines;


namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    /// <summary>
    /// Provides UI functionality customization for the GPSA application.
    /// </summary>
    public partial class GPSA_UISupport : ExplorerUISupport, IApplication
    {
        // ***************************************************************************
        // *  A C T I O N   M E T H O D S
        // ***************************************************************************

        /// <summary>
        /// Code for handling the Recall Correction Factor button.
        /// The label on this button reflects which type of items may be loaded, Antena or Cable.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="type"></param>
        /// <param name="fullPathName"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool OnRecallCorrectionFile(GPSA_Settings s, CorrFileType type, string fullPathName, SessionId session)
        {
            // Starts as an empty result and is replaced by whichever loader runs below.
            GPSA_CorrectionFactors.Corrections corrections = new GPSA_CorrectionFactors.Corrections();

            try
            {
                // When m_GpsaCorrFactors is null, nothing is loaded and the method goes straight
                // to the success report after the try block.
                if (m_GpsaCorrFactors != null)
                {
                    // The extension test uses IndexOf over the whole path and matches only the
                    // all-lower or all-upper spellings. So "loss.Cbl" takes the CSV branch, while
                    // "data.ant/x.csv" takes the GetCorrectionInfo branch.
                    if ((fullPathName.IndexOf(".cbl") != -1) ||
                        (fullPathName.IndexOf(".CBL") != -1) ||
                        (fullPathName.IndexOf(".ant") != -1) ||
                        (fullPathName.IndexOf(".ANT") != -1))
                    {
                        corrections = m_GpsaCorrFactors.GetCorrectionInfo(fullPathName);
                    }
                    else
                    {
                        // Every other name, including mixed-case .cbl or .ant spellings, is parsed
                        // as CSV.
                        corrections = m_GpsaCorrFactors.GetCorrectionInfoCSV(fullPathName);
                    }

                    // A null result means the file could not be read. The path is published as an
                    // error, the failure sound plays, and the current correction data is left
                    // untouched.
                    if (corrections == null)
                    {
                        session.Publish(StatusSeverity.Error, GlobalError.CorrectionFile_Open_Failure, GlobalError.CorrectionFile_Open_Failure, fullPathName);
                        PlaySounds.Message(PlaySounds.SoundCategory.CommandFailed);
                        return false;
                    }
                    // Applies the parsed corrections as the antenna or cable set, according to
                    // type, using settings s.
                    this.UpdateLocalCorrectionData(s, corrections, type, session);
                }

            }
            catch (Exception)
            {
                // Any exception from loading or applying is reported as a generic execution error
                // and plays no sound.
                session.Publish(StatusSeverity.Error, ScpiStatusNumber.ExecutionError);
                return false;
            }

            // Success is reported with an Info severity, carrying the path.
            session.Publish(StatusSeverity.Info, GlobalError.Successfully_Read_Correction_File, GlobalError.Successfully_Read_Correction_File, fullPathName);
            PlaySounds.Message(PlaySounds.SoundCategory.CommandCompleted);
            return true;
        }

        /// <summary>
        /// Code to react to the Close button.
        /// Does nothing at all.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="session"></param>
        private void CancelCorrectionChange(CorrectionSnapshot s, SessionId session)
        {
        }

        /// <summary>
        /// Code to respond to the Clear Cable Data button.
        /// Resets the correction table to a reasonable state.
        /// There is no default.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool OnClearCableData(CorrectionSnapshot s, SessionId session)
        {
            // Header defaults match those in OnClearAntennaData; only the final dispatch differs.
            s.Description = "Default";
            s.Delimiter = DelimiterType.COMMA;
            s.FrequencyUnit = FrequencyUnitType.MHz;
            s.AntennaUnit = AntennaUnitType.None;
            s.FrequencyInterpolation = InterpolationType.LIN;

            // Every slot gets frequency -32767, which OnTableChanged treats as unused, so the
            // cleared table reports zero points.
            for (int i = 0; i < CorrectionGroup.MAX_Correction_DATA_POINTS; i++)
            {
                double dummyData = -32767.0;

                s.CorrectionData[i].Frequency = dummyData;
                s.CorrectionData[i].Loss = 0.0;
            }

            // Routing through the cable handler rebuilds the reported cable correction list from
            // the now-empty table.
            return this.OnCableTableChanged(s, session);
        }

        /// <summary>
        /// Code to respond to the Clear Antena Data button.
        /// Resets the correction table to a reasonable state.
        /// There is no default.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool OnClearAntennaData(CorrectionSnapshot s, SessionId session)
        {
            // Same reset as OnClearCableData, but the result is dispatched as antenna data.
            s.Description = "Default";
            s.Delimiter = DelimiterType.COMMA;
            s.FrequencyUnit = FrequencyUnitType.MHz;
            s.AntennaUnit = AntennaUnitType.None;
            s.FrequencyInterpolation = InterpolationType.LIN;

            for (int i = 0; i < CorrectionGroup.MAX_Correction_DATA_POINTS; i++)
            {
                double dummyData = -32767.0;

                s.CorrectionData[i].Frequency = dummyData;
                s.CorrectionData[i].Loss = 0.0;
            }

            // Rebuilds the antenna correction list from the cleared table.
            return this.OnAntennaTableChanged(s, session);
        }

        /// <summary>
        /// Code to respond to any discrete data change in the cable table.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool OnCableTableChanged(CorrectionSnapshot s, SessionId session)
        {
            // Cable and antenna edits share OnTableChanged and differ only in the CorrFileType
            // passed.
            return this.OnTableChanged(s, CorrFileType.CABLES, session);
        }

        /// <summary>
        /// Code to respond to any discrete data change in the antenna table.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool OnAntennaTableChanged(CorrectionSnapshot s, SessionId session)
        {
            // Antenna edits select the AntennaCorrection set inside OnTableChanged.
            return this.OnTableChanged(s, CorrFileType.ANTENNA, session);
        }

        /// <summary>
        /// Code for both cases of discrete data changes in the correction tables.
        /// Check if any changes are by the UI or from actions driven by the change of frequency value.
        /// Handle any imposed table constraints (like putting blanks in for interpolation and monitoring selection).
        /// </summary>
        /// <param name="s"></param>
        /// <param name="type"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool OnTableChanged(CorrectionSnapshot s, CorrFileType type, SessionId session)
        {
            // A fresh report object with its own list, so the rebuilt entries below never append
            // to the existing correction list.
            GPSA_CorrectionFactors.Corrections reportCorrs = new GPSA_CorrectionFactors.Corrections();
            reportCorrs.list = new List<GPSA_CorrectionFactors.CableLossFromFile>();
            // c is first used to compare the current entry count and the displayed row against the
            // snapshot; it is reassigned to the report object later.
            GPSA_CorrectionFactors.Corrections c = ((type == CorrFileType.ANTENNA) ? this.AntennaCorrection : this.CableCorrection);

            // Maps the snapshot's antenna unit to header text and a YAxisUnit. uV_m and any
            // unlisted value give dBuV/m. None gives an empty string and Undefined, which
            // CheckLimitUnitCoupling treats as having no transducer unit.
            switch (s.AntennaUnit)
            {
                case AntennaUnitType.uV_m:
                default:
                    reportCorrs.hdr.AntennaUnit = "dBuV/m";
                    reportCorrs.hdr.AntUnitType = YAxisUnit.dBuV_m;
                    break;

                case AntennaUnitType.uA_m:
                    reportCorrs.hdr.AntennaUnit = "dBuA/m";
                    reportCorrs.hdr.AntUnitType = YAxisUnit.dBuA_m;
                    break;

                case AntennaUnitType.GAUSS:
                    reportCorrs.hdr.AntennaUnit = "dBG";
                    reportCorrs.hdr.AntUnitType = YAxisUnit.dBG;
                    break;

                case AntennaUnitType.PICOTESLA:
                    reportCorrs.hdr.AntennaUnit = "dBpT";
                    reportCorrs.hdr.AntUnitType = YAxisUnit.dBpT;
                    break;

                case AntennaUnitType.None:
                    reportCorrs.hdr.AntennaUnit = "";
                    reportCorrs.hdr.AntUnitType = YAxisUnit.Undefined;
                    break;
            }

            reportCorrs.desc.Comment = s.Description;

            // Holds the most recent in-use point, so an interpolation marker can copy it; before
            // any in-use point both values are 0.
            double lastFrequency = 0.0;
            double lastLossValue = 0.0;
            int pointsInUse = 0;

            // Each slot is sorted into one of four cases: frequency >= 0 is in use, -999 copies
            // the previous point, -32767 stays unused, and any other negative value is reset to 0
            // Hz. Every case except -32767 counts toward pointsInUse.
            for (int i = 0; i < CorrectionGroup.MAX_Correction_DATA_POINTS; i++)
            {
                // Detect any points in use
                if (s.CorrectionData[i].Frequency >= 0.0)
                {
                    lastFrequency = s.CorrectionData[i].Frequency;
                    lastLossValue = s.CorrectionData[i].Loss;
                    ++pointsInUse;
                }
                // Handle use of interpolation by filling in correct value in this point.
                else if (s.CorrectionData[i].Frequency == -999.0)
                {
                    // Example: slots (100e6 Hz, 2.5 dB) then -999 leave the second slot as (100e6,
                    // 2.5). A -999 in slot 0 becomes (0, 0).
                    double newValue = lastFrequency;
                    s.CorrectionData[i].Frequency = newValue;
                    s.CorrectionData[i].Loss = lastLossValue;
                    ++pointsInUse;
                }
                // Neither valid, interpolated nor marked unused: reset this point.
                else if (-32767.0 != s.CorrectionData[i].Frequency)
                {
                    // Example: a frequency of -5 becomes (0 Hz, 0 dB) and still counts as a used
                    // point.
                    double newValue = 0.0;
                    s.CorrectionData[i].Frequency = newValue;
                    s.CorrectionData[i].Loss = 0.0;
                    ++pointsInUse;
                }
            }

            // Re-sort only when the number of points in use matches the current table.
            double initSelCableFreq = -1.0;
            // The selection to restore after sorting; these values stay at their defaults unless
            // the displayed row was edited.
            double initSelCableLoss = 0.0;
            // Sorting is considered only when the count of used points equals the current list
            // length, that is, when an existing row was edited rather than a point added or
            // removed.
            if (pointsInUse == c.list.Count)
            {
                bool sortCableData = false;
                // The displayed row index is range-checked against the current list before it is
                // used to index either table.
                int displayedCableIndex = gpsa_UIControl.MenusGPSA.CurrentDataIndex;
                if ((displayedCableIndex >= 0) && (displayedCableIndex < c.list.Count))
                {
                    // List entries hold MHz as text, so "150" becomes 150e6 Hz for comparison with
                    // the snapshot's Hz value.
                    double displayedCableFrequency = Convert.ToDouble(c.list[displayedCableIndex].Frequency) * 1.0e6; // MHz to Hz
                    // A mismatch means the displayed row's frequency was edited. Its new frequency
                    // and loss are saved so the row can be found again after sorting.
                    if (displayedCableFrequency != s.CorrectionData[displayedCableIndex].Frequency)
                    {
                        sortCableData = true;
                        initSelCableFreq = s.CorrectionData[displayedCableIndex].Frequency;
                        initSelCableLoss = s.CorrectionData[displayedCableIndex].Loss;
                    }
                }
                if (sortCableData)
                {
                    FreqComparer FC = new FreqComparer();
                    // Sorts only slots 0 to pointsInUse-1 with FreqComparer; later slots keep
                    // their positions.
                    Array.Sort(s.CorrectionData, 0, pointsInUse, FC);
                    // Moves the selection to the first slot whose frequency and loss both equal
                    // the edited row's values. If duplicates exist, the earliest one wins.
                    for (int i = 0; i < pointsInUse; ++i)
                    {
                        double freq = s.CorrectionData[i].Frequency;
                        double loss = s.CorrectionData[i].Loss;
                        if ((freq == initSelCableFreq) && (loss == initSelCableLoss))
                        {
                            s.SelectedCorrectionIndex = i;
                            break;
                        }
                    }
                }
            }

            // Uses the larger of the old and new counts, so slots that held points before the edit
            // are still scanned.
            int numPoints = Math.Max(c.list.Count, pointsInUse);
            // From here, c is the new report object, so entries are added to reportCorrs.list
            // rather than to the stored correction set.
            c = reportCorrs;

            for (int i = 0; i < numPoints; i++)
            {
                double tf = s.CorrectionData[i].Frequency;

                // Only non-negative frequencies are reported, converted from Hz to MHz text. For
                // example, 2.5e9 Hz becomes "2500".
                if (tf >= 0.0)
                {
                    GPSA_CorrectionFactors.CableLossFromFile l = new GPSA_CorrectionFactors.CableLossFromFile();
                    l.Frequency = Convert.ToString(tf / 1.0e6);
                    l.Loss = Convert.ToString(s.CorrectionData[i].Loss);
                    c.list.Add(l);
                }
            }

            // This overload receives only the corrections and the type, not the settings object
            // used by OnRecallCorrectionFile.
            this.UpdateLocalCorrectionData(c, type, session);

            // Returns true in every case, including when the table ends up empty.
            return true;
        }

        private string Xlate(string s)
        {
            // The translator delegate is fetched on every call and applied to s.
            string result = Language.GetTranslator()(s);

            if (result == null)
            {
                // When no translation is found, the key is returned with a leading "!", so "Span"
                // becomes "!Span".
                return "!" + s;
            }
            else
            {
                return result;
            }
        }

        private bool CheckLimitUnitCoupling(GPSA_Settings s, SessionId session)
        {
            // The unit before any change; it is used for the allowed-unit check and for the return
            // value.
            YAxisUnit origUnit = s.TraceControl.PresentationAmplitudeUnit;

            // The transducer unit comes from the derived antenna correction header, or is
            // Undefined when no antenna correction is present.
            if (this.DerivedCoupling.AntennaCorr != null)
            {
                s.TraceControl.AntennaTransducerUnit = this.DerivedCoupling.AntennaCorr.hdr.AntUnitType;
            }
            else
            {
                s.TraceControl.AntennaTransducerUnit = YAxisUnit.Undefined;
            }
            YAxisUnit curTransducerUnit = s.TraceControl.AntennaTransducerUnit;
            // Need to consider transducerAmpcorOn when left side is in scalar domain with transducers
            bool AmpcorLoadEnable = s.TraceControl.AmplitudeCorrectionsOn && s.TraceControl.AntennaAmpcorLoadEnable;
            // Transducer mode needs three things: amplitude corrections on, antenna correction
            // loading enabled, and a defined transducer unit.
            bool transducerAmpcorOn = AmpcorLoadEnable && (curTransducerUnit != YAxisUnit.Undefined);
            this.DerivedCoupling.IsAntennaTransducerAmpcorOn = transducerAmpcorOn;
            // Transducer mode offers field-strength units; otherwise the plain scalar amplitude
            // units apply.
            YAxisUnit[] newAllowedUnits = (transducerAmpcorOn == true) ? SharedSA.AllowableFieldStrengthScalarAmplUnits() : SharedSA.AllowableScalarAmplUnits();
            bool originalValueStillAllowed = false;
            bool transducerValueAllowed = false;
            for (int i = 0; i < newAllowedUnits.Length; ++i)
            {
                if (newAllowedUnits[i] == origUnit) originalValueStillAllowed = true;
                if (newAllowedUnits[i] == curTransducerUnit) transducerValueAllowed = true;
            }
            YAxisUnit newAmplUnit = origUnit;
            // Example: in transducer mode with dBuA/m allowed, dBuA/m is chosen. If it is not
            // allowed, the last transducer unit is used, or dBuV/m if none was stored. Outside
            // transducer mode, a unit that is no longer allowed falls back to the last
            // non-transducer unit, or dBm.
            if (transducerAmpcorOn == true)
            {
                if (transducerValueAllowed)
                {
                    newAmplUnit = s.TraceControl.AntennaTransducerUnit;
                }
                else
                {
                    newAmplUnit = (this.m_lastTransducerUnit != YAxisUnit.Undefined) ? this.m_lastTransducerUnit : YAxisUnit.dBuV_m;
                }
            }
            else if (originalValueStillAllowed == false)
            {
                newAmplUnit = (this.m_lastNonTransducerUnit != YAxisUnit.Undefined) ? this.m_lastNonTransducerUnit : YAxisUnit.dBm;
            }
            // The unit is remembered per mode, so switching transducer mode off and on again
            // restores each mode's last choice.
            if (transducerAmpcorOn) this.m_lastTransducerUnit = newAmplUnit;
            else this.m_lastNonTransducerUnit = newAmplUnit;
            s.TraceControl.PresentationAmplitudeUnit = newAmplUnit;

            // True when the presentation unit changed; AmplitudeUnitChange and
            // AmplitudeScaleTypeChange do not use this value.
            return newAmplUnit != origUnit;
        }

        private bool AmplitudeUnitChange(GPSA_Settings s, SessionId session)
        {
            // Coupling must run first so flushCoupleAmplUnit reads the final presentation unit.
            this.CheckLimitUnitCoupling(s, session);
            flushCoupleAmplUnit(s);
            return true;
        }

        private void flushCoupleAmplUnit(GPSA_Settings s)
        {
            // This is the presentation unit as already adjusted by CheckLimitUnitCoupling.
            YAxisUnit origUnit = s.TraceControl.PresentationAmplitudeUnit;

            DerivedCoupling.PresentationYAxisUnit = origUnit;

            // Deal with flexi units.
            s.TraceControl.FlexiAmplitudeUnit = UnitsHelper.GetFlexiYUnitFromScalarAmplUnit(origUnit);

            // Internals are units
            YAxisUnit newYInternalUnit = origUnit;

            // The mechanical (internal) unit follows the presentation unit except when the scale
            // type and unit family disagree.
            bool isLinearScale = (s.TraceControl.OutputAmplitudeScale == AmplitudeScaleType.Linear);
            bool isDecibelBased = UnitsHelper.IsaDecibelUnit(newYInternalUnit);

            // Example: dBm on a linear scale sets the internal unit to V/m; watts on a log scale
            // sets it to dBm.
            if (isDecibelBased == true && isLinearScale == true)
            {
                // convert from log-based units (magnitude) into linear-based units
                newYInternalUnit = YAxisUnit.FieldStrengthInVPerM;
            }
            else if (isDecibelBased == false && isLinearScale == false)
            {
                // convert from linear-based units into log-based units (decibel magnitude)
                newYInternalUnit = YAxisUnit.dBm;
            }

            // only time internal is changed is in converting linear and log
            s.TraceControl.MechanicalAmplitudeUnit = newYInternalUnit;
            // Markers always compute internally in dBm and display in the presentation unit.
            MarkerSupport.OptInternalAmplUnit = YAxisUnit.dBm;
            MarkerSupport.OptOutputAmplUnit = s.TraceControl.PresentationAmplitudeUnit;
            // Both limit-line support classes receive the same three units: dBm, the mechanical
            // unit and the presentation unit.
            GeneralLimitLineSupport.SetOptYAmplUnits(YAxisUnit.dBm, newYInternalUnit, s.TraceControl.PresentationAmplitudeUnit);
            FreqMaskTriggerLimitLineSupport.SetOptYAmplUnits(YAxisUnit.dBm, newYInternalUnit, s.TraceControl.PresentationAmplitudeUnit);
        }

        /// <summary>
        /// Autoscale using local snapshot to decide scale settings.
        /// </summary>
        /// <param name="tcs"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool DoAutoscale(GpsaTraceControlSnapshot tcs, SessionId session)
        {
            double minAmpl = 0.0;
            double maxAmpl = 0.0;
            // The first out value is the minimum and the second the maximum; both coming back 0.0
            // is taken as no trace data and reported as a failure.
            this.CallbackGetMinMaxTraceData(tcs, out minAmpl, out maxAmpl);
            // A minimum and maximum of exactly 0.0 are both read as "no trace data", so a real
            // trace lying exactly at 0 also fails.
            if (minAmpl != 0.0 || maxAmpl != 0.0)
            {
                int refPosn = tcs.ReferencePosition;
                // Ten divisions, the same count used as 10 - refPosn in the scale queries.
                int NUM_DIV = 10;

                bool isPowerUnit = tcs.PresentationAmplitudeUnit == YAxisUnit.PowerInWatts;
                if (tcs.OutputAmplitudeScale == AmplitudeScaleType.Linear)
                {
                    // Linear scale: the maximum is raised by a fixed amount (0.22 for watts,
                    // otherwise 0.45), then offset by m*log10((10-refPosn)/10). Example: refPosn 2
                    // with a non-watt unit gives 20*log10(0.8) ≈ -1.94, so the reference level is
                    // about max - 1.49.
                    double magic = isPowerUnit ? 0.22 : 0.45;
                    double tval = maxAmpl + magic;
                    double n = NUM_DIV;
                    double r = (n - refPosn) / n;
                    double m = isPowerUnit ? 10.0 : 20.0;
                    double offset = m * Math.Log10(r);

                    double result = tval + offset;
                    tcs.ReferenceLevel_dBm = result;
                }
                else
                {
                    // Log scale: the range is padded by 2% in total and split over 10 divisions.
                    // Example: max -20 and min -80 give 61.2/10 = 6.12 dB, which the table then
                    // rounds up to the next larger entry.
                    double autoscale_threshold = 0.01;
                    double pretickedrange = maxAmpl - minAmpl;
                    double scalepdval = pretickedrange * (1.0 + 2.0 * autoscale_threshold) / NUM_DIV;
                    scalepdval = GpsaTraceControlGroup.getNextLargerAutoScalePerDivTableEntry(scalepdval);

                    // Places the maximum half a division below the top reference, then lowers the
                    // reference level by refPosn divisions.
                    double reflevel = maxAmpl + (scalepdval / 2.0);

                    tcs.ScalePerDivision_dB = scalepdval;
                    tcs.ReferenceLevel_dBm = reflevel - scalepdval * refPosn;
                }
            }
            else
            {
                // On failure, the snapshot's scale settings are left unchanged.
                session.Publish(StatusSeverity.Error, AppError.AutoscaleFailed);
                return false;
            }


            return true;
        }

        private bool RefPositionChange(GpsaTraceControlSnapshot s, SessionId session)
        {
            // Clamps the reference position to 0..9 on a linear scale and 0..10 on a log scale.
            // This keeps 10 - refPosn nonzero for the linear division in TopScaleQuery; for
            // example, 12 on a linear scale becomes 9.
            bool isLinearScale = (s.OutputAmplitudeScale == AmplitudeScaleType.Linear);
            int minPosn = 0;
            int maxPosn = isLinearScale ? 9 : 10;
            if (s.ReferencePosition > maxPosn)
            {
                s.ReferencePosition = maxPosn;
            }
            if (s.ReferencePosition < minPosn)
            {
                s.ReferencePosition = minPosn;
            }
            return true;
        }

        private bool LogScalePerDivChange(GpsaTraceControlSnapshot s, SessionId session)
        {
            // Accepts any scale-per-division value without adjustment.
            return true;
        }

        private bool RefLevelChange(IoDoublePlusTraceGpsaSnapshot ios, SessionId session)
        {
            double val = ios.DoubleParmIO;
            // The level is converted from the presentation unit to dBm and clipped to -150..30
            // dBm. For example, an entry equal to 40 dBm is stored as 30 dBm.
            double dbmValueInReflevel = UnitsHelper.CheckConvert(val, ios.traceSettings.PresentationAmplitudeUnit, YAxisUnit.dBm);
            
            // Clip if not in limits
            if (dbmValueInReflevel < -150.0 || dbmValueInReflevel > 30.0)
            {
                if (dbmValueInReflevel < -150.0)
                    dbmValueInReflevel = -150.0;
                if (dbmValueInReflevel > 30.0)
                    dbmValueInReflevel = 30.0;
            }

            ios.traceSettings.ReferenceLevel_dBm = dbmValueInReflevel;
        
            return true;
        }

        private bool RefLevelQuery(IoDoublePlusTraceGpsaSnapshot ios, SessionId session)
        {
            double val = ios.traceSettings.ReferenceLevel_dBm;
            // The reverse conversion: the stored dBm level is reported in the presentation unit.
            double newval = UnitsHelper.CheckConvert(val, YAxisUnit.dBm, ios.traceSettings.PresentationAmplitudeUnit);

            ios.DoubleParmIO = newval;

            return true;
        }

        private bool TopScaleQuery(IoDoublePlusTraceGpsaSnapshot ios, SessionId session)
        {

            double dbmRefLevel = ios.traceSettings.ReferenceLevel_dBm;
            int refPosn = ios.traceSettings.ReferencePosition;
            double scalePerDiv = ios.traceSettings.ScalePerDivision_dB;
            // Log scale: top = ref + refPosn * scale. Example: -10 dBm, position 2, 10 dB/div
            // gives +10 dBm.
            double topScaleValDecibels = dbmRefLevel + refPosn * scalePerDiv;
            if (ios.traceSettings.OutputAmplitudeScale == AmplitudeScaleType.Linear)
            {
                // The linear calculation uses watts when watts are presented, and V/m otherwise.
                YAxisUnit linaUnit = (ios.traceSettings.PresentationAmplitudeUnit == YAxisUnit.PowerInWatts) ? YAxisUnit.PowerInWatts : YAxisUnit.FieldStrengthInVPerM;
                double refLevelInLine = UnitsHelper.CheckConvert(dbmRefLevel, YAxisUnit.dBm, linaUnit);
                // Example: a reference of 0.8 at position 2 gives 0.8/8 = 0.1 per division, so the
                // top is 0.8 + 0.2 = 1.0. That value is converted back to dBm and then to the
                // presentation unit.
                double linScalePerDiv = refLevelInLine / (10 - refPosn);
                double topScaleValLinear = refLevelInLine + linScalePerDiv * refPosn;
                topScaleValDecibels = UnitsHelper.CheckConvert(topScaleValLinear, linaUnit, YAxisUnit.dBm);
            }
            double newval = UnitsHelper.CheckConvert(topScaleValDecibels, YAxisUnit.dBm, ios.traceSettings.PresentationAmplitudeUnit);
            ios.DoubleParmIO = newval;

            return true;
        }

        private bool BottomScaleQuery(IoDoublePlusTraceGpsaSnapshot ios, SessionId session)
        {
            double dbmRefLevel = ios.traceSettings.ReferenceLevel_dBm;
            int refPosn = ios.traceSettings.ReferencePosition;
            double scalePerDiv = ios.traceSettings.ScalePerDivision_dB;

            bool Im_DeciBel = UnitsHelper.IsaDecibelUnit(ios.traceSettings.PresentationAmplitudeUnit); // set bool to dBm, dBuV, etc not Watts or V/m

            double bottomScaleValUnits;
            if (ios.traceSettings.OutputAmplitudeScale == AmplitudeScaleType.Linear)
            {
                // On a linear scale the bottom value is fixed and does not depend on the reference
                // level.
                if (Im_DeciBel == true)                         // decibel units always report -9999.99 as bottom level
                { bottomScaleValUnits = -9999.99; }
                else
                { bottomScaleValUnits = 0; }                    // regular linear units report 0
            }
            else
            {
                // Log scale: bottom = ref - (10 - refPosn) * scale. Example: -10 dBm, position 2,
                // 10 dB/div gives -90 dBm.
                double bottomScaleValDecibels = dbmRefLevel - (10 - refPosn) * scalePerDiv;
                bottomScaleValUnits = UnitsHelper.CheckConvert(bottomScaleValDecibels, YAxisUnit.dBm, ios.traceSettings.PresentationAmplitudeUnit);
            }
            ios.DoubleParmIO = bottomScaleValUnits;

            return true;
        }


        private bool AmplitudeScaleTypeChange(GPSA_Settings s, SessionId session)
        {
            // Whether the scale is linear is read before coupling, because coupling changes units
            // but not the scale type.
            bool isLinear = s.TraceControl.OutputAmplitudeScale == AmplitudeScaleType.Linear;

            // Units are re-coupled first, then the position is capped at 9, matching
            // RefPositionChange's linear limit.
            CheckLimitUnitCoupling(s, session);
            flushCoupleAmplUnit(s);

            if (isLinear && s.TraceControl.ReferencePosition > 9)
            {
                s.TraceControl.ReferencePosition = 9;
            }

            return true;
        }

        /// <summary>
        /// Handle change in normalize state, whether START or STOP situations.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        private bool IndepSourceNormalizeChange(GPSA_Settings s, SessionId session)
        {
            // When recalling a set-up in progress.
            if (this.FrozenForPlayback(s, session))
            {
                // During playback the change is refused and no trace or coupling state is touched.
                return false;
            }

            bool canChange = true;
            // Normalization always uses trace index 3.
            int traceDex = 3;

            if (s.SourceControl.IndepSourceNormalizeOn)
            {
                // State feedback to user about why they can't do this
                bool preconditionsSatisfied = (s.SourceControl.IndepSourceEnable && (s.SourceControl.IndepSourceMode == IndependentSourceMode.StimRespTrackingSweep));
                // Normalization can start only with the independent source enabled in
                // tracking-sweep mode.
                if (preconditionsSatisfied)
                {
                    // Records the trace used, activates it, and increments the normalization count
                    // ID on each start.
                    DerivedCoupling.IndepSourceNormalizeWithThisTraceDex = traceDex;

                    s.TraceControl.TheTraceStates[traceDex] = TraceState.Active;
                    DerivedCoupling.IndepSourceNormalizationCountID = DerivedCoupling.IndepSourceNormalizationCountID + 1;
                }
                else
                {
                    // Error will be set during pre-validation
                    canChange = false;
                }
            }
            else // going turning off (have not yet examined any error state)
            {
                // When normalization is turned off, the trace is moved to UpdateThenView only if
                // it is still Active.
                if (s.TraceControl.TheTraceStates[traceDex] == TraceState.Active)
                {
                    s.TraceControl.TheTraceStates[traceDex] = TraceState.UpdateThenView;
                }
            }
            if (canChange)
            {
                // The dirty count is bumped only when the change is accepted.
                this.BumpDirtyMeasSpecCount(s);
            }

            return canChange;
        }

        private void IndepSourceNormalizeChangeAction(GPSA_Settings s, SessionId session)
        {
            // Locks this instance so the restart flag and the ReturnEarly call happen together
            // with respect to other code locking the same object.
            lock (this)
            {

                if (s.SourceControl.IndepSourceNormalizeOn == false)
                {
                    // A restart is requested only when normalization was turned off; ReturnEarly
                    // runs in both cases.
                    m_needRestartNextWorkCycle = true;
                }
                this.m_controller.ReturnEarly();
            }
        }

        private bool OnIndepSourceChange(GPSA_Settings s, SessionId session)
        {
            // When recalling a set-up in progress.
            if (this.FrozenForPlayback(s, session))
            {
                return false;
            }

            // Disabling the source, or leaving tracking-sweep mode, turns off any active
            // normalization.
            if (!(s.SourceControl.IndepSourceEnable && (s.SourceControl.IndepSourceMode == IndependentSourceMode.StimRespTrackingSweep)))
            {
                CheckDeactivateSourceNormalization(s);
            }

            this.BumpDirtyMeasSpecCount(s);
            // VBW, minimum dwell and marker couplings are re-run and the device action is aborted
            // only when RBW coupling changed the RBW.
            bool paramChanged = checkCoupleResBwAndSweepType(s, session);
            if (paramChanged)
            {
                checkCoupleVidBw(s);
                checkCoupleMinimumDwell(s);
                CoupleMarkerSearchAndNoise(s);
                this.doAbortDeviceAction(true);
            }
            return true;
        }

        private void CheckDeactivateSourceNormalization(GPSA_Settings s)
        {
            if (s.SourceControl.IndepSourceNormalizeOn)
            {
                // Uses the trace index recorded when normalization started, not a fixed index.
                int traceDex = this.DerivedCoupling.IndepSourceNormalizeWithThisTraceDex;
                if (s.TraceControl.TheTraceStates[traceDex] == TraceState.Active)
                {
                    s.TraceControl.TheTraceStates[traceDex] = TraceState.UpdateThenView;
                }
                s.SourceControl.IndepSourceNormalizeOn = false;
            }
        }

        private bool DiagAdjModeChange(GPSA_Settings s, SessionId session)
        {
            this.BumpDirtyMeasSpecCount(s);
            // Same coupling chain as the sweep-mode handlers, but without marker coupling or an
            // abort.
            bool paramChanged = checkCoupleResBwAndSweepType(s, session);
            if (paramChanged)
            {
                checkCoupleVidBw(s);
                checkCoupleMinimumDwell(s);
            }
            return true;
        }

        private bool SaSwpModeChange(GPSA_Settings s, SessionId session)
        {
            // When recalling a set-up in progress.
            if (this.FrozenForPlayback(s, session))
            {
                return false;
            }

            // Unlike DiagAdjModeChange, this handler refuses changes during playback.
            this.BumpDirtyMeasSpecCount(s);
            bool paramChanged = checkCoupleResBwAndSweepType(s, session);
            if (paramChanged)
            {
                checkCoupleVidBw(s);
                checkCoupleMinimumDwell(s);
                CoupleMarkerSearchAndNoise(s);
                this.doAbortDeviceAction(true);
            }
            return true;
        }

        private void CoupleMarkerSearchAndNoise(GPSA_Settings s)
        {
            // In zero span, both search-exclusion bounds are set to -1.
            if (DerivedCoupling.IsZerospanMode)
            {
                MarkerSupport.SearchExcludeBegin = -1;
                MarkerSupport.SearchExcludeEnd = -1;
            }
            else
            {
                // Transition band is approximately 4.6 times the IBW, so 50%
                // each side is 2.3x the "-3.01 dB IBW" covered by resBW.
                double interSweepNearSkirtPad = s.ResolutionBandwidth * 2.3;  // Known approximate relationship of 3db BW to nearby significant localized spurs
                // Example: RBW 1 kHz gives a pad of 2300 Hz. With a 1 MHz start, a 10 MHz span and
                // 1001 points, the step is 10 kHz. Begin is floor(-1,002,300/10,000) = -101, and
                // end is 1 + ceil(-997,700/10,000) = -98.
                double gpsaFFTstartOffsetCorrection = 0.0 - s.StartFrequency;  // the FFT data counting starts at 0 Hz
                double excludeBegin = gpsaFFTstartOffsetCorrection - interSweepNearSkirtPad;
                double gpsaFFTstepInSpan = s.SpanFrequency / (s.NumberOfPoints - 1);
                MarkerSupport.SearchExcludeBegin = (int)Math.Floor(excludeBegin / gpsaFFTstepInSpan);
                double excludeEnd = gpsaFFTstartOffsetCorrection + interSweepNearSkirtPad;
                MarkerSupport.SearchExcludeEnd = 1 + (int)Math.Ceiling(excludeEnd / gpsaFFTstepInSpan);
            }
            // The noise marker settings read DerivedCoupling values produced by
            // checkCoupleResBwAndSweepType.
            MarkerSupport.NoiseMarkerEquivalentNoiseBW = DerivedCoupling.EquivalentNoiseBW;
            MarkerSupport.NoiseMarkerIsAverageScalePower = (DerivedCoupling.AverageType == AverageTypeEnum.PowerAvg);
        }

        private bool checkCoupleResBwAndSweepType(GPSA_Settings s, SessionId session)
        {
            // The starting RBW, compared at the end to report whether coupling changed it.
            double saveRBW = s.ResolutionBandwidth;
            double possibleResBw = saveRBW;

            // Calculate to track span if auto-rbw
            if (this.NotFrozenForPlayback(s))
            {
                // Auto RBW is span/150. Example: a 1.5 MHz span gives 10 kHz, or 1 kHz when a
                // channel measurement is active.
                if (s.ResolutionBandwidthAuto && !DerivedCoupling.IsZerospanMode)
                {
                    double AUTO_RBW_FRACTION = 1.0 / 150;  // 1% of 1.5 points in FFT Span
                    if (this.IsSomeChannelMeas(s))
                        AUTO_RBW_FRACTION = AUTO_RBW_FRACTION / 10.0;
                    possibleResBw = s.SpanFrequency * AUTO_RBW_FRACTION;
                }

                // Compute valid ResBw
                bool userRequested_StepSweepType = s.SourceControl.IndepSourceEnable && (s.SourceControl.IndepSourceMode == IndependentSourceMode.StimRespTrackingSweep);
                // Step sweep is forced by zero span, an explicit Step sweep type, or
                // tracking-sweep source mode. FFT is forced only when Step is not forced and FFT
                // is selected.
                bool mustForceToStep = DerivedCoupling.IsZerospanMode || (s.SaSweepType == SASweepType.Step) || (userRequested_StepSweepType);
                bool mustForceToFFT = (mustForceToStep == false) && (s.SaSweepType == SASweepType.FFT);

                // End filter step is included in resbw parameter to SharedSA.
                // Check auto.
                // Limit by sweep type as well as diag mode and maybe other things.
                // Avoid divide by zero crash
                bool easterEggAvailable = (EasterEggSTATE.EasterEggOn == m_Host.EasterEggStatus.CurrentEasterEggState || EasterEggSTATE.EasterEggAlwaysOn == m_Host.EasterEggStatus.CurrentEasterEggState);
                // In the EasterEggOn or EasterEggAlwaysOn state the limits stay at 1 Hz to 2 MHz.
                // Otherwise they become 10 Hz, or 10 kHz in step mode, up to 2 MHz, or 200 kHz in
                // FFT mode.
                double lowerLimit = 1.0;
                double upperLimit = 2.0e6;
                // Outside the easter-egg states the RBW is clamped. An info message is published
                // only for manual RBW: a manual 500 kHz in forced FFT becomes 200 kHz with the
                // message, while auto RBW is clamped silently.
                if (easterEggAvailable == false)
                {
                    lowerLimit = 10.0;
                    if (mustForceToStep)
                    {
                        lowerLimit = 10.0 * 1000.0; // IFBW minimum is 10 KHz effectively.
                    }
                    if (mustForceToFFT)
                    {
                        upperLimit = 200.0 * 1000.0;
                    }
                    if (possibleResBw > upperLimit)
                    {
                        if (mustForceToFFT && (s.ResolutionBandwidthAuto != true))
                        {
                            session.Publish(StatusSeverity.Info, GlobalError.AppSettingLimitedToMinMaxRange, GlobalError.AppSettingLimitedToMinMaxRange, "FFT ResBW limited, use Sweep Type Auto for wider BW");
                        }
                        possibleResBw = upperLimit;
                    }
                    else if (possibleResBw < lowerLimit)
                    {
                        if (mustForceToStep && (s.ResolutionBandwidthAuto != true))
                        {
                            session.Publish(StatusSeverity.Info, GlobalError.AppSettingLimitedToMinMaxRange, GlobalError.AppSettingLimitedToMinMaxRange, "Step ResBW limited, use Sweep Type Auto for narrower BW");
                        }
                        possibleResBw = lowerLimit;
                    }
                }
                // SharedSA applies its own RBW limits for the step or non-step case.
                double limited = SharedSA.LimitSelectSaResBw(mustForceToStep, possibleResBw);
                s.ResolutionBandwidth = limited;
                bool adjustmentModeFactory = (s.DiagControl.AdjustmentMode == AdjustmentModeEnum.FACTORY);
                // In factory adjustment mode with auto RBW, 10 kHz overrides the computed value.
                if (adjustmentModeFactory && s.ResolutionBandwidthAuto)
                {
                    s.ResolutionBandwidth = 10000.0;
                }

                DerivedCoupling.SweepType = s.SaSweepType;

                // Zero span always resolves to Step. Auto resolves by adjustment mode first, then
                // tracking sweep or TGOUT_FLATNESS, then RBW: up to 200 kHz gives FFT, anything
                // wider gives Step.
                if (DerivedCoupling.IsZerospanMode)
                {
                    DerivedCoupling.SweepType = SASweepType.Step;
                }
                else if (DerivedCoupling.SweepType == SASweepType.Auto)
                {
                    if ((s.DiagControl.AdjustmentMode == AdjustmentModeEnum.FACTORY) ||
                        (s.DiagControl.AdjustmentMode == AdjustmentModeEnum.TGOUT_HARMONIC))
                    {
                        DerivedCoupling.SweepType = SASweepType.FFT;
                    }
                    else if (userRequested_StepSweepType || (s.DiagControl.AdjustmentMode == AdjustmentModeEnum.TGOUT_FLATNESS))
                    {
                        DerivedCoupling.SweepType = SASweepType.Step;
                    }
                    // End filter step does not contraindicate FFT
                    else if (s.ResolutionBandwidth <= 200000.0)
                    {
                        DerivedCoupling.SweepType = SASweepType.FFT;
                    }
                    else
                    {
                        DerivedCoupling.SweepType = SASweepType.Step;
                    }
                }
                // Just for convention's sake, set cute value if user hasn't
                if (SASweepType.Step == DerivedCoupling.SweepType)
                {
                    // Step sweep has a 300 Hz RBW floor. For example, TGOUT_FLATNESS with a 100 Hz
                    // RBW ends at 300 Hz.
                    if (s.ResolutionBandwidth < 300.0)
                    {
                        s.ResolutionBandwidth = 300.0;
                    }
                }
            }

            ////// Couple RESBW to FISpec
            double fiSpecResBw = 0.0;
            // The final bandwidth state is derived even during playback, so DerivedCoupling always
            // matches the current RBW.
            FILiteNameSpace.FISpec.DifFilterShapeEnum fiSpecIfFilterShape = default(FILiteNameSpace.FISpec.DifFilterShapeEnum);
            double fiSpecEquivNoiseBw = 0.0;
            // SharedSA fills in the effective RBW, the IF filter shape and the equivalent noise
            // bandwidth through the three ref arguments.
            SharedSA.DeriveFinalBwState(s.ResolutionBandwidth, (DerivedCoupling.SweepType == SASweepType.Step), s.DiagControl.IFBWSelection, s.DiagControl.AdjustmentMode,
                ref fiSpecResBw, ref fiSpecIfFilterShape, ref fiSpecEquivNoiseBw);
            DerivedCoupling.EffectiveResBw = fiSpecResBw;
            DerivedCoupling.IfBwFilterShape = fiSpecIfFilterShape;
            DerivedCoupling.EquivalentNoiseBW = fiSpecEquivNoiseBw;

            // if coupling modified s, indicate this to UI for display or persistence or recall
            return (saveRBW != s.ResolutionBandwidth);
        }

        private void MkrSetCenterFreq(double freq, SessionId id)
        {
            // Each marker helper runs the same change operation used for that setting, passing the
            // setting's data element and the new value.
            this.CenterFreqChangeOp.Execute(id, new DataElement[] { this.SetGroup.CenterFrequency }, freq);
        }

        private void MkrSetStartFreq(double freq, SessionId id)
        {
            this.StartFreqChangeOp.Execute(id, new DataElement[] { this.SetGroup.StartFrequency }, freq);
        }

        private void MkrSetStopFreq(double freq, SessionId id)
        {
            this.StopFreqChangeOp.Execute(id, new DataElement[] { this.SetGroup.StopFrequency }, freq);
        }

        private void MkrSetRefLevel(double refLevel, SessionId id)
        {
            // The reference level is passed through the flexible amplitude I/O element, not a
            // settings field.
            this.GuiRefLevelChangeOp.Execute(id, new DataElement[] { this.GuiFlexiAmplLevelIO }, refLevel);
        }

        private void MkrSetTnLTuneFrequency(double tuneFreq, SessionId id)
        {
            this.TnLDemodFrequencyChangeOp.Execute(id, new DataElement[] { this.SetGroup.TnLControl.TuneFrequency }, tuneFreq);
        }

        private void GetMinSpanParms(GPSA_Settings s, out double MinBumpSpan, out double MinNonZspanSpan)
        {
            // The bump span is the smaller of the current span and the nominal minimum; the
            // non-zero-span minimum starts at its constant.
            MinBumpSpan = Math.Min(s.SpanFrequency, Constants.NOM_MIN_BUMP_NONZSPAN_SPAN); // min backup value
            MinNonZspanSpan = Constants.MIN_NONZEROSPAN_SPAN;   // 10 Hz is about as low as IF supports, and this is pretty smooth

            // ensure minimum span supports measurements that are active
            double measSpan = 0.0;

            if (this.DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.ChannelPower))
            {
                measSpan = s.cpIntegratingBW;
            }
            // When both channel power and ACP are active, the ACP span wins because it is assigned
            // last.
            if (this.DerivedCoupling.IsMeasurement(SaDerivedMeasSelect.AdjacentChannelPower))
            {
                measSpan = this.DerivedCoupling.AcpDerivedSpan;
            }

            // Both minimums are raised to at least the active measurement's span; with no
            // measurement active, measSpan stays 0 and neither changes.
            if (MinNonZspanSpan < measSpan)
            {
                MinNonZspanSpan = measSpan;
            }

            if (MinBumpSpan < measSpan)
            {
                MinBumpSpan = measSpan;
            }
        }
    }
}
