using System;
using System.Diagnostics;


namespace ZennoVex.Nimbus
{
	/// <summary>
	/// This class represents the supported information regarding a model/firmwareversion specific entry.
	/// </summary>
	[DebuggerDisplay("Supported = {Supported}")]
	public class SupportedInfo: ICloneable
	{
		private bool _supported;


		/// <summary>
		/// An entry counts as supported unless it is marked otherwise.
		/// </summary>
		public SupportedInfo( ): this( true )
		{
		}

		public SupportedInfo( bool supported )
		{
			this.Supported = supported;
		}

		/// <summary>
		/// Whether the associated entry is supported for the specific device.
		/// </summary>
		public bool Supported
		{
			get
			{
				return _supported;
			}
			set
			{
				_supported = value;
			}
		}


		#region ICloneable Members

		/// <summary>
		/// Creates a clone of this <c>SupportedInfo</c> instance.
		/// </summary>
		/// <returns>The new clone.</returns>
		public object Clone( )
		{
			// A shallow copy is enough because the only state is a bool.
			return( this.MemberwiseClone( ) );
		}

		#endregion
	}
}
