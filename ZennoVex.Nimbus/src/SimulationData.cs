using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus
{
	/// <summary>
	/// This class represents the data that the device will reply to a query with when it is being simulated.
	/// </summary>
	[DebuggerDisplay("Value = {Value}")]
	public class SimulationData: IEquatable<SimulationData>, ICloneable
	{
		private string _value;


		/// <summary>
		/// The parameterless form starts with an empty string rather than null, so Value is
		/// non-null from construction.
		/// </summary>
		public SimulationData( )
			: this( String.Empty )
		{
		}

		public SimulationData( string val )
		{
			// The constructor does not check for null the way the Value setter does, so a null
			// passed here is stored as is.
			_value = val;
		}

		/// <summary>
		/// The simulation value.
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}

			set
			{
				if( value == null )
				{
					throw new ArgumentNullException( nameof( Value ) );
				}

				_value = value;
			}
		}

		#region IEquatable<SimulationData> Members

		/// <summary>
		/// Checks if this instance's <c>Value</c> is equal to the other instance's.
		/// </summary>
		/// <param name="other">The other instance to compare to.</param>
		/// <returns>True if the values are equal, false otherwise.</returns>
		public bool Equals( SimulationData other )
		{
			// This throws NullReferenceException when other is null, since there is no null check
			// before reading other.Value.
			return( this.Value == other.Value );
		}

		#endregion


		#region ICloneable Members

		/// <summary>
		/// Creates a clone of this <c>SimulationData</c> instance.
		/// </summary>
		/// <returns>The clone.</returns>
		public object Clone( )
		{
			// A shallow copy is enough because the only field is a string, which is immutable.
			return( this.MemberwiseClone(  ) );
		}

		#endregion
	}
}
