/*
 * Wraps a native animator behind a handle created in ConstructNative, and every wrapper passes
 * that handle to an exported native function. The database path, character and animation package
 * are stored by their setters, and each setter then calls UpdateRootContext, which builds the
 * native root context only when all three are usable and otherwise resets it. Clip dictionaries
 * and ignored targets are applied later: their setters mark a dirty flag, and OnUpdate pushes them
 * to native before it advances the animator by the world's frame time. During updates the
 * component listens to the application's DataChanged event, and it can switch character when a
 * database selection, undo or redo names its own database. Fast-access tokens route list values
 * into those same setters.
 */
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.Linq;
using static Ixtarex.Engine.GameApplication;

namespace Ixtarex.Engine
{
	[Component("Animation/Animator", false)]
	[KeepInHeadlessMode(false)]
	public class AnimatorComponent: BaseAnimatorComponent, IFastAccess
	{
		#region Properties

		/// <summary>
		/// Null until DatabasePath is set. UpdateRootContext, CharacterNames, Game_DataChanged and
		/// EditGraphs all read it, and each checks the file on disk itself.
		/// </summary>
		private string databasePath;

		/// <summary>
		/// The running game (the application), whose data changes the animator follows.
		/// </summary>
		private GameApplication Game { get { return GameApplication.Instance; } }

		/// <summary>
		/// The time scale the animator plays at: its world's time speed.
		/// </summary>
		private float TimeScale { get { return World.TimeSpeed; } }

		/// <summary>
		/// The time of the frame being updated in the animator's world.
		/// </summary>
		private float DeltaTime { get { return World.DeltaTime; } }

		[FileName("Collada Databases", "*.bdae")]
		public string DatabasePath
		{
			// The property is write-only. The steps run in a fixed order: the native load comes
			// first, then the owner is deactivated, activated and updated, then its current
			// children are drained, and the root context is rebuilt only at the end, after the new
			// database is loaded.
			set
			{
				databasePath = value;
				LoadDatabase_private(databasePath);
				var owner = this.Owner;
				// The cast requires the owner to also implement IGroup.
				var group = ((IGroup)(this.Owner));
				owner.Deactivate();
				owner.Activate();
				// The empty-bodied loop after this call keeps calling UpdateCurrentChild until it
				// returns null.
				owner.Update();
				while (group.UpdateCurrentChild() != null);
				UpdateRootContext();
			}
		}

		private string character;

		/// <summary>
		/// Editor choices come from CharacterNames. Game_DataChanged also sets this property, and
		/// each set rebuilds the root context at once.
		/// </summary>
		[Choice("CharacterNames")]
		public string Character
		{
			set
			{
				character = value;
				UpdateRootContext();
			}
		}

		/// <summary>
		/// Maps each name to itself to form a choice list. It queries native with the stored path,
		/// and File.Exists is false for a null path, so an unset or missing database gives an empty
		/// map. The indexer overwrites, so duplicate names collapse: a count of 3 with names "A",
		/// "B", "A" yields two entries.
		/// </summary>
		[TemplateIgnore(true)]
		public Dictionary<string, string> CharacterNames
		{
			get
			{
				if(System.IO.File.Exists(databasePath))
				{
					var names = new Dictionary<string, string>();
					var count = AnimatorComponent_GetCharacterCount(Handle, databasePath);
					for(uint i = 0; i < count; ++i)
					{
						var name = Marshal.PtrToStringAnsi(AnimatorComponent_GetCharacterName(Handle, databasePath, i));
						names[name] = name;
					}
					return names;
				}
				return new Dictionary<string, string>();
			}
		}

		private string animationPackage;

		[Choice("AnimationPackageNames")]
		public string AnimationPackage
		{
			set
			{
				animationPackage = value;
				UpdateRootContext();
			}
		}

