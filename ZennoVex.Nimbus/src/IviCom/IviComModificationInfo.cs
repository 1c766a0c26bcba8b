/*
 * Records what has been added: classes, interfaces, top-level methods and properties, and a map
 * from interfaces to interfaces. The constructor creates every collection empty and the setters
 * are private, so none of the properties is null, and callers fill these instances rather than
 * replace them.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviCom
{
    public class IviComModificationInfo
    {
        #region Constructors

        public IviComModificationInfo()
        {
            AddedClasses = new Collection<IviComClass>();
            AddedInterfaces = new Collection<IviComInterface>();
            AddedTopLevelMethsAndProps = new Collection<IviComMethodAndPropertyBase>();
            // This uses the default key equality, so adding an interface that is already a key
            // throws ArgumentException.
            AddedInstrSpecificInterfaceMap = new Dictionary<IviComInterface, IviComInterface>();
        }

        #endregion

        #region Public Properties

        public Collection<IviComClass> AddedClasses { get; private set; }

        public Collection<IviComInterface> AddedInterfaces { get; private set; }

        public Collection<IviComMethodAndPropertyBase> AddedTopLevelMethsAndProps { get; private set; }

        public Dictionary<IviComInterface, IviComInterface> AddedInstrSpecificInterfaceMap { get; private set; }

        #endregion
    }
}
