/*
 * Turns a sequence of template nodes into an array before the base converter sets the member;
 * ConvertTo there then converts each node to the array's element type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Templates
{
	/// <summary>
	/// A converter for Array types.
	/// </summary>
	internal class ArrayConverter : DefaultConverter
	{
		public ArrayConverter (Type type)
			: base (type)
		{ }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void SetNodeValue (Object instance, TName name, Object value)
		{
			if (value is IEnumerable<TNode>)
				value = (value as IEnumerable<TNode>).ToArray ();

			base.SetNodeValue (instance, name, value);
		}
	}
}
