/*
 * Describes one float component of a vector to TypeDescriptor-based editors.
 * VectorTypeConverter.GetProperties makes one of these for each kept name, and reads go back
 * through the converter's Get using the descriptor's Name.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class VectorTypeConverter : TypeConverter
	{
		private partial class VectorPropertyDescriptor : PropertyDescriptor
		{
			/// <summary>
			/// The vector type this descriptor belongs to, returned as ComponentType; base gets
			/// null, so the descriptor carries no attributes.
			/// </summary>
			private readonly Type componentType;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public VectorPropertyDescriptor(Type componentType, string name)
				: base(name, null)
			{
				this.componentType = componentType;
			}

			public override Type ComponentType => this.componentType;

			/// <summary>
			/// Every component is exposed as float, which matches the float.Parse in ConvertFrom.
			/// </summary>
			public override Type PropertyType => typeof(float);

			public override bool IsReadOnly => false;

			/// <summary>
			/// ResetValue has nothing to go back to.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override bool CanResetValue(object component)
			{
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override bool ShouldSerializeValue(object component)
			{
				// Returns true for any component, so a designer persisting the vector writes every
				// component.
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override object GetValue(object component)
			{
				// Name is the name given at construction, so Get finds a public field of that name
				// first, else the property.
				return Get(component, this.Name);
			}

			/// <summary>
			/// PropertyDescriptor declares ResetValue and SetValue abstract, so both need overrides
			/// before this descriptor can be instantiated.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void ResetValue(object component)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void SetValue(object component, object value)
			{
			}
		}
	}
}
