/*
 * Holds the IVI-COM settings for one driver, on top of what DriverInfoBase keeps for it: a type
 * library, a project GUID and two MATLAB wrapper options. Because the GUID comes from
 * Guid.NewGuid, two instances built for the same driver get different project ids unless ProjectId
 * is assigned afterwards.
 */
using System;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// Driver-level settings; starts with an empty type library and a new project id.
    /// </summary>
    public class IviComInfo : DriverInfoBase
    {
        #region Constructors

        public IviComInfo(DriverBase driver) : base(driver)
        {
            TypeLib = new IviComTypeLibrary();
            // A freshly generated identifier, like the upgrade code.
            ProjectId = Guid.NewGuid();
        }

        #endregion

        #region Public Properties

        public IviComTypeLibrary TypeLib
        {
            get { return _TypeLib; }
            set { _TypeLib = value; }
        }

        private IviComTypeLibrary _TypeLib;

        public Guid ProjectId
        {
            get { return _ProjectId; }
            set { _ProjectId = value; }
        }

        private Guid _ProjectId;

        public InstrumentClassInfo MatlabPrimaryInstrumentClass
        {
            get { return _MatlabPrimaryInstrumentClass; }
            set { _MatlabPrimaryInstrumentClass = value; }
        }

        private InstrumentClassInfo _MatlabPrimaryInstrumentClass;

        public bool MatlabWrapperEnabled
        {
            get { return _MatlabWrapperEnabled; }
            set { _MatlabWrapperEnabled = value; }
        }

        /// <summary>
        /// Defaults to false, and MatlabPrimaryInstrumentClass stays null until assigned.
        /// </summary>
        private bool _MatlabWrapperEnabled;

        #endregion

        #region Public Methods

        public string GetDefaultDriverProjectName()
        {
            // Appends a fixed suffix to the driver's name, so a driver named Scope gives
            // Scope.Driver.
            return Driver.Name + ".Driver";
        }

        #endregion

    }
}