		/// <summary>
		/// Unlike CharacterNames, this does no file check and asks native only through the handle.
		/// Duplicate names collapse to one entry in the same way.
		/// </summary>
		[TemplateIgnore(true)]
		public Dictionary<string, string> AnimationPackageNames
		{
			get
			{
				var names = new Dictionary<string, string>();
				var count = AnimatorComponent_GetAnimationPackageCount(Handle);
				for(uint i = 0; i < count; ++i)
				{
					var name = Marshal.PtrToStringAnsi(AnimatorComponent_GetAnimationPackageName(Handle, i));
					names[name] = name;
				}
				return names;
			}
		}

		private string rootStateMachine;

		/// <summary>
		/// The value goes straight to native. Unlike Character and AnimationPackage, setting it
		/// does not call UpdateRootContext.
		/// </summary>
		[Choice("AnimationStateMachineNames")]
		public string RootStateMachine
		{
			set
			{
				rootStateMachine = value;
				SetStateMachine_private(value);
			}
		}

		/// <summary>
		/// Built the same way as AnimationPackageNames, with one self-mapped entry per distinct
		/// name.
		/// </summary>
		[TemplateIgnore(true)]
		public Dictionary<string, string> AnimationStateMachineNames
		{
			get
			{
				var names = new Dictionary<string, string>();
				var count = AnimatorComponent_GetAnimationStateMachineCount(Handle);
				for(uint i = 0; i < count; ++i)
				{
					var name = Marshal.PtrToStringAnsi(AnimatorComponent_GetAnimationStateMachineName(Handle, i));
					names[name] = name;
				}
				return names;
			}
		}

		/// <summary>
		/// The property is write-only. UpdateRootContext and OnDeactivate overwrite the native
		/// value with the world's time speed (or 0 when deactivating unstarted), so a value set
		/// here lasts only until one of them runs.
		/// </summary>
		public float GlobalTimeScale
		{
			set
			{
				GlobalTimeScale_private = value;
			}
		}

		/// <summary>
		/// Converts the native ANSI string on every read. PtrToStringAnsi returns null when native
		/// hands back a zero pointer.
		/// </summary>
		[TemplateIgnore(true)]
		public string CurrentStates
		{
			get
			{
				return Marshal.PtrToStringAnsi(CurrentStates_private);
			}
		}

		#endregion Properties
		#region Methods

		/// <summary>
		/// A context is created only when the database file exists and both character and package
		/// are non-empty; any other state resets it. After a rebuild the time scale is reset to the
		/// world speed, and lists already set are reapplied, which also clears their dirty flags.
		/// Null lists are skipped here, so a rebuild never calls RestoreClips or
		/// ResetAnimationFilter.
		/// </summary>
		private void UpdateRootContext()
		{
			if(System.IO.File.Exists(databasePath) && string.IsNullOrEmpty(character) == false && string.IsNullOrEmpty(animationPackage) == false)
			{
				CreateRootContext_private(databasePath, ((INativeReference)GameObject).Self, character, animationPackage);
				GlobalTimeScale_private = TimeScale;
				if(dictionaries != null)
				{
					UpdateDictionary();
				}
				if(ignoredTargets != null)
				{
					UpdateAnimationFilter();
				}
			}
			else
			{
				ResetRootContext_private();
			}
		}
		
		#endregion Methods

		#region Methods

		/// <summary>
		/// Rebuilds after the base activation. The DataChanged subscription is not made here; it
		/// comes with the first OnUpdate.
		/// </summary>
		public override void OnActivate()
		{
			base.OnActivate();
			UpdateRootContext();
		}

		/// <summary>
		/// Unsubscribes so a deactivated component no longer reacts to data changes, then drops the
		/// native context. The time scale becomes 0 when IsStarted is false and the world speed
		/// otherwise.
		/// </summary>
		public override void OnDeactivate()
		{
			base.OnDeactivate();
			if(Game != null)
			{
				Game.DataChanged -= Game_DataChanged;
			}
			ResetRootContext_private();
			GlobalTimeScale_private = (IsStarted == false) ? 0.0f : TimeScale;
		}

