/*
 * Records one component failure: its object, a wrapped reference to the component, its runtime
 * type, the failing event kind and the exception.
 */
using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public struct ComponentExceptionInfo
	{
		public GameObject GameObject;
		public VolatileReference<Component> Component;
		public Type ComponentType;
		public ComponentEventType FailType;
		public Exception Exception;

		public ComponentExceptionInfo(Component component, ComponentEventType failType, Exception exception)
		{
			GameObject = component.GameObject;
			Component = new VolatileReference<Component>(component);
			// GetType gives the runtime subclass, not the declared Component type.
			ComponentType = component.GetType();
			FailType = failType;
			Exception = exception;
		}
	}
}
