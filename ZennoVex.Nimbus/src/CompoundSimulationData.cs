using System.Collections.Generic;

namespace ZennoVex.Nimbus
{
	/// <summary>
	/// Represents simulation data for a compound capability.
	/// </summary>
	public class CompoundSimulationData : SimulationData
	{
		/// <summary>
		/// Initializes a new instance of the CompoundSimulationData class.
		/// </summary>
		public CompoundSimulationData()
		{
			// Created here and the setter is private, so Members is never null. The default string
			// comparer makes keys case-sensitive, and Add with a duplicate member name throws.
			Members = new Dictionary<string, SimulationData>();
		}

		/// <summary>
		/// Gets a Dictionary containing the members of this compound.  The Key is the member name,
		/// the Value is the simulation data for that member.
		/// </summary>
		public Dictionary<string, SimulationData> Members
		{
			get { return m_members; }
			private set { m_members = value; }
		}
		private Dictionary<string, SimulationData> m_members;
	}
}
