using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class VectorTypeConverter : TypeConverter
	{
		private partial class VectorPropertyDescriptor : PropertyDescriptor
		{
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
