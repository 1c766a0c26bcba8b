using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZennoVex.Nimbus.IviNet
{
	/// <summary>
	/// Contains information about types and members added to a driver during the
	/// modification process.
	/// </summary>
	public class IviNetModificationInfo
	{
		/// <summary>
		/// Gets a collection of classes added to the driver.
		/// </summary>
		public Collection<IviNetClass> AddedClasses
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a collection of interfaces added to the driver.
		/// </summary>
		public Collection<IviNetInterface> AddedInterfaces
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a collection of top-level methods and properties added to the driver.
		/// </summary>
		public Collection<IviNetMethodAndPropertyBase> AddedTopLevelMethsAndProps
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a dictinoary of instrument-specific interfaces (keys) and their base interfaces
		/// (values) for interfaces added to the driver.
		/// </summary>
		public Dictionary<IviNetInterface, IviNetInterface> AddedInstrSpecificInterfaceMap
		{
			get;
			private set;
		}

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the IviNetModificationInfo class.
		/// </summary>
		public IviNetModificationInfo()
		{
			// Every collection and the map start empty and are never null, so callers can add to
			// them directly; the setters are private, so the instances are never replaced.
			this.AddedClasses = new Collection<IviNetClass>();
			this.AddedInterfaces = new Collection<IviNetInterface>();
			this.AddedTopLevelMethsAndProps = new Collection<IviNetMethodAndPropertyBase>();
			// Each key is an added instrument-specific interface and its value is that interface's
			// base interface; Dictionary rejects a second entry for the same key.
			this.AddedInstrSpecificInterfaceMap = new Dictionary<IviNetInterface, IviNetInterface>();
		}

		#endregion
	}
}
