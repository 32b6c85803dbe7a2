/*
 * Concrete accessors behind FieldOrPropertyInfo that give fields and properties one surface for
 * reading, writing and describing a member. The Field and Property classes forward to reflection
 * on the wrapped FieldInfo or PropertyInfo, and answer the type queries either from that metadata
 * or with fixed values. The Expression subclasses keep that metadata but replace GetValue and
 * SetValue with delegates that FieldOrPropertyInfo_CompiledExpressions builds from the declaring
 * type, member name and member type. Those delegates are built on first access and reused
 * afterwards. Constructors are internal, so instances can only be created by code in this
 * assembly.
 */
using System;
using System.Reflection;

namespace Ixtarex.Util
{
	/// <summary>
	/// Wraps a FieldInfo, so every answer about type, declaring type or static-ness comes from that
	/// field.
	/// </summary>
	public class FieldOrPropertyInfo_Field : FieldOrPropertyInfo
	{
		public FieldInfo Field
		{
			get;
			private set;
		}

		public override MemberInfo MemberInfo
		{
			get
			{
				return Field;
			}
		}

		public override Type FieldOrPropertyType
		{
			get
			{
				return Field.FieldType;
			}
		}

		public override Type DeclaringType
		{
			get
			{
				return Field.DeclaringType;
			}
		}

		public override bool Gettable
		{
			get
			{
				return true;
			}
		}
		public override bool Settable
		{
			get
			{
				return true;
			}
		}
		public override bool IsPublic
		{
			get
			{
				return true;
			}
		}
		public override bool IsPrivate
		{
			get
			{
				return false;
			}
		}
		public override bool IsGetPublic
		{
			get
			{
				return true;
			}
		}
		public override bool IsGetPrivate
		{
			get
			{
				return false;
			}
		}
		public override bool IsSetPublic
		{
			get
			{
				return true;
			}
		}
		public override bool IsSetPrivate
		{
			get
			{
				return false;
			}
		}
		public override bool IsIndexedProperty
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// When this is true, the field belongs to the type, and reflection ignores the obj
		/// argument of GetValue and SetValue, so null may be passed.
		/// </summary>
		public override bool IsStatic
		{
			get
			{
				return Field.IsStatic;
			}
		}
		public override bool IsField
		{
			get
			{
				return true;
			}
		}

		public override bool IsProperty
		{
			get
			{
				return false;
			}
		}

		internal FieldOrPropertyInfo_Field(FieldInfo field)
		{
			this.Field = field;
		}

		/// <summary>
		/// For a struct instance, obj is a boxed copy, so the write lands in that box and not in
		/// the caller's original variable.
		/// </summary>
		public override void SetValue(object obj, object value)
		{
			Field.SetValue(obj, value);
		}

		public override object GetValue(object obj)
		{
			return Field.GetValue(obj);
		}
	}

	/// <summary>
	/// Wraps a PropertyInfo; Gettable and Settable follow its CanRead and CanWrite.
	/// </summary>
	public class FieldOrPropertyInfo_Property : FieldOrPropertyInfo
	{
		public PropertyInfo Property
		{
			get;
			private set;
		}

		public override MemberInfo MemberInfo
		{
			get
			{
				return Property;
			}
		}

		public override Type FieldOrPropertyType
		{
			get
			{
				return Property.PropertyType;
			}
		}

		public override Type DeclaringType
		{
			get
			{
				return Property.DeclaringType;
			}
		}

		public override bool Gettable
		{
			get
			{
				return Property.CanRead;
			}
		}
		public override bool Settable
		{
			get
			{
				return Property.CanWrite;
			}
		}
		public override bool IsPublic
		{
			get
			{
				return true;
			}
		}
		public override bool IsPrivate
		{
			get
			{
				return false;
			}
		}
		public override bool IsGetPublic
		{
			get
			{
				return true;
			}
		}
		public override bool IsGetPrivate
		{
			get
			{
				return false;
			}
		}
		public override bool IsSetPublic
		{
			get
			{
				return true;
			}
		}
		public override bool IsSetPrivate
		{
			get
			{
				return false;
			}
		}
		public override bool IsIndexedProperty
		{
			get
			{
				// A property with index parameters, such as an indexer this[int i], has one
				// parameter here and so yields true; ordinary properties have none.
				return Property.GetIndexParameters().Length > 0;
			}
		}
		public override bool IsStatic
		{
			get
			{
				return false;
			}
		}
		public override bool IsField
		{
			get
			{
				return false;
			}
		}

