/*
 * Represents an enumeration type with an underlying type, a bit-field flag, a name-keyed member
 * collection and an optional two-way link to an IviCEnum. Member names are matched either exactly
 * or case-insensitively, and the case-insensitive match decides which generated names count as
 * taken. Unique values are found by counting upward from a starting value. Clone and UnlinkIviC
 * both keep member back-references consistent: clones point at their new parent, and unlinking
 * clears both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Utility;
using EvneVex.Utility;

namespace ZennoVex.Nimbus.IviNet
{
	public class IviNetEnum : IviNetType
	{
		private IviNetType _underlyingType;
		private bool _isBitField;
		private NamedItemCollection<IviNetEnumMember> _members;
		private IviCEnum _iviCEnum;

		/// <summary>
		/// Passing null means the enum is not created from an imported Type.
		/// </summary>
		public IviNetEnum() : this(null)
		{

		}

		public IviNetEnum(Type importedType) : base(importedType)
		{
			Members = new NamedItemCollection<IviNetEnumMember>(p => p.Name);
		}

		public override EntityType EntityType
		{
			get
			{
				return EntityType.IviNetEnum;
			}
		}

		public IviNetType UnderlyingType
		{
			get { return _underlyingType; }
			set { _underlyingType = value; }
		}

		public bool IsBitField
		{
			get { return _isBitField; }
			set { _isBitField = value; }
		}


		public NamedItemCollection<IviNetEnumMember> Members
		{
			get { return _members; }
			private set { _members = value; }
		}

		public IviCEnum IviCEnum
		{
			get { return _iviCEnum; }
			set { _iviCEnum = value; }
		}

		new public IviNetEnum GenericTypeDefinition
		{
			get
			{
				return (IviNetEnum)base.GenericTypeDefinition;
			}
		}

		public static bool IsValidName(string name)
		{
			return IsValidTypeBaseName(name);
		}

		public override string CSharpDeclarationKeyword
		{
			get { return ObjectModelResources.IviNetEnum_EnumCSharpDeclKeyword; }
		}

		public long GetUniqueMemberValue(long baseVal)
		{
			// This counts upward from baseVal to the first value not used by any member. For
			// example, with member values {0, 1, 2, 5} and baseVal 1, it tries 1 and 2, then
			// returns 3.
			HashSet<long> enumValues = new HashSet<long>(Members.Select(p => p.Value));

			long curVal = baseVal;
			while(enumValues.Contains(curVal) == true)
				++curVal;

			return curVal;
		}

		public IviNetEnumMember FindMemberByName(string name, bool ignoreCase)
		{
			if(name == null)
				throw new ArgumentNullException(ObjectModelResources.S_Name);

			return Members.FirstOrDefault(p => string.Compare(name, p.Name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0);
		}


		public string GetUniqueMemberName(string baseName)
		{
			if(baseName == null)
				throw new ArgumentNullException(ObjectModelResources.S_BaseName);

			return StringUtility.GetUniqueName(baseName, IsUniqueMemberName);
		}

		/// <summary>
		/// The match ignores case, so if "Mode" exists then "mode" is also treated as taken.
		/// </summary>
		private bool IsUniqueMemberName(string name)
		{
			return FindMemberByName(name, true) == null;
		}

		/// <summary>
		/// Member links are cleared on both sides before the enum's own link, while IviCEnum is
		/// still non-null. Members are left untouched when the enum has no IviCEnum.
		/// </summary>
		public void UnlinkIviC()
		{
			if(IviCEnum != null)
			{
				foreach(IviNetEnumMember member in Members)
				{
					if(member.IviCEnumMember != null)
					{
						member.IviCEnumMember.IviNetEnumMember = null;
						member.IviCEnumMember = null;
					}
				}

				IviCEnum.IviNetEnum = null;
				IviCEnum = null;
			}
		}

		protected override void InternalValidate(HashSet<IviNetType> validatedTypes, DriverBase driver)
		{
		}

		public override object Clone(IviNetTypeCache typeCache, IviNetTypeCloneOptions options, Dictionary<IviNetType, IviNetType> clonedTypeCache)
		{
			IviNetEnum cloned = (IviNetEnum)base.Clone(typeCache, options, clonedTypeCache);
			// Gives the clone its own collection, so adding cloned members never touches this
			// enum's Members.
			cloned.Members = new NamedItemCollection<IviNetEnumMember>(p => p.Name);
			
			foreach(IviNetEnumMember member in Members)
			{
				IviNetEnumMember clonedMember = (IviNetEnumMember) member.Clone();
				// Each copied member is re-parented to the clone; otherwise ParentEnum would still
				// point at the source enum.
				clonedMember.ParentEnum = cloned;

				cloned.Members.Add(clonedMember);
			}

			return cloned;
		}
	}
}
