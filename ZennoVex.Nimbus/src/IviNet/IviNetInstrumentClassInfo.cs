/*
 * Pairs an assembly name with a root interface; both setters reject null, so once a value is
 * assigned neither can be cleared.
 */
using System.Diagnostics;


namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// The escaped braces make the debugger show literal braces around the two values.
    /// </summary>
    [DebuggerDisplay("\\{AssemblyName = {AssemblyName} RootInterface = {RootInterface}}")]
    public class IviNetInstrumentClassInfo
    {
        public IviNetInstrumentClassInfo()
        {
            // AssemblyName starts empty, while RootInterface stays null until it is first set.
            _assemblyName = string.Empty;
        }

        private IviNetInterface _rootInterface;
        public IviNetInterface RootInterface
        {
            get { return _rootInterface; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                _rootInterface = value;
            }
        }

        private string _assemblyName;
        public string AssemblyName
        {
            get { return _assemblyName; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                _assemblyName = value;
            }
        }
    }
}
