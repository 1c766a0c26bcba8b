/*
 * Base for generators that turn one IVI.NET type of kind T into help file content: subclasses
 * implement the three-argument GetFileContent, and the two-argument overload forwards to it with
 * design set to false.
 */
using System;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    public abstract class IviNetTypeHtmlFileGenerator<T> : IviNetDriverHtmlFileGenerator where T : IviNetTypeMemberContainer
    {
        #region Abstract Methods

        public abstract String GetFileContent(T type, DriverBase driver, bool design);

        #endregion

        #region Constructors

        protected IviNetTypeHtmlFileGenerator(IviNetDriverHtmlTemplate template)
            : base(template)
        {

        }

        #endregion

        #region Public Methods

        public string GetFileContent(T type, DriverBase driver)
        {
            return GetFileContent(type, driver, false);
        }
         
        #endregion
    }
}
