using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Per-view render state. Setters are internal, so only engine code fills it in. As a struct it
	/// is copied on assignment, and a set changes only that copy.
	/// </summary>
	public struct RenderInfo
	{
		[System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "RenderInfo_RequiresUVCorrection", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private static extern bool RenderInfo_RequiresUVCorrection();

		/// <summary>
		/// True when the render system samples textures off by half a texel, so post processes
		/// correct their coordinates.
		/// </summary>
		public static bool RenderSystemRequiresUVCorrection()
		{
			return RenderInfo_RequiresUVCorrection();
		}

		bool editorVisible;
		bool debugVisible;
		bool menuVisible;
		bool postProcessVisible;
		CameraComponent camera;
		/// <summary>
		/// Native view handle. IsMainView compares it by value.
		/// </summary>
		IntPtr viewId;
		bool isEditorView;
		int width;
		int height;
		Vector3 eyePos;
		Matrix4 cameraMatrix;

		public bool EditorVisible
		{
			get { return this.editorVisible; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.editorVisible = value; }
		}

		public bool DebugVisible
		{
			get { return this.debugVisible; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.debugVisible = value; }
		}

		public bool MenuVisible
		{
			get { return this.menuVisible; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.menuVisible = value; }
		}
		
		public bool PostProcessVisible
		{
			get { return this.postProcessVisible; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.postProcessVisible = value; }
		}

		public CameraComponent Camera
		{
			get { return this.camera; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.camera = value; }
		}

		/// <summary>
		/// The camera the view is really drawn with (Camera).
		/// </summary>
		public CameraComponent TrueCamera
		{
			get { return this.camera; }
		}

		public IntPtr ViewId
		{
			get { return this.viewId; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.viewId = value; }
		}

		/// <summary>
		/// Computed on every read, not stored. It follows whatever Platform.MainViewHandle returns
		/// at that moment, compared by value with ViewId.
		/// </summary>
		public bool IsMainView
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.ViewId == Platform.MainViewHandle; }
		}

		public bool IsEditorView
		{
			get { return this.isEditorView; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set {this.isEditorView = value;}
		}

		public int Width
		{
			get { return this.width; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.width = value; }
		}

		/// <summary>
		/// The index of the first named render target of that name at or after start, -1 when
		/// there is none.
		/// </summary>
		public int FindRenderTarget(string name, int start)
		{
			for (int i = start; i < RenderTarget.Named.Count; i++)
			{
				if (RenderTarget.Named[i].Name == name)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// The named render target at that index.
		/// </summary>
		public RenderTarget GetRenderTarget(int index)
		{
			return RenderTarget.Named[index];
		}

		/// <summary>
		/// How many named render targets there are.
		/// </summary>
		public int RenderTargetCount
		{
			get { return RenderTarget.Named.Count; }
		}

		/// <summary>
		/// The device that the view is drawn with.
		/// </summary>
		public GraphicsDevice GraphicsDevice
		{
			get { return GraphicsDevice.Instance; }
		}

		/// <summary>
		/// The material and parameters the view draws with.
		/// </summary>
		public RenderToolset Toolset
		{
			get { return RenderToolset.Instance; }
		}

		public int Height
		{
			get { return this.height; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.height = value; }
		}

		/// <summary>
		/// Where the eye of the view is.
		/// </summary>
		public Vector3 EyePos
		{
			get { return this.eyePos; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.eyePos = value; }
		}

		/// <summary>
		/// The camera transform of the view (row vectors).
		/// </summary>
		public Matrix4 CameraMatrix
		{
			get { return this.cameraMatrix; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set { this.cameraMatrix = value; }
		}

		/// <summary>
		/// The view's size in pixels as a point: its bottom right corner (Width, Height, 0).
		/// </summary>
		public Vector3 Screen
		{
			get { return new Vector3(this.width, this.height, 0); }
		}

		/// <summary>
		/// The centre of the view in pixels (half of Screen).
		/// </summary>
		public Vector3 CenterScreen
		{
			get { return new Vector3(this.width * 0.5f, this.height * 0.5f, 0); }
		}

		/// <summary>
		/// The render info of the running world's view; before the world is first drawn, its main
		/// camera's.
		/// </summary>
		public static RenderInfo Current
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				World world = GameApplication.Instance != null ? GameApplication.Instance.World : null;
				if (world == null)
					return new RenderInfo();
				RenderInfo current = world.RenderInfo;
				if (current.Camera == null)
					current.Camera = world.MainCamera;
				return current;
			}
		}

		/// <summary>
		/// The camera the view is drawn with, as the renderer takes it.
		/// </summary>
		public RenderCameraInfo RenderCamera
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				var renderCamera = new RenderCameraInfo { ViewMatrix = Matrix4.Identity, Viewport = new ViewportRect { right = width, bottom = height } };
				if (camera != null && camera.GameObject != null)
				{
					renderCamera.ViewMatrix = Matrix4.TRS(camera.GameObject.WorldPosition, camera.GameObject.WorldRotation, Vector3.One);
					renderCamera.FieldOfView = camera.FOV.Degrees;
				}
				return renderCamera;
			}
		}

		/// <summary>
		/// A camera as the renderer takes it: where it stands and looks (ViewMatrix, its transform
		/// in the world, whose translation is its position), the pixels of the view (Viewport) and
		/// its field of view in degrees.
		/// </summary>
		public struct RenderCameraInfo
		{
			public Matrix4 ViewMatrix;
			public ViewportRect Viewport;
			public float FieldOfView;
		}

		/// <summary>
		/// The pixels of a view, from its top left corner to its bottom right one.
		/// </summary>
		public struct ViewportRect
		{
			public float left;
			public float top;
			public float right;
			public float bottom;
		}
	}
}