		public override void OnUpdate()
		{
			// Removing before adding keeps exactly one subscription of this handler however many
			// updates run, since removing a handler that isn't subscribed does nothing.
			if(Game != null)
			{
				Game.DataChanged -= Game_DataChanged;
				Game.DataChanged += Game_DataChanged;
			}
			
			// Pending list changes reach native before this frame's native update, so they take
			// effect on the same frame the update runs.
			if(dictionaryIsDirty)
			{
				UpdateDictionary();
			}
			
			if(animationFilterIsDirty)
			{
				UpdateAnimationFilter();
			}
			
			base.OnUpdate();
			// DeltaTime is scaled by 1000 for the native dtMs parameter; a frame of 0.016 becomes
			// 16.
			Update_private(DeltaTime * 1000.0f);
		}

		/// <summary>
		/// Returns early when a path is set but its file is missing; a null path still passes. Only
		/// the keys "animation_database_selection", "undo" and "redo" are handled.
		/// </summary>
		private void Game_DataChanged(object sender, DataChangedEventArgs e)
		{
			if(databasePath != null && System.IO.File.Exists(databasePath) == false)
			{
				return;
			}
			if(e.key != "animation_database_selection" && e.key != "undo" && e.key != "redo")
			{
				return;
			}

		    // The data must split on " : " into exactly two non-empty parts: a path suffix and a
		    // character. For example, "chars/hero.bdae : Knight" selects the first found database
		    // ending with "chars/hero.bdae" and, if it matches this component, sets Character to
		    // "Knight".
		    var words = (e.newData as string).Split(new string[] { " : " }, StringSplitOptions.RemoveEmptyEntries);
			var databasePaths = GetAnimationDatabases();
			if(words.Length == 2)
			{
				var selectedPath = databasePaths.FirstOrDefault((x) => x.EndsWith(words[0]));
				// With a null databasePath the check becomes EndsWith(""), which is always true,
				// so any selection that matches a found database applies.
				if(selectedPath != null && selectedPath.EndsWith(databasePath ?? ""))
				{
					Character = words[1];
				}
			}
		}

		/// <summary>
		/// The animation databases (*.bdae) found in the application's data paths.
		/// </summary>
		private IEnumerable<string> GetAnimationDatabases()
		{
			// Enumeration is lazy and recursive and skips data paths that don't exist. In
			// Game_DataChanged, FirstOrDefault stops scanning at the first match.
			return GameApplication.Instance.DataPaths.Where(System.IO.Directory.Exists).SelectMany(path => System.IO.Directory.EnumerateFiles(path, "*.bdae", System.IO.SearchOption.AllDirectories));
		}

		#endregion Methods
	
		#region Array access

		/// <summary>
		/// Set by Dictionaries and cleared by UpdateDictionary. OnUpdate reads it, so a new list
		/// takes effect on the next update, not inside the setter.
		/// </summary>
		private bool dictionaryIsDirty;

		private List<string> dictionaries;

	    /// <summary>
	    /// Stores the list reference itself. Later edits to that list's contents are applied only
	    /// when UpdateDictionary next runs, either from a new set or from a context rebuild.
	    /// </summary>
	    public List<string> Dictionaries
	    {
	        set
	        {
	            dictionaries = value;
	            dictionaryIsDirty = true;
	        }
	    }

	    /// <summary>
	    /// Clears the flag first. A null list restores the original clips. Otherwise each
	    /// dictionary overrides clips in list order, and resolution runs once at the end; an empty
	    /// list still resolves.
	    /// </summary>
	    private void UpdateDictionary()
	    {
	        dictionaryIsDirty = false;

	        if (dictionaries == null)
	        {
	            RestoreClips_private();
	            return;
	        }

	        foreach (var name in dictionaries)
	        {
	            OverrideClips_private(name);
	        }
	        ResolveDictionaryClips_private();
	    }

		/// <summary>
		/// Works like dictionaryIsDirty, but for ignoredTargets and UpdateAnimationFilter.
		/// </summary>
		private bool animationFilterIsDirty;

		private List<string> ignoredTargets;
		
	    /// <summary>
	    /// Stores the reference and defers applying it to the next OnUpdate or context rebuild.
	    /// </summary>
	    public List<string> IgnoredTargets
	    {
	        set
	        {
				ignoredTargets = value;
	            animationFilterIsDirty = true;
	        }
	    }
		
