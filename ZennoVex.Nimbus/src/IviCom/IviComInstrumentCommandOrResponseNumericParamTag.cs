/*
 * Holds the numeric settings that command and response parameter tags share: type code, numeric
 * format, array kind and size, byte order and list separator. The default constructor sets up a
 * scalar, decimal, big-endian value with type code 'd'. The copy constructor copies all six
 * fields.
 */
using System;

namespace ZennoVex.Nimbus.IviCom
{
    public abstract class IviComInstrumentCommandOrResponseNumericParamTag :
        IviComInstrumentCommandOrResponseParamTag
    {
        #region Constructors

        protected IviComInstrumentCommandOrResponseNumericParamTag()
        {
            TypeCode = 'd';
            NumericFormat = IviComInstrumentCommandNumericFormat.Decimal;
            ArrayType = IviComInstrumentCommandNumericArrayType.None;
            // -1 means no fixed size. The command tag writes a size only when it is greater than
            // zero, so 0 renders the same way.
            ArraySize = -1;
            ByteOrder = IviComInstrumentCommandNumericParamByteOrder.BigEndian;
        }

        /// <summary>
        /// This chains to the root's parameterless constructor, so a copy starts with an empty
        /// ParamName and Format and a null Match rather than the source tag's values.
        /// </summary>
        protected IviComInstrumentCommandOrResponseNumericParamTag(
            IviComInstrumentCommandOrResponseNumericParamTag tag)
        {
            if (tag == null)
                throw new ArgumentNullException("tag");

            TypeCode = tag.TypeCode;
            NumericFormat = tag.NumericFormat;
            ArrayType = tag.ArrayType;
            ArraySize = tag.ArraySize;
            ByteOrder = tag.ByteOrder;
            // The default constructor never sets ListSeparator, so it stays '\0' unless assigned.
            ListSeparator = tag.ListSeparator;
        }

        #endregion

        #region Public Properties

        public char TypeCode
        {
            get { return _TypeCode; }
            set { _TypeCode = value; }
        }

        private char _TypeCode;

        public IviComInstrumentCommandNumericParamByteOrder ByteOrder
        {
            get { return _ByteOrder; }
            set { _ByteOrder = value; }
        }

        private IviComInstrumentCommandNumericParamByteOrder _ByteOrder;

        public IviComInstrumentCommandNumericFormat NumericFormat
        {
            get { return _NumericFormat; }
            set { _NumericFormat = value; }
        }

        private IviComInstrumentCommandNumericFormat _NumericFormat;

        public IviComInstrumentCommandNumericArrayType ArrayType
        {
            get { return _ArrayType; }
            set { _ArrayType = value; }
        }

        private IviComInstrumentCommandNumericArrayType _ArrayType;

        public char ListSeparator
        {
            get { return _ListSeparator; }
            set { _ListSeparator = value; }
        }

        private char _ListSeparator;

        public int ArraySize
        {
            get { return _ArraySize; }
            set { _ArraySize = value; }
        }

        private int _ArraySize;

        #endregion
    }
}
