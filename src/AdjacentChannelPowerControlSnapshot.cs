/*
 * Holds the settings of an adjacent channel power control as a plain data object: three offset
 * snapshots plus a current one, a selected offset number, a limit-test flag, measurement and
 * reference types, a reference value, three per-offset limit snapshots and a relative unit. The
 * constructor gives every snapshot-typed member its own fresh default object.
 * GetCustomPropertyHelper exposes each property by name through a getter and setter delegate pair.
 * Clone returns a copy whose nested snapshots are cloned rather than shared, so it dereferences
 * each of them and expects none to be null.
 */
namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
	using System;
	using System.Collections.Generic;
using Agilent.Cdf.Api.UI;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer;
using Agilent.CYVOTOR.Explorer.Utility;

/// <summary>
/// Snapshot class for AdjacentChannelPowerControl.
/// </summary>
[System.Reflection.Obfuscation(Exclude = true)]
public class AdjacentChannelPowerControlSnapshot : ICloneable, ICustomPropertyProvider
{
	#region Properties

	/// <summary>
	/// Gets or sets Offsets.
	/// </summary>
	/// <value>Offsets.</value>
	public GpsaAcpOffsetSnapshot[] Offsets { get; set; }

	/// <summary>
	/// Gets or sets CurrentOffset.
	/// </summary>
	/// <value>CurrentOffset.</value>
	public GpsaAcpOffsetSnapshot CurrentOffset { get; set; }

	/// <summary>
	/// Gets or sets SelectedOffset.
	/// </summary>
	/// <value>SelectedOffset.</value>
	public int SelectedOffset { get; set; }

	/// <summary>
	/// Gets or sets  EnabledOffsetLimitTest.
	/// </summary>
	/// <value>EnabledOffsetLimitTest.</value>
	public bool EnabledOffsetLimitTest { get; set; }

	/// <summary>
	/// Gets or sets ACPMeasType.
	/// </summary>
	/// <value>ACPMeasType.</value>
	public Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer.ACPMeasureTypeEnum ACPMeasType { get; set; }

	/// <summary>
	/// Gets or sets ACPRefMeasType.
	/// </summary>
	/// <value>ACPRefMeasType.</value>
	public Agilent.CYVOTOR.Explorer.ApplicationComponents.SpectrumAnalyzer.ACPRefTypeEnum ACPRefMeasType { get; set; }

	/// <summary>
	/// Gets or sets ACPRefValue.
	/// </summary>
	/// <value>ACPRefValue.</value>
	public double ACPRefValue { get; set; }

	/// <summary>
	/// Gets or sets Offset1Limit.
	/// </summary>
	/// <value>Offset1Limit.</value>
	public GpsaAcpOffsetLimitSnapshot Offset1Limit { get; set; }

	/// <summary>
	/// Gets or sets Offset2Limit.
	/// </summary>
	/// <value>Offset2Limit.</value>
	public GpsaAcpOffsetLimitSnapshot Offset2Limit { get; set; }

	/// <summary>
	/// Gets or sets Offset3Limit.
	/// </summary>
	/// <value>Offset3Limit.</value>
	public GpsaAcpOffsetLimitSnapshot Offset3Limit { get; set; }

	/// <summary>
	/// Gets or sets AcpRelativeUnit
	/// </summary>
	/// <value>AcpRelativeUnit</value>
	public ExtendedDbmUnit AcpRelativeUnit { get; set; }

	#endregion
	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="AdjacentChannelPowerControlSnapshot"/> class.
	/// </summary>
	public AdjacentChannelPowerControlSnapshot()
	{
		// CurrentOffset is its own object, separate from the array entries, so changing it does
		// not change Offsets[SelectedOffset - 1] until code copies it across.
		this.CurrentOffset = new GpsaAcpOffsetSnapshot();
		// An array of reference types starts with three null slots; the loop below fills them so
		// Clone and indexing callers never meet a null entry.
		this.Offsets = new GpsaAcpOffsetSnapshot[3];
		for (int i = 0; i < this.Offsets.Length; ++i)
		{
			// Each slot gets a distinct instance; sharing one object across slots would make an
			// edit to one offset show up in all three.
			this.Offsets[i] = new GpsaAcpOffsetSnapshot();
		}

		// SelectedOffset is 1-based; callers index Offsets[SelectedOffset - 1].
		this.SelectedOffset = 1;
		// The three limits are separate properties rather than an array, so code that picks the
		// limit for the selected offset has to choose among Offset1Limit to Offset3Limit itself.
		this.Offset1Limit = new GpsaAcpOffsetLimitSnapshot();
		this.Offset2Limit = new GpsaAcpOffsetLimitSnapshot();
		// AcpRelativeUnit is not set here and keeps its type's default until a caller assigns it.
		this.Offset3Limit = new GpsaAcpOffsetLimitSnapshot();
    }

	#endregion

	#region ICustomPropertyProvider Members

