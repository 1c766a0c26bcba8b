/*
 * Adds COM settings to DriverInfo: a type library object, a project GUID, and a primary instrument
 * class and enable flag for a MATLAB wrapper. The constructor creates a new type library and a
 * fresh project id, while the MATLAB fields keep their defaults of null and false.
 */
using System;

namespace ZennoVex.IviDriver.ObjectModel.IviCom
{
	public class IviComInfo : DriverInfo
	{
		#region Methods
		public IviComInfo(DriverBase driver) : base(driver)
		{
			TypeLib = new IviComTypeLibrary();
			// A freshly generated identifier, like the upgrade code.
			ProjectId = Guid.NewGuid();
		}
		#endregion

		#region Properties
		public IviComTypeLibrary TypeLib
		{
			get { return _typeLib; }
			// This setter has no null check, so the type library can be replaced or cleared.
			set { _typeLib = value; }
		}

		public Guid ProjectId
		{
			get { return _projectId; }
			set { _projectId = value; }
		}

		public IviInstrumentClassInfo MatlabPrimaryInstrumentClass
		{
			get { return _matlabPrimaryInstrumentClass; }
			set { _matlabPrimaryInstrumentClass = value; }
		}

		public bool MatlabWrapperEnabled
		{
			get { return _matlabWrapperEnabled; }
			set { _matlabWrapperEnabled = value; }
		}


		#endregion
		
		#region Methods
		public string GetDefaultDriverProjectName()
		{
			// The name is the owning driver's ProjectName plus DriverBase.SuffixTypeLibName; a
			// null Driver makes this throw NullReferenceException.
			return Driver.ProjectName + DriverBase.SuffixTypeLibName;
		}
		#endregion

		#region iVariables
		private IviComTypeLibrary _typeLib;
		private Guid _projectId;
		private IviInstrumentClassInfo _matlabPrimaryInstrumentClass;
		private bool _matlabWrapperEnabled;
		#endregion
	}
}
