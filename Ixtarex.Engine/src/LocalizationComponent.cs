using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Templates;
using Ixtarex.Logs;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.Aspects;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Game Definition/Localization", false)]
	public class LocalizationComponent : Component, IDisposable, INativeReference, IFastAccess
	{
		/// <summary>
		/// from is nullable, so handlers must accept having no previous culture.
		/// </summary>
		public delegate void LanguageChangedHandler(Culture? from, Culture to);
		/// <summary>
		/// Returns a Task so each handler can be awaited before the change counts as finished.
		/// </summary>
		internal delegate Task LanguageChangedAsyncHandler(Culture newCulture);
		private LanguageChangedHandler languageChangedHandler;
		private LanguageChangedAsyncHandler languageChangedAsyncHandler;
		public event LanguageChangedHandler LanguageChanged {
			add {
				languageChangedHandler += value;
			}
			remove {
				languageChangedHandler -= value;
			}
		}

		internal event LanguageChangedAsyncHandler LanguageChangedAsync {
			add {
				languageChangedAsyncHandler += value;
			}
			remove {
				languageChangedAsyncHandler -= value;
			}
		}

		private LanguageInfo language;
		/// <summary>
		/// The language the user chose (ForceSetLanguage), kept over the default one; null when none was.
		/// </summary>
		private LanguageInfo forcedLanguage;
		public LanguageInfo Language {
			get { return language; }
			set {
				SetLanguage(value);
			}
		}
		public Culture Culture { get; private set; }
		private bool languagePromptNeeded;
		public bool LanguagePromptNeeded {
			get { return languagePromptNeeded; }
			private set {
			}
		}
		private bool defaultArgumentsPassingIsDictionary;
		public bool DefaultArgumentsPassingIsDictionary {
			set {
			}
		}

		private bool mustFormatArguments;
		public bool MustFormatArguments {
			set {
			}
		}

		/// <summary>
		/// Shared by every instance and every call. Never add to it, or the entries leak to all
		/// callers.
		/// </summary>
		private static readonly Dictionary<string, object> emptyDict = new Dictionary<string, object>();
		private static readonly string[] emptyArray = new string[0];

		[TemplateIgnore(true)]
		private System.IntPtr self;
		private Action disposing;
		protected event Action Disposing {
			add {
				disposing += value;
			}

			remove {
				disposing -= value;
			}
		}

		private bool autoDestroy;
		private bool disposed;

		/// <summary>
		/// Starts in the formatter's default language: the first supported one.
		/// </summary>
		protected override void OnCreate() {
			ConstructNative();
			SetLanguage(World.LocalizationFormatter.DefaultLanguage);
		}

		protected override void OnDestroy() {
			Dispose();
		}

		#region Profile

		void Authentication_OpenSessionSucceeded(AuthenticationComponent sender, Session session) {
		}

		#endregion

		#region API
		public void ClearForcedLanguage() {
		}

		public void ForceSetLanguage(LanguageInfo lang) {
			forcedLanguage = lang;
			SetLanguage(lang);
		}

		public void SetLanguage(string languageCode) {
			SetLanguage(new LanguageInfo(languageCode));
		}

		public void SetLanguage(LanguageInfo lang) {
			_ = SetLanguageAsyncImpl(lang);
		}

		public Task<SetLanguageResult> SetLanguageAsync(string languageCode, CancellationToken ct = default(CancellationToken)) {
			return SetLanguageAsyncImpl(new LanguageInfo(languageCode), ct);
		}

		/// <summary>
		/// The code of the language forced by the user, else of the formatter's default language, the one
		/// the component starts in.
		/// </summary>
		public string GetDefaultLanguage() {
			return (forcedLanguage ?? World.LocalizationFormatter.DefaultLanguage).LanguageCode;
		}

		/// <summary>
		/// The localized text of an id ("Table.String") in the current language, its {name}
		/// parameters replaced by the given values.
		/// </summary>
		public string Get(string fullId, Dictionary<string, object> parameters = null) {
			return World.LocalizationFormatter.Format(language, new LocId(fullId), parameters ?? emptyDict);
		}

		/// <summary>
		/// The localization of the running world, if it has one.
		/// </summary>
		public static LocalizationComponent Instance {
			get { return GameApplication.Instance?.World?.Localization; }
		}

		/// <summary>
		/// The handler hears the language changes of the running world's localization (none while
		/// there is none).
		/// </summary>
		public static void SubscribeLanguageUpdateHandler(LanguageChangedHandler handler) {
			if (Instance != null)
				Instance.LanguageChanged += handler;
		}

		public static void UnsubscribeLanguageUpdateHandler(LanguageChangedHandler handler) {
			if (Instance != null)
				Instance.LanguageChanged -= handler;
		}

		/// <summary>
		/// True when the id ("Table.String") has a text in the current language's tables or the
		/// default language's.
		/// </summary>
		public bool HasText(string fullId) {
			return World.LocalizationFormatter.HasText(language, new LocId(fullId));
		}

		/// <summary>
		/// The localized text of an id in the current language (Get with no parameters).
		/// </summary>
		public string GetText(string fullId) {
			return Get(fullId);
		}

		/// <summary>
		/// The string ids of the current language's tables; returns their count.
		/// </summary>
		public int GetStringIds(out string[] ids) {
			ids = World.LocalizationFormatter.StringIds(language).ToArray();
			return ids.Length;
		}

		#endregion

		/// <summary>
		/// The body has no await, so it finishes synchronously and returns an already completed
		/// task. A default token is never cancelled.
		/// </summary>
		private async Task<SetLanguageResult> SetLanguageAsyncImpl(LanguageInfo lang, CancellationToken ct = default(CancellationToken)) {
			if (ct.IsCancellationRequested)
				return SetLanguageResult.Cancelled;
			if (!World.LocalizationFormatter.HasTables(lang))
				return SetLanguageResult.UnsupportedLanguage;
			Culture? from = language == null ? (Culture?)null : Culture;
			language = lang;
			Culture = new Culture(lang, null, lang.CultureInfo);
			SetGlueLanguageThreadSafe(lang.LanguageCode);
			languageChangedHandler?.Invoke(from, Culture);
			if (languageChangedAsyncHandler != null)
				foreach (LanguageChangedAsyncHandler handler in languageChangedAsyncHandler.GetInvocationList())
					await handler(Culture);
			return SetLanguageResult.Success;
		}

		private void SetGlueLanguageThreadSafe(string language) {
			SetGlueLanguage_private(language);
		}

#region Native

		[TemplateIgnore(true)]
		nint INativeReference.Self {
			get {
				return self;
			}
		}

		protected void InitSelf(IntPtr _self, bool autoDestroy = true) {
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		private void CloseHandle() {
			if (self != IntPtr.Zero) {
				LocalizationComponent_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Calls through IDisposable, including a using statement, reach this method and not the
		/// public Dispose below. Keep both in step.
		/// </summary>
		void IDisposable.Dispose() {
			Dispose();
		}


		public void Dispose() {
			if (!disposed) {
				if (autoDestroy && disposing != null)
					disposing();
				Dispose2(true);
				disposed = true;
			}
		}

		/// <summary>
		/// "__Internal" binds to native code linked into the main executable rather than to a
		/// separate library.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "LocalizationComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
		private static extern void LocalizationComponent_Destruct(IntPtr self);

		protected virtual void Dispose2(bool disposing) {
		}

		[DllImport("__Internal", EntryPoint = "LocalizationComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr LocalizationComponent_Construct();

		protected virtual void ConstructNative() {
			if (self == IntPtr.Zero) {
				InitSelf(LocalizationComponent_Construct());
				Disposing += CloseHandle;
			}
		}

		/// <summary>
		/// Returns IntPtr rather than string. A string return would make the marshaler free the
		/// native buffer, so the caller must convert the pointer itself.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "LocalizationComponent_GetDeviceLanguageName", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr LocalizationComponent_GetDeviceLanguageName(IntPtr self);

		#endregion

		#region helper
		static LocalizationComponent()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value) {
			base.SetFastValue(token, level, value);
		}

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>{
		};

#endregion


		/// <summary>
		/// Without a CharSet the string goes out as a null-terminated ANSI copy that lives only for
		/// the call. Native code must copy it, not keep the pointer.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "LocalizationComponent_SetGlueLanguage_private", CallingConvention = CallingConvention.Cdecl)]
		private static extern void LocalizationComponent_SetGlueLanguage_private(IntPtr self, string language);

		protected void SetGlueLanguage_private(string language) {
			LocalizationComponent_SetGlueLanguage_private(self, language);
		}
	}

}
