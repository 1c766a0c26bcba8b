/*
 * Holds three facts about an instrument class: its root interface, its type library name and its
 * category GUID. The two reference setters reject null. TypeLibName starts empty, RootInterface is
 * null until set and CategoryId defaults to Guid.Empty.
 */
using System;
using System.Diagnostics;

namespace ZennoVex.Nimbus.IviCom
{
    [DebuggerDisplay(@"\{TypeLibName = {TypeLibName} RootInterface = {RootInterface} CategoryId = {CategoryId}}")]
    public class IviComInstrumentClassInfo
    {
        private IviComInterface rootInterface;
        private string typeLibName;
        private Guid categoryId;

        public IviComInstrumentClassInfo()
        {
            typeLibName = string.Empty;
        }

        public IviComInterface RootInterface
        {
            get { return rootInterface; }
            set
            {
                #region Argument Validation

                if (value == null)
                    throw new ArgumentNullException("value");

                #endregion

                rootInterface = value;
            }
        }

        public string TypeLibName
        {
            get { return typeLibName; }
            set
            {
                #region Argument Validation

                if (value == null)
                    throw new ArgumentNullException("value");

                #endregion

                typeLibName = value;
            }
        }

        public Guid CategoryId
        {
            get { return categoryId; }
            set { categoryId = value; }
        }
    }
}
