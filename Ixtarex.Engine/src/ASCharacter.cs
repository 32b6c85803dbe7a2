/*
 * Wraps a native character object, reached through the pointer held in self, in a managed class.
 * Each property and method forwards to a Cdecl entry point imported from "__Internal" and passes
 * self as the first argument. The constructor stores the owning MenuComponent and the pointer,
 * then asks the native side for a numeric character reference; the owner later uses that reference
 * to unregister the wrapper. Values that cross the boundary are converted either by the owner
 * (member values, screen positions) or through the native pointers carried by Vector2 and
 * AxisBox2. Dispose runs the teardown at most once: it raises the Disposing handlers, removes the
 * character from its owner, destroys the native object when autoDestroy is set, and then clears
 * self.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Templates;
using Ixtarex.Engine;

namespace Ixtarex.Engine {
	public partial class ASCharacter : IDisposable, INativeReference {
		/// <summary>
		/// The MenuComponent this wrapper belongs to. It converts member values, maps screen
		/// positions to world positions, and takes the removal call during teardown. CloseHandle
		/// skips removal when it is null, but GetMember, SetMember and ScreenPosition dereference
		/// it without a check.
		/// </summary>
		private MenuComponent owner;
		/// <summary>
		/// Read once in InitSelf, after self has been set. CloseHandle asks the owner to remove the
		/// character only when this value is greater than zero, so zero or a negative value means
		/// no removal call.
		/// </summary>
		private long characterRef;
		
		/***************************************** Handle *****************************************/
		
		[TemplateIgnore(true)]
		private IntPtr self = IntPtr.Zero;
		
		/// <summary>
		/// Backing delegate for Disposing. CloseHandle invokes it once and then nulls it, so
		/// subscribers are neither called again nor kept alive by this wrapper.
		/// </summary>
		private Action disposingHandler;
		
		/// <summary>
		/// Visible to subclasses only. Handlers run before owner removal and before native
		/// destruction, so they can still make native calls through self.
		/// </summary>
		protected event Action Disposing {
			[MethodImpl(MethodImplOptions.NoInlining)] add { this.disposingHandler += value; }
			[MethodImpl(MethodImplOptions.NoInlining)] remove { this.disposingHandler -= value; }
		}
		
		/// <summary>
		/// The field starts false, but the constructor path goes through InitSelf, which defaults
		/// it to true. When it is false, CloseHandle clears self without calling
		/// ASCharacter_Destruct and leaves the native object alive.
		/// </summary>
		private bool autoDestroy = false;
		/// <summary>
		/// Set by Dispose2 once teardown has been handled. After that, later Dispose calls return
		/// immediately.
		/// </summary>
		private bool disposed;
		
		/// <summary>
		/// Hands the raw pointer to code that holds the INativeReference interface. After
		/// CloseHandle has run, it returns IntPtr.Zero.
		/// </summary>
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.self; } }
		
		/// <summary>
		/// Only code inside this assembly can create wrappers. It supplies the owner and an already
		/// obtained native pointer, and InitSelf's default makes autoDestroy true, so disposing
		/// this wrapper destroys the native object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ASCharacter(MenuComponent owner, IntPtr nativeSelf) {
			this.owner = owner;
			this.InitSelf(nativeSelf);
		}
		
		/// <summary>
		/// Order matters here: self must be assigned before GetGamwSwfCharacterRef_private runs,
		/// because that call passes self to the native side. A subclass calling this with a new
		/// pointer also refreshes characterRef.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			this.self = _self;
			this.autoDestroy = autoDestroy;
			this.characterRef = this.GetGamwSwfCharacterRef_private();
		}
		
		/// <summary>
		/// Returns the value cached by InitSelf and does not query the native side again.
		/// </summary>
		public long CharacterRef { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.characterRef; } }
		
		#region delegates
		/// <summary>
		/// Called only from CloseHandle, and only when autoDestroy is true. CloseHandle zeroes self
		/// right afterwards, so this wrapper never passes the destroyed pointer again.
		/// </summary>
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void ASCharacter_Destruct(IntPtr self);
		
		/// <summary>
		/// UnmanagedType.U1 marshals the native return as a one-byte bool instead of the default
		/// four-byte BOOL. Every bool import and bool parameter here relies on the native side
		/// using a single byte.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GetIsValid(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GetIsSprite(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GetIsTextField(IntPtr self);

		/// <summary>
		/// Returns a raw pointer rather than a string, and the FullName and Name getters convert it
		/// with IOSBinding.stringFromNative, as they do for GetName below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern IntPtr ASCharacter_GetFullName(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern IntPtr ASCharacter_GetName(IntPtr self);
		
		/// <summary>
		/// The returned native value pointer is wrapped by GetMember in an ASValue. The setter
		/// below takes a pointer that the owner has already produced from a managed value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern IntPtr ASCharacter_GetMember_private(IntPtr self, String name);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetMember_private(IntPtr self, String name, IntPtr value);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern IntPtr ASCharacter_InvokeMethod_private(IntPtr self, String methodName, IntPtr arguments);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_Play(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_Stop(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GotoAndPlay(IntPtr self, String label);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GotoAndStop(IntPtr self, String label);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern int ASCharacter_GetFrameIdFromLabel(IntPtr self, String label);
		
		/// <summary>
		/// These take a numeric frame and return nothing; the public GotoAndPlay(int) and
		/// GotoAndStop(int) forward to them directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GotoAndPlay0(IntPtr self, int frame);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GotoAndStop0(IntPtr self, int frame);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern int ASCharacter_GetTotalFrames(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern int ASCharacter_GetCurrentFrame(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GetIsPlaying(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GetIsVisible(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetIsVisible(IntPtr self, [MarshalAsAttribute(UnmanagedType.U1)] bool visible);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_GetIsEnabled(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetIsEnabled(IntPtr self, [MarshalAsAttribute(UnmanagedType.U1)] bool enabled);

		/// <summary>
		/// Vector and box data travel as pointers. Setters pass the input object's native pointer,
		/// and each Get variant writes into a caller-supplied ret pointer instead of returning a
		/// struct.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetPosition(IntPtr self, IntPtr position);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GetPosition(IntPtr self, IntPtr ret);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GetWorldPosition(IntPtr self, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetRotation(IntPtr self, float angle);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.R4)]
		private static extern float ASCharacter_GetRotation(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetScale(IntPtr self, IntPtr scale);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GetScale(IntPtr self, IntPtr ret);
		
		/// <summary>
		/// Takes the point to convert and a separate ret pointer that receives the result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GlobalToLocal(IntPtr self, IntPtr point, IntPtr ret);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_LocalToGlobal(IntPtr self, IntPtr point, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GetBound(IntPtr self, IntPtr ret);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_GetWorldBound(IntPtr self, IntPtr ret);

		/// <summary>
		/// R4 marshals alpha as a 32-bit float in both directions, matching the float parameter and
		/// return types.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetAlpha(IntPtr self, [MarshalAsAttribute(UnmanagedType.R4)] float alpha);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.R4)]
		private static extern float ASCharacter_GetAlpha(IntPtr self);

		/// <summary>
		/// Passes two packed 32-bit ARGB values unchanged, a multiply term and an add term.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetCxForm(IntPtr self, uint multARGB, uint addARGB);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetColorFilter(IntPtr self, int filterIndex, uint newARGB);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern IntPtr ASCharacter_GetText(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetText(IntPtr self, String text);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetHtml(IntPtr self, String html);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_SetGlyphTextureCache(IntPtr self, int index);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern void ASCharacter_PreloadGlyphs(IntPtr self);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool ASCharacter_HasMissingGlyphs(IntPtr self);

		/// <summary>
		/// The character reference is a 64-bit value, matching the long characterRef field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport ("__Internal", CallingConvention=CallingConvention.Cdecl)]
		private static extern long ASCharacter_GetGamwSwfCharacterRef_private(IntPtr self);
		
		#endregion

		#region members
		/// <summary>
		/// The order is deliberate. Handlers run first, owner removal follows while self is still
		/// valid, native destruction comes next, and clearing self comes last. Dispose2's disposed
		/// flag keeps Dispose from reaching this method twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle() {
			if (this.disposingHandler != null) {
				this.disposingHandler();
				// Cleared right after invocation, so even a direct second call would not raise the
				// handlers again.
				this.disposingHandler = null;
			}
			if (this.owner != null) {
				// Both the reference and this instance are passed, so the owner receives the exact
				// wrapper being removed.
				if (this.characterRef > 0)
					this.owner.RemoveCharacter(this.characterRef, this);
			}
			if (this.self != IntPtr.Zero) {
				// With autoDestroy false, only the managed pointer is cleared and the native
				// object is left as it was.
				if (this.autoDestroy)
					ASCharacter_Destruct(this.self);
				this.self = IntPtr.Zero;
			}
		}

		/// <summary>
		/// The explicit interface implementation forwards to the public Dispose, so both entry
		/// points share the disposed guard.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose() { this.Dispose(); }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose() {
			// GC.SuppressFinalize runs after teardown, so the runtime will not finalize an object
			// whose handle is already closed.
			this.Dispose2(true);
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// With disposing false, this only sets disposed and skips CloseHandle: the native object
		/// and owner registration are left untouched, and any later Dispose returns early.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {
			if (this.disposed) { return; }
			if (disposing) {
				this.CloseHandle();
			}
			this.disposed = true;
		}
		
		/// <summary>
		/// Write-only. The owner maps the screen value to a world position, and the result then
		/// goes through the Position setter.
		/// </summary>
		public Vector2 ScreenPosition { [MethodImpl(MethodImplOptions.NoInlining)] set { this.Position = this.owner.position2WorldPosition(value); } }
		/// <summary>
		/// These setters are write-only and pass value.self, so the Vector2 must still hold a live
		/// native vector when it is assigned.
		/// </summary>
		public Vector2 Position { [MethodImpl(MethodImplOptions.NoInlining)] set { ASCharacter_SetPosition(this.self, value.self); } }
		public Vector2 Scale { [MethodImpl(MethodImplOptions.NoInlining)] set { ASCharacter_SetScale(this.self, value.self); } }
		public float Rotation { [MethodImpl(MethodImplOptions.NoInlining)] set { ASCharacter_SetRotation(this.self, value); } }
		public float Alpha { [MethodImpl(MethodImplOptions.NoInlining)] set { ASCharacter_SetAlpha(this.self, value); } }
		public bool IsVisible { [MethodImpl(MethodImplOptions.NoInlining)] set { ASCharacter_SetIsVisible(this.self, value); } }
		public bool IsEnabled { [MethodImpl(MethodImplOptions.NoInlining)] set { ASCharacter_SetIsEnabled(this.self, value); } }
		/// <summary>
		/// The getter reads a UTF-8, zero-terminated string from the returned pointer, and a zero
		/// pointer yields null. The setter passes the managed string using default string
		/// marshalling.
		/// </summary>
		public string Text { [MethodImpl(MethodImplOptions.NoInlining)] get { return Marshal.PtrToStringUTF8(ASCharacter_GetText(this.self)); } [MethodImpl(MethodImplOptions.NoInlining)] set { ASCharacter_SetText(this.self, value); } }
		
		//getter
		public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return ASCharacter_GetIsValid(this.self); } }
		/// <summary>
		/// Each getter queries the native side on every read and caches nothing. After disposal,
		/// self is zero and is passed through unchanged.
		/// </summary>
		public bool IsSprite { [MethodImpl(MethodImplOptions.NoInlining)] get { return ASCharacter_GetIsSprite(this.self); } }
		public bool IsTextField { [MethodImpl(MethodImplOptions.NoInlining)] get { return ASCharacter_GetIsTextField(this.self); } }
		public string FullName { [MethodImpl(MethodImplOptions.NoInlining)] get { return IOSBinding.stringFromNative(ASCharacter_GetFullName(this.self)); } }
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return IOSBinding.stringFromNative(ASCharacter_GetName(this.self)); } }
		public bool IsPlaying { [MethodImpl(MethodImplOptions.NoInlining)] get { return ASCharacter_GetIsPlaying(this.self); } }
		public int TotalFrames { [MethodImpl(MethodImplOptions.NoInlining)] get { return ASCharacter_GetTotalFrames(this.self); } }
		public int CurrentFrame { [MethodImpl(MethodImplOptions.NoInlining)] get { return ASCharacter_GetCurrentFrame(this.self); } }
		/// <summary>
		/// Each read allocates a new AxisBox2 whose native storage the call fills through ret.self,
		/// so callers never share a box between reads.
		/// </summary>
		public AxisBox2 WorldBound { [MethodImpl(MethodImplOptions.NoInlining)] get { AxisBox2 ret = new AxisBox2(); ASCharacter_GetWorldBound(this.self, ret.self); return ret; } }
		public AxisBox2 Bound { [MethodImpl(MethodImplOptions.NoInlining)] get { AxisBox2 ret = new AxisBox2(); ASCharacter_GetBound(this.self, ret.self); return ret; } }
		
		/// <summary>
		/// Protected so that InitSelf and subclasses can re-read the reference for the current
		/// self.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected long GetGamwSwfCharacterRef_private() {
			return ASCharacter_GetGamwSwfCharacterRef_private(this.self);
		}

		/// <summary>
		/// Expects a value that has already been converted to a native pointer. SetMember provides
		/// one through the owner.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void SetMember_private(string name, IntPtr value) {
			ASCharacter_SetMember_private(this.self, name, value);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Play() {
			ASCharacter_Play(this.self);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop() {
			ASCharacter_Stop(this.self);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GotoAndPlay(int frame) {
			ASCharacter_GotoAndPlay0(this.self, frame);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GotoAndStop(int frame) {
			ASCharacter_GotoAndStop0(this.self, frame);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCxForm(uint multARGB, uint addARGB) {
			ASCharacter_SetCxForm(this.self, multARGB, addARGB);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetColorFilter(int filterIndex, uint newARGB) {
			ASCharacter_SetColorFilter(this.self, filterIndex, newARGB);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHtml(string html) {
			ASCharacter_SetHtml(this.self, html);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGlyphTextureCache(int index) {
			ASCharacter_SetGlyphTextureCache(this.self, index);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void PreloadGlyphs() {
			ASCharacter_PreloadGlyphs(this.self);
		}

		/// <summary>
		/// The ActionScript member of the character, read as the managed side reads values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetMember(string name) {
			// Wraps the returned pointer in an ASValue together with the owner, and ToObject
			// produces the managed result.
			return new ASValue(this.owner, ASCharacter_GetMember_private(this.self, name), false).ToObject();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMember(string name, object value) {
			// The owner converts the managed value first, and the converted pointer is written
			// through the protected SetMember_private so subclasses share the same path.
			IntPtr nativeValue = this.owner.getNativeValueFromCLRValue(value);
			this.SetMember_private(name, nativeValue);
		}

		#endregion
	}
}