	/// <summary>
	/// Get the custom property helper.
	/// </summary>
	/// <returns>
	/// Custom property helper.
	/// </returns>
	public CustomPropertyHelper GetCustomPropertyHelper()
	{
		// Builds a new helper on every call from a list of eleven name and delegate pairs, one per
		// public property; the names match the property names, so renaming a property without
		// updating its string breaks lookups by name.
		return new CustomPropertyHelper(
		new List<ISnapshotPropertyInfo>(
		new ISnapshotPropertyInfo[] 
        { 
            new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, GpsaAcpOffsetSnapshot[]>(
            "Offsets",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                // The index argument is ignored by every getter and setter here, since none of
                // these properties is indexed; the getter returns the live array, not a copy.
                return snapshot.Offsets;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, GpsaAcpOffsetSnapshot[] value, object[] index)
            {
                // Replacing the array this way accepts any length or null entries; Clone copies
                // whatever length is present, but code that expects three offsets is not
                // protected.
                snapshot.Offsets = value;
            }),

		    new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, GpsaAcpOffsetSnapshot>(
            "CurrentOffset",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.CurrentOffset;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, GpsaAcpOffsetSnapshot value, object[] index)
            {
                snapshot.CurrentOffset = value;
            }),

		    new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, int>(
            "SelectedOffset",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.SelectedOffset;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, int value, object[] index)
            {
                // No range check is made, so a value outside 1 to 3 is stored as given.
                snapshot.SelectedOffset = value;
            }),

		    new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, bool>(
            "EnabledOffsetLimitTest",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.EnabledOffsetLimitTest;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, bool value, object[] index)
            {
                snapshot.EnabledOffsetLimitTest = value;
            }),

		    new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, ACPMeasureTypeEnum>(
            "ACPMeasType",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.ACPMeasType;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, ACPMeasureTypeEnum value, object[] index)
            {
                snapshot.ACPMeasType = value;
            }),

		    new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, ACPRefTypeEnum>(
            "ACPRefMeasType",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.ACPRefMeasType;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, ACPRefTypeEnum value, object[] index)
            {
                snapshot.ACPRefMeasType = value;
            }),

		    new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, double>(
            "ACPRefValue",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.ACPRefValue;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, double value, object[] index)
            {
                snapshot.ACPRefValue = value;
            }),

			new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, GpsaAcpOffsetLimitSnapshot>(
            "Offset1Limit",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.Offset1Limit;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, GpsaAcpOffsetLimitSnapshot value, object[] index)
            {
                snapshot.Offset1Limit = value;
            }),

			new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, GpsaAcpOffsetLimitSnapshot>(
            "Offset2Limit",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.Offset2Limit;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, GpsaAcpOffsetLimitSnapshot value, object[] index)
            {
                snapshot.Offset2Limit = value;
            }),

			new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, GpsaAcpOffsetLimitSnapshot>(
            "Offset3Limit",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.Offset3Limit;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, GpsaAcpOffsetLimitSnapshot value, object[] index)
            {
                snapshot.Offset3Limit = value;
            }),

			new CustomPropertyInfo<AdjacentChannelPowerControlSnapshot, ExtendedDbmUnit>(
            "AcpRelativeUnit",
            delegate (AdjacentChannelPowerControlSnapshot snapshot, object[] index)
            {
                return snapshot.AcpRelativeUnit;
            },
            delegate (AdjacentChannelPowerControlSnapshot snapshot, ExtendedDbmUnit value, object[] index)
            {
                // The final ToArray turns the list back into an array for the helper's
                // constructor.
                snapshot.AcpRelativeUnit = value;
            })
		}).ToArray());
	}
	#endregion

	/// <summary>
	/// Clone this instance.
	/// </summary>
	/// <returns>
	/// A new object that is a copy of this instance.
	/// </returns>
	public object Clone()
	{
		// MemberwiseClone copies the value-typed members (SelectedOffset, EnabledOffsetLimitTest,
		// both enum types and ACPRefValue) and, at this point, every reference as well; the lines
		// below replace the shared snapshot references with clones.
		AdjacentChannelPowerControlSnapshot result = (AdjacentChannelPowerControlSnapshot)MemberwiseClone();
		// Throws if CurrentOffset was set to null through its setter or the helper.
		result.CurrentOffset = (GpsaAcpOffsetSnapshot)this.CurrentOffset.Clone();
		// Array Clone yields a new array of the same length holding the same element references,
		// so the loop must then clone each element to avoid sharing offsets with the source.
		result.Offsets = (GpsaAcpOffsetSnapshot[])this.Offsets.Clone();
		// Iterates over the source length, which equals the new array's length, so an array of any
		// size assigned through the setter is copied in full.
		for (int i = 0; i < this.Offsets.Length; ++i)
		{
			result.Offsets[i] = (GpsaAcpOffsetSnapshot)this.Offsets[i].Clone();
		}

		// Each limit is cloned in turn; a null limit throws here rather than producing a partial
		// copy, because result is only returned after all three succeed.
		result.Offset1Limit = (GpsaAcpOffsetLimitSnapshot)this.Offset1Limit.Clone();
		result.Offset2Limit = (GpsaAcpOffsetLimitSnapshot)this.Offset2Limit.Clone();
		result.Offset3Limit = (GpsaAcpOffsetLimitSnapshot)this.Offset3Limit.Clone();

		// AcpRelativeUnit is not replaced after MemberwiseClone, so the copy holds the same value
		// or reference as the source.
		return result;

	}
}
}
