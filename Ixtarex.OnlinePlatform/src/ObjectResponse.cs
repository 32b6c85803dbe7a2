/*
 * Wraps an object deserialized from a JsonResponse together with that response's Date and Etag, or
 * just a supplied fallback value; the property setters are private, so only the class's own code
 * assigns them.
 */
using System;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
	public partial class ObjectResponse<T>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectResponse(JsonResponse response)
		{
			this.Value = response.GetContentAsObject<T>();
			this.Date = response.Date;
			this.Etag = response.Etag;
		}

		/// <summary>
		/// Without a response, Date stays at default(DateTimeOffset) and Etag stays null, so
		/// neither carries response metadata here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObjectResponse(T defaultValue)
		{
			this.Value = defaultValue;
		}

		public T Value
		{
			get { return this.value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.value = value;
			}
		}

		public DateTimeOffset Date
		{
			get { return this.date; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.date = value;
			}
		}

		public EntityTagHeaderValue Etag
		{
			get { return this.etag; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.etag = value;
			}
		}

		private T value;
		private DateTimeOffset date;
		private EntityTagHeaderValue etag;
	}
}
