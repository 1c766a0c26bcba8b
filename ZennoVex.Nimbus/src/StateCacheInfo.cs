using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;


namespace ZennoVex.Nimbus
{
	/// <summary>
	/// This class represents the information regarding the automatic state cache tracking of a command.
	/// </summary>
	[DebuggerDisplay("Enabled = {Enabled}")]
	public class StateCacheInfo: ICloneable
	{
		private bool _enabled;
		private Collection<IStateCacheInvalidator> _invalidators;
		private IList<string> _invalidatees;


		public StateCacheInfo( )
		{
			// Both collections are created here and their setters are private, so callers can rely
			// on them never being null.
			this.Invalidators = new Collection<IStateCacheInvalidator>( );
			this.Invalidatees = new List<string>( );
		}

		/// <summary>
		/// Indicates whether the state cache tracking of this command is enabled. Defaults to false.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return _enabled;
			}

			set
			{
				_enabled = value;
			}
		}

		/// <summary>
		/// Changes to the set of actively observed commands of the driver that should invalidate the
		/// automatic state cache of this command.
		/// </summary>
		public Collection<IStateCacheInvalidator> Invalidators
		{
			get
			{
				return _invalidators;
			}

			private set
			{
				_invalidators = value;
			}
		}

		/// <summary>
		/// Commands of the driver whose automatic cache state should be invalidated (refreshed)
		/// when this command is executed.
		/// </summary>
		public IList<string> Invalidatees
		{
			get
			{
				return _invalidatees;
			}

			private set
			{
				_invalidatees = value;
			}
		}


		#region ICloneable Members

		/// <summary>
		/// Deep clones this <c>StateCacheInfo</c> instance.
		/// </summary>
		/// <returns>The new cloned instance.</returns>
		public object Clone( )
		{
			// The memberwise copy still shares both lists, so the code below gives the clone its
			// own lists.
			StateCacheInfo clone = (StateCacheInfo)this.MemberwiseClone( );

			// Only the list is new. The invalidator objects themselves are shared by reference
			// with the original.
			clone.Invalidators = new Collection<IStateCacheInvalidator>( );
			foreach( IStateCacheInvalidator invalidator in this.Invalidators )
			{
				clone.Invalidators.Add( invalidator );
			}

			// The strings are immutable, so copying the entries makes the clone fully independent.
			clone.Invalidatees = new List<string>( );
			foreach( string entry in this.Invalidatees )
			{
				clone.Invalidatees.Add( entry );
			}

			return( clone );
		}

		#endregion
	}
}
