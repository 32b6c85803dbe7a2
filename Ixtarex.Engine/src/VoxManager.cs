namespace Ixtarex.Engine
{
	using Ixtarex.Util;
	using System;
    using Ixtarex.Engine;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;

	public class VoxManager
	{
		public enum DeviceLevel
		{
			VeryLow,
			Low,
			Medium,
			High,
			VeryHigh
		};

		public delegate void UserMusicStateChangedHandler(bool isUserMusicPlaying);
		public static event UserMusicStateChangedHandler UserMusicStateChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}
		private static UserMusicStateChangedHandler userMusicStateChanged;

		public delegate void OnUserMusicStateChangedCallback([MarshalAs(UnmanagedType.U1)] bool isUserMusicPlaying);
		private static OnUserMusicStateChangedCallback OnUserMusicStateChangedDelegate;

		private static Ixtarex.Util.RequesterList<String> allSoundMuteRequesters = new Ixtarex.Util.RequesterList<String>();
		private static Ixtarex.Util.RequesterList<String> musicRequesters = new Ixtarex.Util.RequesterList<String>();

        public static DeviceLevel deviceLevel = DeviceLevel.Medium;
		private static Dictionary<int, String> soundLabels = new Dictionary<int, string> { { 0, "sfx_ui_select" } };
		private static Group masterGroup;

		public static string MasterGroupName = "far_audio_sfx_master_Bus";
		public static string MusicGroupName = "far_audio_dna_music_Bus";
		/// <summary>
		/// The key of GameApplication.Data under which the last reverb preset set is kept.
		/// </summary>
		public const string SOUND_LAST_REVERB_PRESET_KEY = "SoundLastReverbPreset";

		/// <summary>
		/// The object under which Init makes the instances of the emitter template; set by the
		/// sound manager component while it lives.
		/// </summary>
		public static GameObject SoundEmitterObject;
		/// <summary>
		/// How many instances of the emitter template Init makes ahead under SoundEmitterObject.
		/// </summary>
		public static int NumberOfEmitterInstanceToPrePool;
		/// <summary>
		/// Called with each new emitter, its position and its token before the emitter is initialized.
		/// </summary>
		public static Action<SoundEmitter, Vector3, SoundEmitter.EmitterCreationToken> PreInitializeDelegate;
		/// <summary>
		/// Called with each new emitter and its token once the emitter is initialized.
		/// </summary>
		public static Action<SoundEmitter, SoundEmitter.EmitterCreationToken> PostInitializeDelegate;
		private static string soundEmitterTemplate;
		private static Dictionary<string, SoundAssetPayload> soundAssetPayloads = new Dictionary<string, SoundAssetPayload>();

		/// <summary>
		/// Where the listener is, as UpdateListener last set it.
		/// </summary>
		public static Vector3 ListenerPosition { get; private set; }

		/// <summary>
		/// The payload of the sound of the label, owned by the master group, loaded once and kept;
		/// none for no label.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static SoundAssetPayload LoadSoundAssetPayload(string label)
		{
			if (string.IsNullOrEmpty(label))
				return null;
			SoundAssetPayload payload;
			if (!soundAssetPayloads.TryGetValue(label, out payload))
				soundAssetPayloads[label] = payload = new SoundAssetPayload(label, MasterGroupName);
			return payload;
		}

		/// <summary>
		/// How many persistent emitters live.
		/// </summary>
		public static int NumberOfPersistentEmitters
		{
			get { return SoundEmitter.CountOf(SoundEmitter.EmitterType.EmitterTypePersistent); }
		}

		/// <summary>
		/// How many pooled emitters live.
		/// </summary>
		public static int NumberOfPooledEmitters
		{
			get { return SoundEmitter.CountOf(SoundEmitter.EmitterType.EmitterTypePooled); }
		}
		private static List<GameObject> pooledEmitterInstances = new List<GameObject>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_Init_private(OnUserMusicStateChangedCallback userMusicStateChangedCallback, DeviceLevel deviceLevel);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr VoxManager_CreateNativeEmitterToken();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_DestroyNativeEmitterToken(IntPtr token);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_InitializeVolumes();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_ChangeReverbPreset(string preset, float fadeIn);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_PlaySound_private(string label, IntPtr position, float refDistance, float maxDistance, string group, string debugStr);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_StopSound_private(string label, float fadeoutTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_UpdateListener(IntPtr position, IntPtr front, IntPtr up);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_PlayPreview(string label);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_IsPreviewPlaying();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_StopAllPreviews();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float VoxManager_GetPreviewGroupVolume();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_SetPreviewGroupVolume(float volume);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_StopMusic();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_PlayInteractiveMusic(string label, string state);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_SetInteractiveMusicState(string state);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_LoadPack_private(String packName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_UnloadPack_private(String packName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_SetGroupVolume_private(String label, float volume, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_StopGroup_private(string groupName, float fadeoutTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float VoxManager_GetGroupVolume(string groupName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_PauseGroup_private(string groupName, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_ResumeGroup_private(string groupName, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_PushGroupSnapshot(string name);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_PopGroupSnapshot(string name);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_ResetGroupSnapshot();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_SetLowPassCutoffFrequency(float frequency, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_SetLowPassCutoffFrequencyForOcclusion(float frequency, float fadeTime);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_IsUserMusicPlaying();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_ToggleUserMusic();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern int VoxManager_GetNumberOfReverbPreset_private();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr VoxManager_GetReverbPresetName_private(int index);

		public static IEnumerable<string> ReverbPresetNames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				int num = VoxManager_GetNumberOfReverbPreset_private();
				for (int i = 0; i < num; i++)
				{
					IntPtr preset = VoxManager_GetReverbPresetName_private(i);
					yield return Marshal.PtrToStringAuto(preset);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_LoadWavSetToRam(string setName, [MarshalAs(UnmanagedType.U1)] bool decodeToRam);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_UnloadWavSet(string setName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_LoadEventSetToRam(string setName, [MarshalAs(UnmanagedType.U1)] bool decodeToRam);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_UnloadEventSet(string setName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr VoxManager_GetCustomPrefix();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_SetCustomPrefix(string customPrefix);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_GetUseEnhanced3d();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_SetUseEnhanced3d([MarshalAs(UnmanagedType.U1)] bool useEnhanced3d);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern IntPtr VoxManager_CreateCapture_private(int bufferSize);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_ReleaseCapture_private(IntPtr handle);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_StartCapture_private(IntPtr handle);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_GetCaptureData_private(IntPtr handle, IntPtr buffer, IntPtr dataSize);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool VoxManager_HasCaptureData_private(IntPtr handle);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_ReleaseCaptureData_private(IntPtr handle, int size);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_StopCapture_private(IntPtr handle);

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_GetCaptureFormat_private(IntPtr handle, IntPtr channelCount, IntPtr sampleRate, IntPtr bitCount, IntPtr minimalLatency);

		private class GroupRaw
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public GroupRaw(string label, int[] children)
			{
				Label = label;
				Children = children;
			}

			public string Label { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public int[] Children { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
		}

		public class Group
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Group(string label, Group parent)
			{
				Label = label;
				Parent = parent;
				children = new List<Group>();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void AddChild(Group group)
			{
				children.Add(group);
			}

			public string Label { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public Group Parent { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
			public IEnumerable<Group> Children { [MethodImpl(MethodImplOptions.NoInlining)] get { return children; } }
			private List<Group> children;
		}

		public class Capture: IDisposable
		{
			private const int BufferSize = 512 * 1024;
			[MethodImpl(MethodImplOptions.NoInlining)]
			public Capture(Stream stream)
			{
				handle = VoxManager_CreateCapture_private(BufferSize);
				bytes = new byte[BufferSize];
				writer = new WavWriter(stream);
			}

			public Time MinimalLatency { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				VoxManager_ReleaseCapture_private(handle);
				writer.Dispose();
				handle = IntPtr.Zero;
				writer = null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Start()
			{
				VoxManager_StartCapture_private(handle);
				VoxManager_GetCaptureFormat_private(handle,
					Marshal.UnsafeAddrOfPinnedArrayElement(writer.AllBuffers, 0),
					Marshal.UnsafeAddrOfPinnedArrayElement(writer.AllBuffers, 4),
					Marshal.UnsafeAddrOfPinnedArrayElement(writer.AllBuffers, 6),
					Marshal.UnsafeAddrOfPinnedArrayElement(writer.AllBuffers, 8));

				if (BitConverter.ToUInt16(writer.AllBuffers, 6) == 32)
				{
					clamp32to16 = true;
					BitConverter.GetBytes((UInt16)16).CopyTo(writer.AllBuffers, 6);
				}

				if (BitConverter.ToUInt16(writer.AllBuffers, 6) != 16)
				{
					throw new ArgumentException("Unsupported AudioFormat, Only 16 bits PCM audio is supported");
				}

				sampleRate = BitConverter.ToInt32(writer.AllBuffers, 4);

				audioFormat = writer.Start();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Beep(float frequency, Time length)
			{
				beepFrequency = frequency;
				beepLength = (int)(sampleRate * length);
				beepSample = -beepLength;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Update()
			{
				int dataSize = 0;
				int[] readSize = new int[1];
				while (VoxManager_GetCaptureData_private(handle,
					Marshal.UnsafeAddrOfPinnedArrayElement(bytes, 0),
					Marshal.UnsafeAddrOfPinnedArrayElement(readSize, 0)))
				{
					if (dataSize + readSize[0] <= bytes.Length)
					{
						writer.Add(bytes, 0, readSize[0]);
						dataSize += readSize[0];
					}
					else
					{
						writer.Add(bytes, 0, readSize[0]);
						writer.Finish(audioFormat);
						audioFormat = writer.Start();
						dataSize = 0;
					}
				}

				VoxManager_ReleaseCaptureData_private(handle, dataSize);
			}

			public WavWriter.AudioFormat AudioFormat { [MethodImpl(MethodImplOptions.NoInlining)] set { audioFormat = value; } }

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Stop()
			{
				VoxManager_StopCapture_private(handle);
			}

			WavWriter.AudioFormat	audioFormat;
			bool	clamp32to16;
			float	beepFrequency;
			int		beepLength;
			int		beepSample;
			int		sampleRate;

			byte[]	bytes;
			IntPtr	handle;
			WavWriter	writer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void VoxManager_OnAudioProgress_private();

		/// <summary>
		/// The sound engine's step of a frame (its fades, its streams, the emitters that end); the
		/// world calls it at the start of each update.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OnAudioProgress()
		{
			VoxManager_OnAudioProgress_private();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Init()
		{
			VoxManager_Init_private(OnUserMusicStateChangedDelegate = OnUserMusicStateChanged, deviceLevel);
			PrePoolEmitterInstances();
		}

		/// <summary>
		/// Names the template of which Init makes NumberOfEmitterInstanceToPrePool instances.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSoundEmitterTemplate(string template)
		{
			soundEmitterTemplate = template;
		}

		/// <summary>
		/// Makes the instances of the emitter template under SoundEmitterObject, in place of those
		/// made before; none without a template or a living object, and no more once the template
		/// is not found.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void PrePoolEmitterInstances()
		{
			foreach (GameObject instance in pooledEmitterInstances)
				instance.Destroy();
			pooledEmitterInstances.Clear();
			if (string.IsNullOrEmpty(soundEmitterTemplate) || SoundEmitterObject == null || SoundEmitterObject.Destroyed)
				return;
			for (int i = 0; i < NumberOfEmitterInstanceToPrePool; i++)
			{
				GameObject instance = GameObject.Spawn(soundEmitterTemplate, SoundEmitterObject);
				if (instance == null)
					return;
				pooledEmitterInstances.Add(instance);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopGroup(string groupName, float fadeoutTime = 0.1f)
		{
			StopGroup_private(groupName, fadeoutTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PauseGroup(string groupName, float fadeTime = 0.1f)
		{
		 
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResumeGroup(string groupName, float fadeTime = 0.1f)
		{
		  
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		/// <summary>
		/// Stops the sounds and the music (the master and music groups).
		/// </summary>
		public static void StopAllGroups(float fadeoutTime = 0.1f)
		{
			StopGroup(MasterGroupName, fadeoutTime);
			StopGroup(MusicGroupName, fadeoutTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetGroupVolume(string label, float volume, float fadeTime = 0.5f)
		{
			SetGroupVolume_private(label, volume, fadeTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnloadPack(String packName)
		{
		   
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadPack(String packName)
		{
			LoadPack_private(packName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MuteAllSounds(string requester, float fadeTime = 0.5f)
		{
			if (allSoundMuteRequesters.SetStatus(requester, false))
			{
#if UNITY_EDITOR
					VoxLog.Log(VoxLog.Level.kInfo, "SetGroupVolume master group to -80dB");
#endif
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnmuteAllSounds(string requester, float fadeTime = 0.5f)
		{
			if (allSoundMuteRequesters.SetStatus(requester, true))
			{
#if UNITY_EDITOR
					VoxLog.Log(VoxLog.Level.kInfo, "SetGroupVolume master group to 0dB");
#endif
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void MuteAllMusic(string requester, float fadeTime = 0.5f)
		{
			if (musicRequesters.SetStatus(requester, false))
			{
#if UNITY_EDITOR
					VoxLog.Log(VoxLog.Level.kInfo, "SetGroupVolume music group to -80dB");
#endif
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnmuteAllMusic(string requester, float volume, float fadeTime = 0.5f)
		{
			if (musicRequesters.SetStatus(requester, true))
			{
#if UNITY_EDITOR
					VoxLog.Log(VoxLog.Level.kInfo, "SetGroupVolume music group to " + volume + "dB");
#endif
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadJsonPack(string packName)
		{
			var text = FarResource.Read(packName);
			VoxLog.Log(VoxLog.Level.kInfo, String.Format("{0} Loaded", packName));

			foreach (string fileName in text.Split(' '))
			{
				const string wavExtension = ".wav";
				if (fileName.EndsWith(wavExtension))
				{
					// strip extension
					var wavSetName = fileName.Substring(0, fileName.Length - wavExtension.Length);

					VoxManager.LoadWavSetToRam(wavSetName, decodeToRam: false);

					continue;
				}

				VoxManager.LoadEventSetToRam(fileName, decodeToRam: false);
			}

			VoxLog.Log(VoxLog.Level.kInfo, "Stream/Decode mode may cost more RAM than defined size");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadSetupJsonPack()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[MonoTouch.MonoPInvokeCallback(typeof(OnUserMusicStateChangedCallback))]
		private static void OnUserMusicStateChanged(bool isUserMusicPlaying)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DestroyNativeEmitterToken(IntPtr token)
		{
			VoxManager_DestroyNativeEmitterToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void InitializeVolumes()
		{
			VoxManager_InitializeVolumes();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateListener(Vector3 position, Vector3 front, Vector3 up)
		{
			ListenerPosition = position;
			unsafe
			{
				VoxManager_UpdateListener((IntPtr)(&position), (IntPtr)(&front), (IntPtr)(&up));
			}
		}

		/// <summary>
		/// Plays a sound once at a position; the sound engine lets it go when it ends.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static unsafe bool PlaySound(string label, Vector3 position)
		{
			return VoxManager_PlaySound_private(label, (IntPtr)(&position), -1f, -1f, MasterGroupName, label);
		}

		/// <summary>
		/// Plays a sound once, with no position (2D).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool PlaySound(string label)
		{
			return VoxManager_PlaySound_private(label, IntPtr.Zero, -1f, -1f, MasterGroupName, label);
		}

		/// <summary>
		/// Stops the sound of that label played once, if it still plays.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopSound(string label, float fadeoutTime = 0.1f)
		{
			VoxManager_StopSound_private(label, fadeoutTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ChangeReverbPreset(string preset, float fadeIn = 0.5f)
		{
			return VoxManager_ChangeReverbPreset(preset, fadeIn);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool PushGroupSnapshot(string name)
		{
			return VoxManager_PushGroupSnapshot(name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool PopGroupSnapshot(string name)
		{
			return VoxManager_PopGroupSnapshot(name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PlayPreview(string label)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopAllPreviews()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetPreviewGroupVolume(float volume)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopMusic()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetInteractiveMusicState(string state)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void LoadPack_private(String packName)
		{
			VoxManager_LoadPack_private(packName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void UnloadPack_private(String packName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void SetGroupVolume_private(String label, float volume, float fadeTime)
		{
			VoxManager_SetGroupVolume_private(label, volume, fadeTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void StopGroup_private(string groupName, float fadeoutTime)
		{
			VoxManager_StopGroup_private(groupName, fadeoutTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void PauseGroup_private(string groupName, float fadeTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ResumeGroup_private(string groupName, float fadeTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResetGroupSnapshot()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLowPassCutoffFrequency(float frequency, float fadeTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLowPassCutoffFrequencyForOcclusion(float frequency, float fadeTime)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ToggleUserMusic()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadWavSetToRam(String setName, [MarshalAs(UnmanagedType.U1)] bool decodeToRam)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnloadWavSet(string setName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadEventSetToRam(String setName, [MarshalAs(UnmanagedType.U1)] bool decodeToRam)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnloadEventSet(string setName)
		{
		}

		public static string CustomPrefix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				VoxManager_SetCustomPrefix(value);
			}
		}

		public static bool UseEnhanced3d
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				VoxManager_SetUseEnhanced3d(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ReleaseCapture_private(IntPtr handle)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void StartCapture_private(IntPtr handle)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void ReleaseCaptureData_private(IntPtr handle, int size)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void StopCapture_private(IntPtr handle)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void GetCaptureFormat_private(IntPtr handle, IntPtr channelCount, IntPtr sampleRate, IntPtr bitCount, IntPtr minimalLatency)
		{
		}

		/// <summary>
		/// Makes the group of that name the master group, the one sounds play in when their emitter
		/// names none; with no name, the master group stays as it is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetMasterGroup(string groupName)
		{
			if (!string.IsNullOrEmpty(groupName))
				MasterGroupName = groupName;
		}
	};
}
