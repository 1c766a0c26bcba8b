using System.Collections.ObjectModel;

namespace ZennoVex.Nimbus
{
	/// <summary>
	/// Controls how a project is validated before saving.
	/// </summary>
	public class DesignValidation
	{
		/// <summary>
		/// Gets or sets a value indicating whether this design validation is enabled.
		/// It's enabled by default.  It can be disabled in Design XML by using a
		/// &lt;DesignValidation&gt; element with attribute "Enabled" set to false.  Disabling
		/// a design validation causes it not to run.
		/// </summary>
		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}
		private bool m_enabled;

		/// <summary>
		/// Gets a collection of rules that will be excluded from this design validation.
		/// These rules will not run even if they are enabled at the system level.  Specifying
		/// an unknown rule causes an error to be logged, but the legend will still be loaded.
		/// </summary>
		public Collection<string> ExcludedRules
		{
			get { return m_excludedRules; }
			private set { m_excludedRules = value; }
		}
		private Collection<string> m_excludedRules;

		/// <summary>
		/// Initializes a new instance of the DesignValidation class.
		/// </summary>
		public DesignValidation()
		{
			// The bool field would otherwise default to false, so the enabled-by-default rule
			// depends on this assignment.
			Enabled = true;
			// The setter is private, so this is the only collection instance. Callers add or
			// remove rule names instead of replacing it, and duplicates are not rejected.
			ExcludedRules = new Collection<string>();
		}
	}
}
