/*
 * Wraps a native social-network library linked into the app binary and exposes it as one shared C#
 * object whose requests return tasks. Each native entry point except the constructor takes the
 * native object's handle, held in self, as its first argument, so that handle has to be set before
 * any request is made. Request-starting calls such as Login, Logout and TriggerAutoLogin get an
 * integer id back from native code. Pending files a TaskCompletionSource under that id in
 * pendingRequests and hands its task to the caller. Sign-in changes come back through a static
 * callback marked for native invocation, and RequestCompleted carries a RequestResult wrapped in
 * RequestCompletedArgs.
 */
using Ixtarex.Collections;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using MonoTouch;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    public class SocialLib_protected : IDisposable, INativeReference
    {
        /// <summary>
        /// On iOS under Mono, "__Internal" resolves these functions from the app's own statically
        /// linked executable rather than from a separate dynamic library. Cdecl has to match the
        /// calling convention the native side was built with.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SocialLib_protected_Destruct(IntPtr self);
        
        /// <summary>
        /// Returns the handle of the new native object. The callback passed here has to stay
        /// referenced from managed code for as long as native code may call it, because the garbage
        /// collector does not track the copy that native code holds.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr SocialLib_protected_Construct(int instance, OnSignInStateChangedCallback signinCallback);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SocialLib_protected_Update_private(IntPtr self, IntPtr ret);

        /// <summary>
        /// The result is an IntPtr rather than a string, so the marshaller does not free the native
        /// buffer. With a string return type the runtime would take ownership of that memory and
        /// free it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr SocialLib_protected_GetRequestData_private(IntPtr self);
        
        /// <summary>
        /// A native bool is one byte, so every bool crossing this boundary is marshalled as I1. The
        /// default marshalling is a four-byte BOOL, which would read or write the wrong width.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_Init_private(IntPtr self, Sns sns, [MarshalAs(UnmanagedType.I1)] bool triggerAutoLogin);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_TriggerAutoLogin_private(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool SocialLib_protected_NeedsAutoLogin_private(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_Login_private(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_Logout_private(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_GetAuthorizationCode_private(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_GetUid_private(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_GetUserName_private(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_GetFriends_private(IntPtr self, Sns sns, FriendType friendType);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_GotAchievement_private(IntPtr self, Sns sns, string id);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int SocialLib_protected_PostToWall_private(IntPtr self, Sns sns, string msg, string link, string title, string picture, string desc, string actionLabel, string gameName);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SocialLib_protected_CancelAllRequests_private(IntPtr self);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool SocialLib_protected_IsLoggedIn(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool SocialLib_protected_IsInitialized(IntPtr self, Sns sns);
        
        /// <summary>
        /// Returned as a raw pointer for the same reason as GetRequestData, so the caller has to
        /// convert the text itself.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr SocialLib_protected_GetAccessToken(IntPtr self, Sns sns);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SocialLib_protected_SetAccessToken(IntPtr self, Sns sns, string token);
        
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void SocialLib_protected_StopGPGames_private(IntPtr self);

        /// <summary>
        /// A struct's fields are laid out in declaration order by default, so this order and the
        /// one-byte bool matter wherever the struct is matched against native memory.
        /// </summary>
        public struct RequestResult
        {
            public int id;
            [MarshalAs(UnmanagedType.I1)]
            public bool isDialogRequest;
            public SnsResult result;
            public SocialRequest request;
            public Sns sns;
        }
        
        
        /// <summary>
        /// Native code invokes this signature, so its bool is marshalled as one byte like the
        /// externs' bools.
        /// </summary>
        public delegate void OnSignInStateChangedCallback([MarshalAs(UnmanagedType.I1)] bool isConnected);

        /// <summary>
        /// Maps the id returned by a native request call to the source whose task the caller
        /// awaits. Entries are added by Pending.
        /// </summary>
        private Dictionary<int, TaskCompletionSource<SnsResult>> pendingRequests = new Dictionary<int, TaskCompletionSource<SnsResult>>();
        /// <summary>
        /// Keyed by request id like pendingRequests, but its tasks produce a string rather than an
        /// SnsResult.
        /// </summary>
        private Dictionary<int, TaskCompletionSource<String>> pendingAuthCodeRequests = new Dictionary<int, TaskCompletionSource<String>>();
        
        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private SocialLib_protected()
        {
        }

        private static SocialLib_protected instance;

        /// <summary>
        /// The one social library of the app, created on first use.
        /// </summary>
        public static SocialLib_protected Instance
        {
            // The first read creates the object and stores it in the static field. Every later
            // read returns that same object.
            get { return instance ?? (instance = new SocialLib_protected()); }
        }
        /// <summary>
        /// Has the delegate type that the native constructor takes. A static field keeps a delegate
        /// reachable for the life of the app domain.
        /// </summary>
        private static OnSignInStateChangedCallback _LoginCallbackDelegate;

        /// <summary>
        /// Under ahead-of-time compilation on iOS, a managed method handed to native code as a
        /// function pointer must be static and carry this attribute naming its delegate type.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnSignInStateChangedCallback))]
        static void _LoginCallback(bool isConnected)
        {
        }

        private void LoginCallback(bool isConnected)
        {
        }
        
        public void StopGPGames()
        {
        }

        public void CancelAllRequests()
        {
        }

        /// <summary>
        /// Pairs a request result with an optional payload of type T. Both backing fields are
        /// readonly, so a value cannot change after construction.
        /// </summary>
        public class Response<T>
        {
            private readonly SnsResult result;
            private readonly T data;

            public SnsResult Result
            {
                get { return result; }
            }

            public T Data
            {
                get { return data; }
            }

            public Response(SnsResult result = SnsResult.NotSent)
            {
            }
            public Response(SnsResult result, T data)
            {
            }
        }

        /// <summary>
        /// Immutable event payload: both fields are readonly and set only by the constructor. Sns
        /// is read from the wrapped RequestResult rather than stored separately.
        /// </summary>
        public struct RequestCompletedArgs
        {
            private readonly RequestResult result;
            private readonly bool isAutoRequest;

            public RequestResult Result
            {
                get
                {
                    return this.result;
                }
            }

            public bool IsAutoRequest
            {
                get
                {
                    return this.isAutoRequest;
                }
            }

            /// <summary>
            /// The network the request went to.
            /// </summary>
            public Sns Sns
            {
                get
                {
                    return this.result.sns;
                }
            }

            public RequestCompletedArgs(RequestResult result, bool isAutoRequest)
            {
                this.result = result;
                this.isAutoRequest = isAutoRequest;
            }
        }
        
        public event EventHandler<RequestCompletedArgs> RequestCompleted;
        
        private void OnRequestCompleted(RequestCompletedArgs result)
        {
        }

        public void Update()
        {
        }
        
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get
            {
                return this.self;
            }
        }
        
        [TemplateIgnore(true)]
        private IntPtr self;

        private bool autoDestroy;
        private bool disposed;
        
        protected event Action Disposing;

        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        private void CloseHandle()
        {
        }

        /// <summary>
        /// A using statement, or a call through an IDisposable reference, runs this explicit
        /// implementation. A call on a SocialLib_protected reference runs the public Dispose below
        /// instead.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
        
        public void Dispose()
        {
        }

        protected virtual void Dispose2(bool disposing)
        {
        }

        /// <summary>
        /// Takes the same arguments as the native constructor. Because it is virtual, a subclass
        /// can replace how the native object is created.
        /// </summary>
        protected virtual void ConstructNative(int instance, OnSignInStateChangedCallback signinCallback)
        {
        }

        protected void CancelAllRequests_private()
        {
        }

        public void SetAccessToken(Sns sns, string token)
        {
        }

        /// <summary>
        /// Asks the native library to log in to (log out of, log in again without asking) a network;
        /// the task ends with the request's result, kept by its id until the request completes.
        /// </summary>
        public Task<SnsResult> Login(Sns sns)
        {
            return Pending(SocialLib_protected_Login_private(self, sns));
        }

        public Task<SnsResult> Logout(Sns sns)
        {
            return Pending(SocialLib_protected_Logout_private(self, sns));
        }

        public Task<SnsResult> TriggerAutoLogin(Sns sns)
        {
            return Pending(SocialLib_protected_TriggerAutoLogin_private(self, sns));
        }

        /// <summary>
        /// The native call has already run by the time this is reached, so the id is known before
        /// the source is filed. For example, Login returning 3 stores its source at
        /// pendingRequests[3] and returns that source's task.
        /// </summary>
        private Task<SnsResult> Pending(int id)
        {
            TaskCompletionSource<SnsResult> source = new TaskCompletionSource<SnsResult>();
            // The indexer overwrites instead of throwing. If Logout also returns 3 while entry 3
            // is still present, the Login source is replaced and can no longer be found through
            // the dictionary. Dictionary.Add would throw an ArgumentException in that case.
            pendingRequests[id] = source;
            return source.Task;
        }

        protected void StopGPGames_private()
        {
        }
    }
}
