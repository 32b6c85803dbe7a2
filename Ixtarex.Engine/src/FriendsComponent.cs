using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

#if UNITY_IOS && !UNITY_EDITOR
using MonoTouch;
#endif

namespace Ixtarex.Engine
{	
	[Ixtarex.Aspects.OptInFeature("Online Platform/Social/Friends")]
	public class FriendsComponent : SocialBaseComponent, IDisposable, INativeReference
	{
		private int instanceId;
		
		private static int nextInstanceId = 0;
		
		private static Dictionary<int, FriendsComponent> instancesIdMap = new Dictionary<int, FriendsComponent>();
		
		#region NATIVE DEFINITION METHOD
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void FriendsComponent_Destruct(IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr FriendsComponent_Construct(int instance, OnFriendListReady onFriendListReady);
	
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void FriendsComponent_SendFacebookGameRequest(IntPtr self);
		
		#endregion			
			
		private static void UnassignInstanceId(int instanceId)
		{
		}

		public event OnFriendListReadyInstance OnFriendListReadyEvent;

		
		public delegate void OnFriendListReady(int instance);
		
		public delegate void OnFriendListReadyInstance();
		
		private static OnFriendListReady OnFriendListReadyDelegate = FriendListReadyStatic;	
		
	#if UNITY_IOS  && !UNITY_EDITOR
		[MonoPInvokeCallback(typeof(OnFriendListReady))]
	#endif
		private static void FriendListReadyStatic(int instance)
		{
		}
		
		private void FriendListReady()
		{
		}

		public FriendsComponent ()
		{
		}

		private void FriendsComponent_Disposing()
		{
		}
		
		[Ixtarex.Templates.TemplateIgnore(true)]
		private IntPtr self;
		
		private bool autoDestroy;
		
		private bool disposed;
		
		[Ixtarex.Templates.TemplateIgnore]
		IntPtr INativeReference.Self
		{
			get;
		}
		
		protected event Action Disposing;
		
		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
		}
		
		private void CloseHandle()
		{
		}
			
		void IDisposable.Dispose()
		{
		}
		
		public void Dispose()
		{
		}
		
		protected virtual void Dispose2(bool disposing)
		{
		}

		protected virtual void ConstructNative(int instance, OnFriendListReady onFriendListReady)
		{
		}
		
		public void SendFacebookGameRequest()
		{
		}		
	}
}
