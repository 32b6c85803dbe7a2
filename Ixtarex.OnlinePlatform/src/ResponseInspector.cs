using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// An inspector that can be registered: every RequestHandler a Federation creates asks the
	/// registered inspectors about each reply. Registering replaces an inspector of the same type.
	/// </summary>
	public abstract class ResponseInspector : IResponseInspector
	{
		private static readonly List<IResponseInspector> registered = new List<IResponseInspector>();

		internal static IReadOnlyList<IResponseInspector> Registered
		{
			get
			{
				lock (registered)
				{
					return registered.ToArray();
				}
			}
		}

		public void Register()
		{
			lock (registered)
			{
				registered.RemoveAll(x => x.GetType() == GetType());
				registered.Add(this);
			}
		}

		public abstract InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception);

		public virtual ResponseInspectorState GetInitialState()
		{
			return new ResponseInspectorState();
		}
	}

	/// <summary>
	/// Registers a Federation's own retry rules (see Federation.Inspect) with the request handler.
	/// </summary>
	public class FedRetryInspector : ResponseInspector
	{
		private readonly Federation federation;

		public FedRetryInspector(Federation federation)
		{
			this.federation = federation;
			Register();
		}

		public override InspectionResult Inspect(ResponseInspectorState state, HttpRequestMessage request, HttpResponseMessage response, Exception exception)
		{
			return federation.Inspect(state, request, response, exception);
		}

		public override ResponseInspectorState GetInitialState()
		{
			return federation.GetInitialState();
		}
	}
}
