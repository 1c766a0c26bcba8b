/*
 * Extends the COM driver settings with an application resource GUID and a category GUID. The
 * constructor generates both fresh for each instance, and plain setters can replace them.
 */
using System;
using ZennoVex.IviDriver.ObjectModel.IviCom;

namespace ZennoVex.IviDriver.ObjectModel
{
	/// <summary>
	/// The base constructor runs first, so the type library, project id and DriverInfo defaults are
	/// set before these GUIDs.
	/// </summary>
	public class InstrumentClassIviComInfo : IviComInfo
	{
		public InstrumentClassIviComInfo(DriverBase driver)
			: base(driver)
		{
			ApplicationResourceId = Guid.NewGuid();
			CategoryId = Guid.NewGuid();
		}

		public Guid ApplicationResourceId
		{
			get { return _applicationResourceId; }
			set { _applicationResourceId = value; }
		}

		public Guid CategoryId
		{
			get { return _categoryId; }
			set { _categoryId = value; }
		}

		private Guid _applicationResourceId;
		private Guid _categoryId;
	}
}
