using System;
using System.Diagnostics;
using System.Globalization;


namespace ZennoVex.Nimbus
{
	/// <summary>
	/// This class represents the information required to simulate a softkey or query.
	/// </summary>
	[DebuggerDisplay("Style = {Style}, DataMapCount = {this.DataMap.Count}")]
	public class SimulationInfo: ICloneable
	{
		private ModelSpecificCollection<SimulationData> _dataMap;
		private SimulationStyle _style;


		public SimulationInfo( )
		{
			// New instances default to manual simulation with an empty data map.
			this.Style = SimulationStyle.Manual;
			this.DataMap = new ModelSpecificCollection< SimulationData >( );
		}

		/// <summary>
		/// Mapping of Ids to data.
		/// </summary>
		public ModelSpecificCollection<SimulationData> DataMap
		{
			get
			{
				return _dataMap;
			}

			private set
			{
				_dataMap = value;
			}
		}

		/// <summary>
		/// The style of simulation requested.
		/// </summary>
		public SimulationStyle Style
		{
			get
			{
				return _style;
			}

			set
			{
				_style = value;
			}
		}


		/// <summary>
		/// Helper method to check whether all simulation data values are
		/// numeric values that lie within a specified range (end points inclusive).
		/// </summary>
		/// <param name="min">The minimum set value.</param>
		/// <param name="max">The maximum set value.</param>
		/// <returns>
		/// Whether or not all numeric data is within the specified range.
		/// </returns>
		public bool AreAllNumericValuesWithinRange( double min, double max )
		{
			foreach( SimulationData data in this.DataMap.Values )
			{
				// This throws FormatException when any value is not a number in invariant culture,
				// for example "1,5", so call it only when every entry is numeric. An empty map
				// returns true.
				double value = Double.Parse( data.Value, CultureInfo.InvariantCulture );

				// Both end points count as inside. With min 0 and max 10, the values 0 and 10 pass
				// and 10.5 fails.
				if( (value < min) || (value > max) )
				{
					return( false );
				}
			}

			return( true );
		}


		/// <summary>
		/// Helper method to check whether all simulation data values are
		/// integer values.
		/// </summary>
		/// <returns>
		/// Whether or not all values are integers.
		/// </returns>
		public bool AreNumericValuesIntegers( )
		{
			foreach( SimulationData data in this.DataMap.Values )
			{
				// This parses the same way as the range check, so the same FormatException rule
				// applies.
				double value = Double.Parse( data.Value, CultureInfo.InvariantCulture );

				// Truncate removes only the fractional part, so 3.0 passes and 3.5 fails. NaN also
				// fails because NaN never equals itself.
				if( Math.Truncate( value ) != value )
				{
					return( false );
				}
			}

			return( true );
		}


		#region ICloneable Members

		/// <summary>
		/// Deep clones this <c>SimulationInfo</c> instance.
		/// </summary>
		/// <returns>The new cloned instance.</returns>
		public object Clone( )
		{
			// The memberwise copy shares the data map, so it is replaced next to keep the clone's
			// edits away from the original.
			SimulationInfo clone = (SimulationInfo)this.MemberwiseClone( );
			clone.DataMap = (ModelSpecificCollection<SimulationData>)this.DataMap.Clone( );

			return( clone );
		}

		#endregion
	}
}
