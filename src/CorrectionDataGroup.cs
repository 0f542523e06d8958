/*
 * Couples one frequency element and one loss element into a data group, and describes a matching
 * snapshot of two doubles. The group hands its two elements to Populate together with the snapshot
 * type. The snapshot exposes its Frequency and Loss values through a property helper built from
 * getter and setter delegates, under the names "Frequency" and "Loss". Both group properties have
 * public setters, so Repopulate has to run after either element is replaced for Populate to see
 * the new one.
 */
#region using
using System.Collections.Generic;
using Agilent.Cdf.Api.UI;
#endregion

namespace Agilent.CYVOTOR.Explorer.Applications.GPSA
{
///	<summary>
///	Indicate a type of element which will contain measurement values.
///	</summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	public class CorrectionDataGroup : DataElementGroup
	{
		public CorrectionDataGroup()
		{
			// Frequency starts at 0 with two fixed decimal places, and Loss starts at 0 with
			// three.
			this.Frequency = new FrequencyDataElement(0, AccuracyFactory.Fixed(2));
			this.Loss = new DoubleDataElement(0, AccuracyFactory.Fixed(3));
			// The elements go in as Frequency then Loss, the same order in which the snapshot's
			// helper lists its properties.
			this.Populate(typeof(CorrectionDataSnapshot),
				this.Frequency, this.Loss);
		}

		/// <summary>
		/// Repeats the constructor's Populate call with whatever elements the two properties hold
		/// at the time of the call.
		/// </summary>
		public void Repopulate()
		{
			this.Populate(typeof(CorrectionDataSnapshot),
				this.Frequency, this.Loss);
		}

		public FrequencyDataElement Frequency
		{
			get;
			set;
		}

		public DoubleDataElement Loss
		{
			get;
			set;
		}

	}

///	<summary>
///	A snapshot of a measurement data group.
///	</summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	public class CorrectionDataSnapshot : ICustomPropertyProvider
	{
		public CorrectionDataSnapshot()
		{
		}

		#region ICustomPropertyProvider Members

		public CustomPropertyHelper GetCustomPropertyHelper()
		{
			// A new helper is built on each call. Each delegate ignores its index argument and
			// reads or writes the matching auto-property of the snapshot it is given.
			return new CustomPropertyHelper(new List<ISnapshotPropertyInfo>()
			                                	{
			                                		new CustomPropertyInfo<CorrectionDataSnapshot, double>("Frequency", 
			                                		                                                       delegate(CorrectionDataSnapshot snapshot, object[] index)
			                                		                                                       	{
			                                		                                                       		return snapshot.Frequency;
			                                		                                                       	}, 
			                                		                                                       delegate(CorrectionDataSnapshot snapshot, double value, object[] index)
			                                		                                                       	{
			                                		                                                       		snapshot.Frequency = value;
			                                		                                                       	}),
													new CustomPropertyInfo<CorrectionDataSnapshot, double>("Loss", 
			                                		                                                       delegate(CorrectionDataSnapshot snapshot, object[] index)
			                                		                                                       	{
			                                		                                                       		return snapshot.Loss;
			                                		                                                       	}, 
			                                		                                                       delegate(CorrectionDataSnapshot snapshot, double value, object[] index)
			                                		                                                       	{
			                                		                                                       		snapshot.Loss = value;
			                                		                                                       	})
			                                	}.ToArray());
		}

		#endregion

		/// <summary>
		/// No range or unit check is applied to either value here.
		/// </summary>
		public double Frequency
		{
			get;
			set;
		}

		public double Loss
		{
			get;
			set;
		}

	}
}
