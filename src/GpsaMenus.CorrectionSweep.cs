/*
 * Builds the softkey menu definitions for amplitude setup, amplitude corrections (antenna and
 * cable, with their edit/save/recall submenus) and sweep control, plus the rows the array editor
 * shows for a correction table. Each builder creates key definitions and registers them in the
 * caller's softkeys dictionary under a GpsaSoftKeys value. It places some of them in numbered
 * slots 0 to 5 of a menu and nests submenus through SubMenuKeyDefinition. Several menus reuse keys
 * read from MyKeys, such as the Back key, so those keys must be present before the builders run.
 * CreateCorrectionEditList repopulates the shared CorrectionGroupSettings from the chosen
 * correction set, binds rows to it, and records in m_BeginTableIndex where the data rows begin.
 */
using System;
using System.Collections.Generic;

using Agilent.CYVOTOR.Explorer.Softkey;

using Agilent.Cdf.Api;
using Agilent.Cdf.Api.UI;
using Agilent.Cdf.Api.UI.Gui;
using Agilent.Cdf.Api.UI.UIAdapters;

using Agilent.CYVOTOR.Explorer.Utility;
using Agilent.CYVOTOR.Explorer.Applications.Common;
using Agilent.CYVOTOR.Explorer.ApplicationComponents;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using System.Windows.Forms;

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
    public partial class GpsaMenus : IDisposable
    {
        /// <summary>
        /// Slot layout: 0 Autoscale, 1 amplitude unit, 2 the Corrections submenu key, 3 external
        /// gain, 4 preamp when the option is present, 5 Back. Keys go into softkeys through
        /// Dictionary.Add, so building this twice with the same dictionary fails on the first
        /// duplicate key.
        /// </summary>
        private SoftkeyMenuDefinition MoreAmplSetup_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition theSoftkeyMenuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;

            skDef = new ActionKeyDefinition("Autoscale", this.theGuiSessionId, Support.DoAutoscaleOp);
            softkeys.Add(GpsaSoftKeys.Autoscale, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(0, skDef);

            // The allowed unit enums are cast to ints because the pick list takes integer choices;
            // both this scalar list and the field-strength list below write the same
            // PresentationAmplitudeUnit setting through the same change op.
            YAxisUnit[] unitArray = SharedSA.AllowableScalarAmplUnits();
            int[] units = new int[unitArray.Length];
            for (int i = 0; i < unitArray.Length; i++)
                units[i] = (int)unitArray[i];
            skDef = new PickListKeyDefinition("Unit", units, Support.SetGroup.TraceControl.PresentationAmplitudeUnit, theGuiSessionId, m_ParentControl, Support.AmplitudeUnitChangeOp);
            ((PickListKeyDefinition)skDef).ShowValueOnKey = true;
            softkeys.Add(GpsaSoftKeys.AmplitudeUnit, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(1, skDef);

            // This second unit key, for field-strength units, is created disabled and registered
            // under AmplitudeUnitTransducer but is not placed in any slot here; slot 2 gets the
            // corrections submenu instead, so this key is reachable only through the softkeys
            // dictionary.
            YAxisUnit[] unitArray2 = SharedSA.AllowableFieldStrengthScalarAmplUnits();
            int[] units2 = new int[unitArray2.Length];
            for (int i = 0; i < unitArray2.Length; i++)
                units2[i] = (int)unitArray2[i];
            skDef = new PickListKeyDefinition("Unit", units2, Support.SetGroup.TraceControl.PresentationAmplitudeUnit, theGuiSessionId, m_ParentControl, Support.AmplitudeUnitChangeOp);
            ((PickListKeyDefinition)skDef).ShowValueOnKey = true;
            skDef.ButtonEnabled = false;
            softkeys.Add(GpsaSoftKeys.AmplitudeUnitTransducer, skDef);
            // The Corrections submenu key is read from MyKeys, not created here, so it has to be
            // present there before this menu is built; BuildAmpCorrMenus is what creates that key.
            theSoftkeyMenuDef.SetKeyDefinition(2, MyKeys[GpsaMenus.GpsaSoftKeys.AmplCorrectionsSubMenu]);

            // The entry is labeled in dB by giving the active-entry key a unit element fixed at
            // DbmUnit.Db.
            skDef = new DoubleValKeyDefinition("External Gain", Support.SetGroup.ExternalGain_dB, theGuiSessionId, Support.ExtGainChangeOp);
            ((CDFActiveEntryKeyDefinition)skDef).UnitEnumElement = new EnumDataElement(DbmUnit.Db);
            softkeys.Add(GpsaSoftKeys.ExtGain, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(3, skDef);

            // The Preamp key is always registered, so lookups by GpsaSoftKeys.Preamp find it, but
            // it is placed in slot 4 only when Constants.OptionPreAmpForSA is set; otherwise slot
            // 4 is left unset.
            skDef = new BoolKeyDefinition("Preamp", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.PreampOnState, theGuiSessionId, Support.PreampChangeOp);
            softkeys.Add(GpsaSoftKeys.Preamp, skDef);
            if (Constants.OptionPreAmpForSA)
                theSoftkeyMenuDef.SetKeyDefinition(4, skDef);

            theSoftkeyMenuDef.SetKeyDefinition(5, MyKeys[GpsaMenus.GpsaSoftKeys.BackMenuKeyDef]);
            return theSoftkeyMenuDef;
        }

        /// <summary>
        /// Creates the two corrections menus, stores each in MyMenus, and wraps each in a submenu
        /// key registered in softkeys. The first call also builds the antenna and cable edit
        /// submenus and registers the Apply Corrections key that the second menu reuses.
        /// </summary>
        private void BuildAmpCorrMenus(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition amplCorrectionMenudef = AmplCorrections_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenus.GpsaMenuDef.AmplCorrections, amplCorrectionMenudef);
            SoftkeyDefinition skDef = new SubMenuKeyDefinition("Corrections", amplCorrectionMenudef);
            softkeys.Add(GpsaSoftKeys.AmplCorrectionsSubMenu, skDef);

            // The More Corrections menu takes the Apply Corrections key from MyKeys, so it depends
            // on that key, created by the call above, being found there.
            amplCorrectionMenudef = AnotherAmplCorrections_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenus.GpsaMenuDef.MoreAmplCorrections, amplCorrectionMenudef);
            skDef = new SubMenuKeyDefinition("More Corrections", amplCorrectionMenudef);
            softkeys.Add(GpsaSoftKeys.AnotherAmplCorrSubMenu, skDef);
        }

        /// <summary>
        /// Slots: 0 Apply Corrections, 1 antenna enable, 2 antenna edit submenu, 3 cable enable, 4
        /// cable edit submenu, 5 Back. The three on/off keys share AmpcorGeneralStateChangeOp, so
        /// toggling any of them sends the same change operation.
        /// </summary>
        private SoftkeyMenuDefinition AmplCorrections_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition theSoftkeyMenuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;

            skDef = new BoolKeyDefinition("Apply Corrections", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.TraceControl.AmplitudeCorrectionsOn, theGuiSessionId, Support.AmpcorGeneralStateChangeOp);
            softkeys.Add(GpsaSoftKeys.ApplyAmplCorrections, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(0, skDef);

            skDef = new BoolKeyDefinition("Antenna", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.TraceControl.AntennaAmpcorLoadEnable, theGuiSessionId, Support.AmpcorGeneralStateChangeOp);
            softkeys.Add(GpsaSoftKeys.AntennaAmpcorEnable, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(1, skDef);

            // The edit submenus are built inline, which also builds their correction edit lists,
            // and each is stored in MyMenus under its own menu id as well as wrapped in a submenu
            // key.
            SoftkeyMenuDefinition antennaEditMenudef = AntennaEdit_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenus.GpsaMenuDef.EditSaveRecallAntenna, antennaEditMenudef);
            skDef = new SubMenuKeyDefinition("Edit/Save/Recall Antennas", antennaEditMenudef);
            softkeys.Add(GpsaSoftKeys.AntennaEditSubMenu, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(2, skDef);

            skDef = new BoolKeyDefinition("Cable", BoolKeyDefinition.BoolVals.OnOff, Support.SetGroup.TraceControl.CableAmpcorLoadEnable, theGuiSessionId, Support.AmpcorGeneralStateChangeOp);
            softkeys.Add(GpsaSoftKeys.CableAmpcorEnable, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(3, skDef);

            SoftkeyMenuDefinition cableEditMenudef = CableEdit_SubMenuDef(softkeys);
            MyMenus.Add(GpsaMenus.GpsaMenuDef.EditSaveRecallCable, cableEditMenudef);
            skDef = new SubMenuKeyDefinition("Edit/Save/Recall Cables", cableEditMenudef);
            softkeys.Add(GpsaSoftKeys.CableEditSubMenu, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(4, skDef);

            theSoftkeyMenuDef.SetKeyDefinition(5, MyKeys[GpsaMenus.GpsaSoftKeys.BackMenuKeyDef]);
            return theSoftkeyMenuDef;
        }
        /// <summary>
        /// Holds only the same Apply Corrections key object used in the first corrections menu, in
        /// slot 0, and Back in slot 5; slots 1 to 4 are left unset.
        /// </summary>
        private SoftkeyMenuDefinition AnotherAmplCorrections_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition theSoftkeyMenuDef = new SoftkeyMenuDefinition();

            theSoftkeyMenuDef.SetKeyDefinition(0, MyKeys[GpsaMenus.GpsaSoftKeys.ApplyAmplCorrections]);

            theSoftkeyMenuDef.SetKeyDefinition(5, MyKeys[GpsaMenus.GpsaSoftKeys.BackMenuKeyDef]);
            return theSoftkeyMenuDef;
        }

        /// <summary>
        /// Takes the current settings snapshot and hands it with the session id to Support, which
        /// handles the save. retval is never changed, so the result is always false; the softkey
        /// callbacks below ignore it.
        /// </summary>
        private bool SaveCable(SessionId id)
        {
            bool retval = false;

            GPSA_Settings setGroupData = (GPSA_Settings)this.Support.SetGroup.GetData();
            this.Support.OnGuiSaveCableFile(setGroupData, id);

            return retval;
        }
        private bool SaveAntenna(SessionId id)
        {
            bool retval = false;

            GPSA_Settings setGroupData = (GPSA_Settings)this.Support.SetGroup.GetData();
            this.Support.OnGuiSaveAntennaFile(setGroupData, id);

            return retval;
        }
        /// <summary>
        /// Recall does not load a file itself; it passes the settings snapshot to Support to show
        /// the cable list for the session. Like the other three helpers, it always returns false.
        /// </summary>
        private bool RecallCable(SessionId id)
        {
            bool retval = false;

            GPSA_Settings setGroupData = (GPSA_Settings)this.Support.SetGroup.GetData();
            this.Support.OnShowCableListOperation(setGroupData, id);

            return retval;
        }
        private bool RecallAntenna(SessionId id)
        {
            bool retval = false;

            GPSA_Settings setGroupData = (GPSA_Settings)this.Support.SetGroup.GetData();
            this.Support.OnShowAntennaCorrectionList(setGroupData, id);

            return retval;
        }

        /// <summary>
        /// Slots: 0 Edit Antenna, 1 New, 2 Save, 3 Recall, 4 Storage Device, 5 Back. Edit and New
        /// share one row list and one rebuild callback, GetAntennaEditList; the true argument on
        /// the New key is the only difference between them.
        /// </summary>
        private SoftkeyMenuDefinition AntennaEdit_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition antennaMenuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;

            List<CdfListElementGroup> theList = CreateCorrectionEditList(Support.AntennaCorrection,
                                GPSA_CorrectionFactors.FileCategory.Antenna, true, theGuiSessionId);
            skDef = new CDFElementGroupKeyDefinition("Edit Antenna", theList, theGuiSessionId,
                                                     ArrayEditHandler,
                                                     false, GetAntennaEditList, false, "antenna");
            antennaMenuDef.SetKeyDefinition(0, skDef);

            skDef = new CDFElementGroupKeyDefinition("New", theList, theGuiSessionId, ArrayEditHandler, 
                false, GetAntennaEditList, true, "antenna");
            antennaMenuDef.SetKeyDefinition(1, skDef);

            // The callback ignores both of its arguments and always acts on the instance's
            // theGuiSessionId, not on a session passed in.
            skDef = new CallbackKeyDefinition("Save Antenna",
                (a, d) =>
                {
                    SaveAntenna(theGuiSessionId);

                });
            antennaMenuDef.SetKeyDefinition(2, skDef);

            skDef = new CallbackKeyDefinition("Recall Antenna",
                (a, d) =>
                {
                    RecallAntenna(theGuiSessionId);

                });
            antennaMenuDef.SetKeyDefinition(3, skDef);

            // The antenna and cable menus each build their own Storage Device key, but both bind
            // the same CorrectionFileStorageDevice setting, so changing it in one menu changes it
            // for the other.
            skDef = new EnumSubMenuKeyDefinition("Storage Device",
                Support.SetGroup.TraceControl.CorrectionFileStorageDevice,
                theGuiSessionId);
            antennaMenuDef.SetKeyDefinition(4, skDef);

            antennaMenuDef.SetKeyDefinition(5, MyKeys[GpsaMenus.GpsaSoftKeys.BackMenuKeyDef]);
            return antennaMenuDef;
        }

        /// <summary>
        /// The handler is fetched from the global CapabilityRegistrar on each access rather than
        /// stored, so each key built below gets whatever handler is registered at the time it is
        /// built.
        /// </summary>
        private static IArrayEditEntryHandler ArrayEditHandler
        {
            get { return (IArrayEditEntryHandler)CapabilityRegistrar.Instance.GetGlobal(typeof(IArrayEditEntryHandler)); }
        }

        /// <summary>
        /// Mirrors the antenna edit menu with the cable correction set and file category; it passes
        /// false for the antenna flag, so the list has no Antenna Unit row and its second column is
        /// headed as loss.
        /// </summary>
        private SoftkeyMenuDefinition CableEdit_SubMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition cableMenuDef = new SoftkeyMenuDefinition();
            SoftkeyDefinition skDef;

            List<CdfListElementGroup> theCableList = CreateCorrectionEditList(Support.CableCorrection,
                                GPSA_CorrectionFactors.FileCategory.Cable, false, theGuiSessionId);
            skDef = new CDFElementGroupKeyDefinition("Edit Cable", theCableList, theGuiSessionId,
                                                     ArrayEditHandler,
                                                     false, GetCableEditList, false, "cable");
            cableMenuDef.SetKeyDefinition(0, skDef);

            skDef = new CDFElementGroupKeyDefinition("New", theCableList, theGuiSessionId, ArrayEditHandler, 
                false, GetCableEditList, true, "cable");
            cableMenuDef.SetKeyDefinition(1, skDef);

            skDef = new CallbackKeyDefinition("Save Cable",
                (a, d) =>
                {
                    SaveCable(theGuiSessionId);

                });
            cableMenuDef.SetKeyDefinition(2, skDef);

            skDef = new CallbackKeyDefinition("Recall Cable",
                (a, d) =>
                {
                    RecallCable(theGuiSessionId);

                });
            cableMenuDef.SetKeyDefinition(3, skDef);

            skDef = new EnumSubMenuKeyDefinition("Storage Device",
                Support.SetGroup.TraceControl.CorrectionFileStorageDevice,
                theGuiSessionId);
            cableMenuDef.SetKeyDefinition(4, skDef);

            cableMenuDef.SetKeyDefinition(5, MyKeys[GpsaMenus.GpsaSoftKeys.BackMenuKeyDef]);
            return cableMenuDef;
        }

        /// <summary>
        /// Holds the table index last passed to GetSelectedTableItemCallback; the setter lets other
        /// code overwrite it directly.
        /// </summary>
        public int CurrentDataIndex
        {
            get { return m_CurrentDataIndex;}
            set { m_CurrentDataIndex = value;}
        }
        /// <summary>
        /// Used as each data row's selectedTableItem callback. It records currentIndex, then
        /// returns the selection held in the correction settings, not currentIndex; any negative
        /// selection is reported as -1. For example, a stored index of 3 returns 3 and a stored -2
        /// returns -1.
        /// </summary>
        public int GetSelectedTableItemCallback(int currentIndex)
        {
            m_CurrentDataIndex = currentIndex;

            CorrectionSnapshot correctionSet = (CorrectionSnapshot)Support.CorrectionGroupSettings.GetData();
            if (correctionSet.SelectedCorrectionIndex >= 0)
                return correctionSet.SelectedCorrectionIndex;
            return -1;

        }

        /// <summary>
        /// Always returns false and serves as the IsEnabled test of the Freq Interpolation row, so
        /// that row is shown but disabled in every correction list.
        /// </summary>
        public bool LogFreqInterpEnabledForCorrection()
        {
            return false;
        }
        /// <summary>
        /// Builds the rows shown by the array editor, in order: a Header row whose table action
        /// clears the data, Description, a blank separator, a Correction Units separator, Antenna
        /// Unit (antenna only), Freq Interpolation, a blank separator, the column header row, then
        /// the data rows. Cable and antenna differ only in the change and clear ops chosen, the
        /// Antenna Unit row and the column header text.
        /// </summary>
        public List<CdfListElementGroup> CreateCorrectionEditList(GPSA_CorrectionFactors.Corrections corrections,
            GPSA_CorrectionFactors.FileCategory fileType, bool bIsAntenna, GuiSessionId session)
        {
            List<CdfListElementGroup> theList = new List<CdfListElementGroup>();

            GroupCommandUIAction groupCommandAction;

            // Every editable row below sends this one table-changed op, so an edit of any field is
            // reported as a change to the whole cable or antenna table.
            if (fileType == GPSA_CorrectionFactors.FileCategory.Cable)
                groupCommandAction = Support.CableTableChangedOp;
            else
                groupCommandAction = Support.AntennaTableChangedOp;

            CdfListElementGroup cdfLine = new CdfListElementGroup();
            cdfLine.label = "Header";
            cdfLine.bIsLineSeparator = true;
            cdfLine.commandUIAction = null;
            cdfLine.numericParameter = null;
            if (fileType == GPSA_CorrectionFactors.FileCategory.Cable)
                cdfLine.tableGroupCommandAction = Support.ClearCableDataOp;
            else
                cdfLine.tableGroupCommandAction = Support.ClearAntennaDataOp;

            theList.Add(cdfLine);

            // Repopulate must come before any data element is read from CorrectionGroupSettings,
            // because the rows bind to those elements, which must carry the values of the
            // correction set passed in rather than the set loaded last.
            Support.CorrectionGroupSettings.Repopulate(corrections);
            cdfLine = new CdfListElementGroup();
            cdfLine.label = "Description";
            cdfLine.stringDataElement = Support.CorrectionGroupSettings.Description;
            cdfLine.commandUIAction = groupCommandAction;
            cdfLine.stringParameter = new StringParameter(cdfLine.stringDataElement, session);
            theList.Add(cdfLine);

            cdfLine = new CdfListElementGroup();
            cdfLine.label = "";
            cdfLine.bIsLineSeparator = true;
            cdfLine.commandUIAction = null;
            cdfLine.numericParameter = null;
            theList.Add(cdfLine);

            cdfLine = new CdfListElementGroup();
            cdfLine.label = "Correction Units";
            cdfLine.bIsLineSeparator = true;
            cdfLine.commandUIAction = null;
            cdfLine.numericParameter = null;
            theList.Add(cdfLine);

            if (bIsAntenna)
            {
                cdfLine = new CdfListElementGroup();
                cdfLine.label = "Antenna Unit";
                cdfLine.enumDataElement = Support.CorrectionGroupSettings.AntennaUnit;
                cdfLine.commandUIAction = groupCommandAction;
                cdfLine.enumParameter = new EnumParameter(cdfLine.enumDataElement, session);
                theList.Add(cdfLine);
            }

            cdfLine = new CdfListElementGroup();
            cdfLine.label = "Freq Interpolation";
            cdfLine.enumDataElement = Support.CorrectionGroupSettings.FrequencyInterpolation;
            cdfLine.commandUIAction = groupCommandAction;
            cdfLine.enumParameter = new EnumParameter(cdfLine.enumDataElement, session);
            cdfLine.IsEnabled = LogFreqInterpEnabledForCorrection;
            theList.Add(cdfLine);

            cdfLine = new CdfListElementGroup();
            cdfLine.label = "";
            cdfLine.bIsLineSeparator = true;
            cdfLine.commandUIAction = null;
            cdfLine.numericParameter = null;
            theList.Add(cdfLine);

            // label2 holds the two column captions; the second column reads as a gain factor for
            // antennas and as loss in dB for cables, although both bind to the Loss element below.
            cdfLine = new CdfListElementGroup();
            cdfLine.label2[0] = "Frequency";
            if (bIsAntenna)
                cdfLine.label2[1] = "Gain Factor";
            else
                cdfLine.label2[1] = "Loss (dB)";
            cdfLine.bIsLineSeparator = true;
            cdfLine.commandUIAction = null;
            cdfLine.numericParameter = null;
            theList.Add(cdfLine);

            // The data rows start after every row added above, so m_BeginTableIndex is 8 for an
            // antenna list and 7 for a cable list, which lacks the Antenna Unit row. It is one
            // shared field, so the most recent call sets it, whichever kind of list that was.
            m_BeginTableIndex = theList.Count;

            // Always builds MAX_Correction_DATA_POINTS data rows, whatever the table length, so CorrectionDataCollection
            // must hold at least MAX_Correction_DATA_POINTS entries. Rows at or past corrections.list.Count are created but
            // disabled, which lets entries be added later without rebuilding the list.
            for (int i = 0; i < CorrectionGroup.MAX_Correction_DATA_POINTS; i++)
            {
                cdfLine = new CdfListElementGroup();
                cdfLine.bLineCanBeDeleted = true;
                cdfLine.selectedTableItem = GetSelectedTableItemCallback;
                // dataTableOffset maps a table row number to a list position: data row i sits at
                // list index dataTableOffset + i, so row 0 of a cable list is at index 7.
                cdfLine.dataTableOffset = m_BeginTableIndex;
                cdfLine.numberOfDataColumns = 2;
                // With a table of 5 points, rows 0 to 4 are enabled and the remaining rows are
                // disabled.
                if (i < corrections.list.Count)
                    cdfLine.bLineIsEnabled = true;
                else
                    cdfLine.bLineIsEnabled = false;

                cdfLine.doubleDataElement2[0] = Support.CorrectionGroupSettings.CorrectionDataCollection[i].Frequency;
                cdfLine.commandUIAction2[0] = groupCommandAction;
                cdfLine.numericParameter2[0] = new NumericParameter(cdfLine.doubleDataElement2[0], session);

                // Column 1 binds the Loss element for both file types; only the header row decides
                // whether it is presented as loss or as gain.
                cdfLine.doubleDataElement2[1] = Support.CorrectionGroupSettings.CorrectionDataCollection[i].Loss;
                cdfLine.commandUIAction2[1] = groupCommandAction;
                cdfLine.numericParameter2[1] = new NumericParameter(cdfLine.doubleDataElement2[1], session);


                theList.Add(cdfLine);
            }

            return theList;
        }

        /// <summary>
        /// Rebuilds the cable list on demand for the edit keys. The id argument is not used; the
        /// list is always bound to theGuiSessionId. Each call repopulates the shared correction
        /// settings from the cable set and resets m_BeginTableIndex.
        /// </summary>
        public List<CdfListElementGroup> GetCableEditList(SessionId id)
        {
            return CreateCorrectionEditList(Support.CableCorrection,
                     GPSA_CorrectionFactors.FileCategory.Cable, false, theGuiSessionId);
        }

        /// <summary>
        /// Antenna counterpart of GetCableEditList, with the same handling of the id argument and
        /// the same effect on the shared settings and table offset.
        /// </summary>
        public List<CdfListElementGroup> GetAntennaEditList(SessionId id)
        {                  
            return CreateCorrectionEditList(Support.AntennaCorrection,
                     GPSA_CorrectionFactors.FileCategory.Antenna, true, theGuiSessionId);
        }
        /// <summary>
        /// Slots: 0 Single, 1 Continuous, 2 Restart, 3 Resolution, 4 acquisition, 5 the trigger
        /// settings submenu; none of the six slots holds a Back key.
        /// </summary>
        private SoftkeyMenuDefinition Sweep_SoftkeyMenuDef(Dictionary<GpsaSoftKeys, SoftkeyDefinition> softkeys)
        {
            SoftkeyMenuDefinition theSoftkeyMenuDef = new SoftkeyMenuDefinition();   
            SoftkeyDefinition skDef;

            skDef = new ActionKeyDefinition("Single", theGuiSessionId, Support.SingleActionOp);
            softkeys.Add(GpsaSoftKeys.SwpSingle, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(0, skDef);

            skDef = new BoolKeyDefinition("Continuous", BoolKeyDefinition.BoolVals.OnOff,
                Support.SetGroup.FlowControl.ContinuousSweep, theGuiSessionId, Support.ContinuousSweepChangeOp);
            softkeys.Add(GpsaSoftKeys.SwpContinuous, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(1, skDef);

            skDef = new ActionKeyDefinition("Restart", theGuiSessionId, Support.RestartActionOp);
            softkeys.Add(GpsaSoftKeys.SwpRestart, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(2, skDef);

            // Resolution is limited to these fixed point counts; the key is given only these
            // values and writes the chosen one to NumberOfPoints.
            int[] resolutionPoints = new int[] { 101, 201, 401, 601, 801, 1001 };
            skDef = new FixedValueSubMenuKeyDefinition("Resolution", resolutionPoints, 
                Support.SetGroup.NumberOfPoints, theGuiSessionId, Support.NumberOfPointsChangeOp);
            softkeys.Add(GpsaSoftKeys.SwpResolution, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(3, skDef);   
 
            // One key covers both the manual dwell value, MinimumDwellPerBin with its change op,
            // and the auto/manual switch, AutoDwell with its own op.
            skDef = new AutoManualValueKeyDefinition( "SwpAcquisition",
                Support.SetGroup.MinimumDwellPerBin, theGuiSessionId, Support.DwellFactorChangeOp, null,
                Support.SetGroup.AutoDwell, Support.AutoDwellChangeOp, null, null);
            softkeys.Add(GpsaSoftKeys.SwpAcquisition, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(4, skDef);

            // The Sweep Time key is registered but not placed in a slot; the menu activation
            // handler set up below receives it as its user object.
            DoubleValKeyDefinition mykeydef;
            mykeydef = new DoubleValKeyDefinition("Sweep Time", Support.SetGroup.ZspanSweepTime,
                theGuiSessionId, Support.SweeptimeChangeOp);
            mykeydef.ShowValueOnKey = true;
            // Knob turns on this key step through STimeOrDelayAccel; the settings group is passed
            // as the user object, which that method does not read.
            mykeydef.RPGAccelerator = STimeOrDelayAccel;
            mykeydef.RPGAcceleratorUserVal = Support.SetGroup;
            softkeys.Add(GpsaSoftKeys.SwpZSpanSweepTime, mykeydef);

            skDef = new SubMenuKeyDefinition("TriggerSettings_2lineTitle",
                TriggerSettings_SubMenuDef(softkeys));
            softkeys.Add(GpsaSoftKeys.TriggerSettingsSubMenu, skDef);
            theSoftkeyMenuDef.SetKeyDefinition(5, skDef);

            // On each activation of this menu the handler runs with MenuActivationUserObject,
            // which is the sweep time key set next.
            theSoftkeyMenuDef.SoftkeyMenuActivation +=
                this.VirtualKeyPressOnMenuActivation;
            theSoftkeyMenuDef.MenuActivationUserObject =
                softkeys[GpsaSoftKeys.SwpZSpanSweepTime];
            return theSoftkeyMenuDef;
        }

        /// <summary>
        /// Scales the step to the current value, so each knob tick changes the sweep time by a
        /// fraction of itself and not by a fixed amount. A value of zero is replaced by 1e-6 first,
        /// because a step proportional to zero would be zero and the knob could never move the
        /// value off zero. For example, at 0 the step is 1e-6 * (TimeRpgTickFraction * RPGTicks + TicksPerSecond /
        /// TimeRpgSpeedDivisor). The TicksPerSecond term makes the step larger when the knob turns faster.
        /// </summary>
        private double STimeOrDelayAccel(int RPGTicks, double currentValue, double TicksPerSecond, object userObj, SessionId session)
        {
            double val = currentValue;
            if (val == 0)
                val = 1e-6;
            double delta = val * (TimeRpgTickFraction * RPGTicks + TicksPerSecond / TimeRpgSpeedDivisor);
            // The step is added to currentValue, not to the substituted val, so starting from 0
            // the result is the step itself. The sign of delta follows the bracket, so a negative
            // tick count lowers the value only when its term outweighs the TicksPerSecond term.
            return currentValue + delta;
        }
    }
}