		private void UpdateAnimationFilter()
		{
			// A null list resets the filter. Otherwise the filter is reset and each listed target
			// is added to the ignore set.
			animationFilterIsDirty = false;

	        if (ignoredTargets == null)
	        {
				ResetAnimationFilter_private();
	            return;
	        }

	        // Resetting first keeps the native ignore set equal to the current list, so targets
	        // from an earlier list do not linger.
	        ResetAnimationFilter_private();
	        foreach (var name in ignoredTargets)
	        {
	            IgnoreTarget_private(name);
	        }
		}

		#endregion Array access

		#region Verbs

		/// <summary>
		/// Passes the stored path as it is, which may be null, to a static native call that needs
		/// no handle.
		/// </summary>
		[Verb("Edit Graphs")]
		public void EditGraphs()
		{
			OpenGlitchAGE(databasePath);
		}

		#endregion Verbs
		#region Native stuff

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr AnimatorComponent_Construct();

		/// <summary>
		/// Must run before any other wrapper, since each of them passes Handle as the native self.
		/// </summary>
		protected override void ConstructNative()
		{
			Handle = AnimatorComponent_Construct();
		}

		public void AnimatorComponent_Disposing()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_CreateRootContext_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string databasePath, IntPtr gameObject, [MarshalAs(UnmanagedType.LPStr)] string actor, [MarshalAs(UnmanagedType.LPStr)] string animPackRef);