		public override bool IsProperty
		{
			get
			{
				return true;
			}
		}

		internal FieldOrPropertyInfo_Property(PropertyInfo property)
		{
			this.Property = property;
		}

		/// <summary>
		/// The index arguments are passed as null, so reflection only accepts this call for
		/// non-indexed properties; an indexed one throws, and callers should check
		/// IsIndexedProperty first.
		/// </summary>
		public override void SetValue(object obj, object value)
		{
			Property.SetValue(obj, value, null);
		}

		public override object GetValue(object obj)
		{
			return Property.GetValue(obj, null);
		}
	}

	public class FieldOrPropertyInfo_FastField : FieldOrPropertyInfo_Field
	{
		int token;
		int level;

		internal FieldOrPropertyInfo_FastField(FieldInfo field) : base(field)
		{
		}

		public override void SetValue(object obj, object value)
		{
			Log.Warning("Not supported in Mobile as NativeFastField has dependencies that doesn't exist on Mobile");
		}
	}

	public class FieldOrPropertyInfo_FastProperty : FieldOrPropertyInfo_Property
	{
		int token;
		int level;

		internal FieldOrPropertyInfo_FastProperty(PropertyInfo property) : base(property)
		{
		}

		public override void SetValue(object obj, object value)
		{
			Log.Warning("Not supported in Mobile as NativeFastField has dependencies that doesn't exist on Mobile");
		}
	}

	/// <summary>
	/// Reads and writes the field through compiled delegates instead of FieldInfo, building them
	/// lazily on the first GetValue or SetValue call.
	/// </summary>
	public class FieldOrPropertyInfo_FieldExpression : FieldOrPropertyInfo_Field
	{
		bool compiled;
		Action<object, object> setValue;
		Func<object, object> getValue;

		internal FieldOrPropertyInfo_FieldExpression(FieldInfo field) : base(field)
		{
		}

		public override void SetValue(object obj, object value)
		{
			if (!compiled)
			{
				Compile();
			}
			setValue(obj, value);
		}

		public override object GetValue(object obj)
		{
			if (!compiled)
			{
				Compile();
			}
			return getValue(obj);
		}

		/// <summary>
		/// Both delegates are built together, even when only one of them is needed. The compiled
		/// flag is set last, so if either factory call throws, the next access retries the build.
		/// </summary>
		void Compile()
		{
			setValue = (Action<object, object>)FieldOrPropertyInfo_CompiledExpressions.CreateSetFieldFunc(DeclaringType, Field.Name, FieldOrPropertyType);
			getValue = (Func<object, object>)FieldOrPropertyInfo_CompiledExpressions.CreateGetFieldFunc(DeclaringType, Field.Name, FieldOrPropertyType);

			compiled = true;
		}
	}

	/// <summary>
	/// Property counterpart of the field expression class, with the same lazy build of the getter
	/// and setter on first use.
	/// </summary>
	public class FieldOrPropertyInfo_PropertyExpression : FieldOrPropertyInfo_Property
	{
		bool compiled;
		Action<object, object> setValue;
		Func<object, object> getValue;

		internal FieldOrPropertyInfo_PropertyExpression(PropertyInfo property) : base(property)
		{
		}

		public override void SetValue(object obj, object value)
		{
			if (!compiled)
			{
				Compile();
			}
			setValue(obj, value);
		}

		public override object GetValue(object obj)
		{
			if (!compiled)
			{
				Compile();
			}
			return getValue(obj);
		}

		void Compile()
		{
			setValue = (Action<object, object>)FieldOrPropertyInfo_CompiledExpressions.CreateSetPropertyFunc(DeclaringType, Property.Name, FieldOrPropertyType);
			getValue = (Func<object, object>)FieldOrPropertyInfo_CompiledExpressions.CreateGetPropertyFunc(DeclaringType, Property.Name, FieldOrPropertyType);
			compiled = true;
		}
	}
}
