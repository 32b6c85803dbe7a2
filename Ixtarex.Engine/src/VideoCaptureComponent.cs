/*
 * A component that records frames through a native video capture. StartRecording creates a capture
 * handle from the file's folder and base name, the format, the encoder and the constant-update
 * flag, then starts it at the frame rate. Each OnUpdate while recording captures one frame and
 * updates the recording. StopRecording stops and releases the handle, then clears it, and
 * OnDestroy calls it too. Every settings property except FileName is gated by EnabledIf on
 * NotRecording or NotRecordingAndAudio. RecordingStarted and RecordingStopped fire after the
 * recording flag has changed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using glitch.util;
using VideoCaptureFormat = glitch.util.E_VIDEO_CAPTURE_OUTPUT_MODE;
using VideoCaptureEncoder = glitch.util.E_VIDEO_CAPTURE_VIDEO_ENCODER;

namespace Ixtarex.Engine
{
    [Component("Graphics/Video Capture", false)]
    public class VideoCaptureComponent : Component, IDisposable, INativeReference, IFastAccess
    {
        public enum Views
        {
            Game,
            Editor
        }

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_Destruct")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void VideoCaptureComponent_Destruct(IntPtr self);

        /// <summary>
        /// Returns the capture handle that the other entry points take. The final bool is marshaled
        /// as one byte.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_CreateCapture_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr VideoCaptureComponent_CreateCapture_private(string outputDir, string tag, E_VIDEO_CAPTURE_OUTPUT_MODE format, E_VIDEO_CAPTURE_VIDEO_ENCODER encoder, [MarshalAs(UnmanagedType.U1)] bool constantUpdate);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_ReleaseCapture_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void VideoCaptureComponent_ReleaseCapture_private(IntPtr handle);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_CaptureFrame_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void VideoCaptureComponent_CaptureFrame_private(IntPtr handle);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_CaptureBlankFrame_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void VideoCaptureComponent_CaptureBlankFrame_private(IntPtr handle);

        /// <summary>
        /// The frame rate is given when recording starts and again on each UpdateRecording call
        /// from OnUpdate.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_StartRecording_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void VideoCaptureComponent_StartRecording_private(IntPtr handle, int frameRate);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_UpdateRecording_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void VideoCaptureComponent_UpdateRecording_private(IntPtr handle, int frameRate);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "VideoCaptureComponent_StopRecording_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void VideoCaptureComponent_StopRecording_private(IntPtr handle);

        private bool worldConstantUpdateEnabled;
        private VideoCaptureFormat format;
        private VideoCaptureEncoder encoder;
        private bool constantUpdate;
        private int frameRate;
        private bool audio;
        private bool audioSyncFrame;
        private WavWriter.AudioFormat audioFormat;
        /// <summary>
        /// Reset to zero by each StartRecording and raised by one per OnUpdate while recording. So
        /// three updates after a start give 3.
        /// </summary>
        private int capturedFrameCount;
        private int expectedFrameCount;
        private bool syncBeeped;
        private Action recordingStarted;
        private Action recordingStopped;
        private Views view;
        private bool recording;
        /// <summary>
        /// The native capture handle, separate from self. It is set by StartRecording and is zero
        /// again after StopRecording.
        /// </summary>
        private IntPtr handle;
        private VoxManager.Capture audioCapture;
        /// <summary>
        /// Read only when a recording starts, so a change during a recording takes effect with the
        /// next one.
        /// </summary>
        private string fileName;

        [TemplateIgnore(true)]
        private IntPtr self;

        private Action disposing;
        private bool autoDestroy;
        private bool disposed;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Releases an active capture when the component goes. StopRecording returns at once if
            // nothing is recording.
            StopRecording();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartRecording()
        {
            // A capture of the view goes to the file's folder under the file's name, one frame an update.
            if (recording)
                return;
            // For example, "captures/run1.avi" gives folder "captures" and tag "run1". A bare
            // "run1.avi" gives an empty folder string. The "." is used only when GetDirectoryName
            // returns null, as for a null name or a root path.
            handle = VideoCaptureComponent_CreateCapture_private(System.IO.Path.GetDirectoryName(fileName) ?? ".", System.IO.Path.GetFileNameWithoutExtension(fileName), format, encoder, constantUpdate);
            capturedFrameCount = 0;
            StartRecording_private(handle, frameRate);
            // The flag is set only after the native start returns, so a throw from creating or
            // starting leaves Recording false.
            recording = true;
            // Runs after the flag is set, so handlers already see Recording true.
            recordingStarted?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopRecording()
        {
            if (!recording)
                return;
            // The capture is stopped before it is released, and the handle is then zeroed so no
            // later call is given a released handle.
            StopRecording_private(handle);
            ReleaseCapture_private(handle);
            handle = IntPtr.Zero;
            recording = false;
            // Runs after the flag is cleared, so handlers already see Recording false.
            recordingStopped?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
            if (recording)
            {
                // Each update captures a frame first, then counts it, then lets the native side
                // update at the current frame rate.
                CaptureFrame_private(handle);
                capturedFrameCount++;
                UpdateRecording_private(handle, frameRate);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnAfter3DRender(RenderInfo renderInfo)
        {
        }

        /// <summary>
        /// The gate names the private NotRecording property, which is true only while no recording
        /// runs.
        /// </summary>
        [EnabledIf("NotRecording")]
        public VideoCaptureFormat Format
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                format = value;
            }
        }

        [EnabledIf("NotRecording")]
        public VideoCaptureEncoder Encoder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                encoder = value;
            }
        }

        [EnabledIf("NotRecording")]
        public bool ConstantUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                constantUpdate = value;
            }
        }

        [EnabledIf("NotRecording")]
        public int FrameRate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                frameRate = value;
            }
        }

        [EnabledIf("NotRecording")]
        public bool Audio
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                audio = value;
            }
        }

        /// <summary>
        /// Gated on NotRecordingAndAudio, which also needs Audio to be true.
        /// </summary>
        [EnabledIf("NotRecordingAndAudio")]
        public bool AudioSyncFrame
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                audioSyncFrame = value;
            }
        }

        [EnabledIf("NotRecordingAndAudio")]
        public WavWriter.AudioFormat AudioFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                audioFormat = value;
            }
        }

        public event Action RecordingStarted
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                recordingStarted += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                recordingStarted -= value;
            }
        }

        public event Action RecordingStopped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                recordingStopped += value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                recordingStopped -= value;
            }
        }

        [EnabledIf("NotRecording")]
        public Views View
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                view = value;
            }
        }

        public bool Recording
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return recording; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // StartRecording and StopRecording each return early if the state already matches.
                // So setting the current value does nothing and fires no event.
                if (value)
                    StartRecording();
                else
                    StopRecording();
            }
        }

        private bool NotRecording
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !recording; }
        }

        private bool NotRecordingAndAudio
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return !recording && audio; }
        }

        /// <summary>
        /// The file filter is "*.avi", and MustExist is false, so a file that doesn't exist yet can
        /// be chosen. Unlike the other settings, it carries no EnabledIf gate.
        /// </summary>
        [FileName("Avi Video Files", "*.avi", MustExist = false)]
        public string FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fileName = value;
            }
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        protected event Action Disposing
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }

        /// <summary>
        /// These static wrappers take no instance state. StartRecording, StopRecording and OnUpdate
        /// pass them the handle stored while recording.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void ReleaseCapture_private(IntPtr handle)
        {
            VideoCaptureComponent_ReleaseCapture_private(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void CaptureFrame_private(IntPtr handle)
        {
            VideoCaptureComponent_CaptureFrame_private(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void CaptureBlankFrame_private(IntPtr handle)
        {
            VideoCaptureComponent_CaptureBlankFrame_private(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StartRecording_private(IntPtr handle, int frameRate)
        {
            VideoCaptureComponent_StartRecording_private(handle, frameRate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void UpdateRecording_private(IntPtr handle, int frameRate)
        {
            VideoCaptureComponent_UpdateRecording_private(handle, frameRate);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void StopRecording_private(IntPtr handle)
        {
            VideoCaptureComponent_StopRecording_private(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoCaptureComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Passes token, level and value unchanged to the base component.
            base.SetFastValue(token, level, value);
        }
    }
}