		/// <summary>
		/// All strings are marshalled as null-terminated ANSI. The game object is passed as its own
		/// native reference, not as a managed object.
		/// </summary>
		protected void CreateRootContext_private(string databasePath, IntPtr gameObject, string actor, string animPackRef)
		{
			AnimatorComponent_CreateRootContext_private(Handle, databasePath, gameObject, actor, animPackRef);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_ResetRootContext_private(IntPtr self);

		protected void ResetRootContext_private()
		{
			AnimatorComponent_ResetRootContext_private(Handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetStateMachine_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string stateMachine);

		protected void SetStateMachine_private(string stateMachine)
		{
			AnimatorComponent_SetStateMachine_private(Handle, stateMachine);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_RaiseEvent(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string eventName);

		/// <summary>
		/// The event name is marshalled as an ANSI string and passed through unchecked.
		/// </summary>
		public void RaiseEvent(string eventName)
		{
			AnimatorComponent_RaiseEvent(Handle, eventName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int AnimatorComponent_GetVariableIndex(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string variableName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetBoolValue(IntPtr self, int idx, [MarshalAs(UnmanagedType.U1)] bool value);

		/// <summary>
		/// Marshalled as U1, so the bool crosses as a single byte to match the native signature.
		/// The index is passed through unchecked.
		/// </summary>
		public void SetBoolValue(int idx, [MarshalAs(UnmanagedType.U1)] bool value)
		{
			AnimatorComponent_SetBoolValue(Handle, idx, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetIntValue(IntPtr self, int idx, int value);

		public void SetIntValue(int idx, int value)
		{
			AnimatorComponent_SetIntValue(Handle, idx, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetUIntValue(IntPtr self, int idx, uint value);

		public void SetUIntValue(int idx, uint value)
		{
			AnimatorComponent_SetUIntValue(Handle, idx, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetFloatValue(IntPtr self, int idx, float value);

		public void SetFloatValue(int idx, float value)
		{
			AnimatorComponent_SetFloatValue(Handle, idx, value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetVector2Value(IntPtr self, int idx, IntPtr value);

		/// <summary>
		/// Copies the struct into an unmanaged buffer sized by Marshal.SizeOf and passes its
		/// pointer, then frees the buffer in finally even if the call throws. The native side
		/// therefore cannot use the pointer after it returns.
		/// </summary>
		public void SetVector2Value(int idx, Vector2 value)
		{
			var valuePtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Vector2)));
			try
			{
				Marshal.StructureToPtr(value, valuePtr, false);
				AnimatorComponent_SetVector2Value(Handle, idx, valuePtr);
			}
			finally
			{
				Marshal.FreeHGlobal(valuePtr);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetVector3Value(IntPtr self, int idx, IntPtr value);

		/// <summary>
		/// Uses the same buffer pattern as SetVector2Value, sized for Vector3.
		/// </summary>
		public void SetVector3Value(int idx, Vector3 value)
		{
			var valuePtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Vector3)));
			try
			{
				Marshal.StructureToPtr(value, valuePtr, false);
				AnimatorComponent_SetVector3Value(Handle, idx, valuePtr);
			}
			finally
			{
				Marshal.FreeHGlobal(valuePtr);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetQuaternionValue(IntPtr self, int idx, IntPtr value);

		/// <summary>
		/// Uses the same buffer pattern as SetVector2Value, sized for Quaternion.
		/// </summary>
		public void SetQuaternionValue(int idx, Quaternion value)
		{
			var valuePtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Quaternion)));
			try
			{
				Marshal.StructureToPtr(value, valuePtr, false);
				AnimatorComponent_SetQuaternionValue(Handle, idx, valuePtr);
			}
			finally
			{
				Marshal.FreeHGlobal(valuePtr);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetColorValue(IntPtr self, int idx, IntPtr value);

		/// <summary>
		/// Uses the same buffer pattern as SetVector2Value, sized for Color.
		/// </summary>
		public void SetColorValue(int idx, Color value)
		{
			var valuePtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Color)));
			try
			{
				Marshal.StructureToPtr(value, valuePtr, false);
				AnimatorComponent_SetColorValue(Handle, idx, valuePtr);
			}
			finally
			{
				Marshal.FreeHGlobal(valuePtr);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetStringValue(IntPtr self, int idx, [MarshalAs(UnmanagedType.LPStr)] string value);

		/// <summary>
		/// The value crosses as an ANSI string, so characters outside the current code page may not
		/// survive.
		/// </summary>
		public void SetStringValue(int idx, string value)
		{
			AnimatorComponent_SetStringValue(Handle, idx, value);
		}

		/// <summary>
		/// The return is marshalled as a single byte, the same as SetBoolValue's argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool AnimatorComponent_GetBoolValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int AnimatorComponent_GetIntValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint AnimatorComponent_GetUIntValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float AnimatorComponent_GetFloatValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_GetVector2Value(IntPtr self, int idx, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_GetVector3Value(IntPtr self, int idx, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_GetQuaternionValue(IntPtr self, int idx, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_GetColorValue(IntPtr self, int idx, IntPtr ret);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr AnimatorComponent_GetStringValue(IntPtr self, int idx);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_Reload(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string databasePath);

		/// <summary>
		/// Uses the given path rather than the stored field, and changes neither databasePath nor
		/// the root context.
		/// </summary>
		public void Reload(string databasePath)
		{
			AnimatorComponent_Reload(Handle, databasePath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_RestoreClips_private(IntPtr self);

		/// <summary>
		/// UpdateDictionary calls this when the dictionary list is null.
		/// </summary>
		protected void RestoreClips_private()
		{
			AnimatorComponent_RestoreClips_private(Handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_OverrideClips_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string dictionaryName);

		/// <summary>
		/// UpdateDictionary calls this once per listed name, in order, before a single
		/// ResolveDictionaryClips_private call.
		/// </summary>
		protected void OverrideClips_private(string dictionaryName)
		{
			AnimatorComponent_OverrideClips_private(Handle, dictionaryName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_ResolveDictionaryClips_private(IntPtr self);

		protected void ResolveDictionaryClips_private()
		{
			AnimatorComponent_ResolveDictionaryClips_private(Handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_IgnoreTarget_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string name);

		/// <summary>
		/// UpdateAnimationFilter calls this once per listed target, after a reset.
		/// </summary>
		protected void IgnoreTarget_private(string name)
		{
			AnimatorComponent_IgnoreTarget_private(Handle, name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_ResetAnimationFilter_private(IntPtr self);

		protected void ResetAnimationFilter_private()
		{
			AnimatorComponent_ResetAnimationFilter_private(Handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetAnimSystem_private(IntPtr self, IntPtr animSystem);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_Update_private(IntPtr self, float dtMs);

		/// <summary>
		/// Takes the frame time already scaled by OnUpdate.
		/// </summary>
		protected void Update_private(float dtMs)
		{
			AnimatorComponent_Update_private(Handle, dtMs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_LoadDatabase_private(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string databasePath);

		/// <summary>
		/// DatabasePath calls this before cycling the owner and rebuilding the context.
		/// </summary>
		protected void LoadDatabase_private(string databasePath)
		{
			AnimatorComponent_LoadDatabase_private(Handle, databasePath);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint AnimatorComponent_GetCharacterCount(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string databasePath);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr AnimatorComponent_GetCharacterName(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string databasePath, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint AnimatorComponent_GetAnimationPackageCount(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr AnimatorComponent_GetAnimationPackageName(IntPtr self, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint AnimatorComponent_GetAnimationStateMachineCount(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr AnimatorComponent_GetAnimationStateMachineName(IntPtr self, uint index);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float AnimatorComponent_GetGlobalTimeScale_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_SetGlobalTimeScale_private(IntPtr self, float newTimeScale);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr AnimatorComponent_GetCurrentStates_private(IntPtr self);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool AnimatorComponent_IsDatabaseWatcherSupported();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void AnimatorComponent_OpenGlitchAGE([MarshalAs(UnmanagedType.LPStr)] string databasePath);

		/// <summary>
		/// Static because it needs no component handle, only a path.
		/// </summary>
		public static void OpenGlitchAGE(string databasePath)
		{
			AnimatorComponent_OpenGlitchAGE(databasePath);
		}

		/// <summary>
		/// Write-only; each assignment forwards the pointer to native.
		/// </summary>
		protected IntPtr AnimSystem_private
		{
			set
			{
				AnimatorComponent_SetAnimSystem_private(Handle, value);
			}
		}

		/// <summary>
		/// Returns the raw native pointer; CurrentStates converts it to a string.
		/// </summary>
		protected IntPtr CurrentStates_private
		{
			get
			{
				return AnimatorComponent_GetCurrentStates_private(Handle);
			}
		}

		/// <summary>
		/// Write-only. GlobalTimeScale, UpdateRootContext and OnDeactivate all write through it.
		/// </summary>
		protected float GlobalTimeScale_private
		{
			set
			{
				AnimatorComponent_SetGlobalTimeScale_private(Handle, value);
			}
		}

		#endregion Native stuff

		#region Fast access
		/// <summary>
		/// Static and shared by every instance. It maps a (token, level) pair to a replacement
		/// token, and while it is null no redirection happens.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// For each of the two handled tokens, a map entry that names a different token for this
		/// level re-dispatches with that token and stops. Otherwise the value is copied with ToList
		/// into the matching setter, and null clears the list.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
				case 0x99da:
					{
						if(
							__FastAccessMap != null &&
							__FastAccessMap.TryGetValue(new FastTokenKey(0x99da, level), out token) &&
							token != 0x99da
						)
						{
							((IFastAccess)this).SetFastValue(token, level, value);
							break;
						}
						
						// ToList makes a copy, so later changes to the caller's sequence are not
						// seen. The setter marks the list dirty, so it is applied on the next
						// OnUpdate.
						Dictionaries = value == null ? null : (value as IEnumerable<string>).ToList();
					}
					break;
				case 0x99db:
					{
						if(
							__FastAccessMap != null &&
							__FastAccessMap.TryGetValue(new FastTokenKey(0x99db, level), out token) &&
							token != 0x99db
						)
						{
							((IFastAccess)this).SetFastValue(token, level, value);
							break;
						}
						
						// Mirrors the dictionary case: the copy reaches native as the ignore set
						// on the next OnUpdate.
						IgnoredTargets = value == null ? null : (value as IEnumerable<string>).ToList();
					}
					break;
				default:
					// Any other token is handled by the base component.
					base.SetFastValue(token, level, value);
					break;
			}
		}
		#endregion Fast access
	}
}
