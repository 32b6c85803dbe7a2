using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.IO;
using Ixtarex.Engine.Physics;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	/// <summary>
	/// Fog mesh whose mask texture is a render target. Item circles are drawn into the shared
	/// per-layer render state.
	/// </summary>
	[Component("Graphics/FogOfWar", false)]
	[KeepInHeadlessMode(false)]
	internal partial class FogOfWarComponent : MeshComponent, IFastAccess
	{
		private static int fogOfWarLayer = -1;
		private CameraComponent camera;
		private int size;
		private MeshComponent mask;
		private bool displayFogInEditor;
		private CameraComponent previousCamera;
		private MaterialComponent material;
		private bool wasPushed;
		private int previousCapacity;
		private int[] indices;
		private MainCharacterManagerComponent mainCharacterManager;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public static int FogOfWarLayer
		{
			get;
			private set;
		}
		[Category("001.Debug")]
		public bool DisplayFogInEditor
		{
			set
			{
				this.displayFogInEditor = value;
			}
		}
		[Category("002.Projector")]
		public CameraComponent Camera
		{
			set { this.camera = value; }
		}
		[Category("002.Projector")]
		public int Size
		{
			set { this.size = value; }
		}

		[Category("003.Display")]
		public Ixtarex.Engine.Color Color
		{
			set 
			{
				base.Material.SetParameter("_color", value);
			}
		}

		[Category("003.Display")]
		public Ixtarex.Engine.Vector2 HeightParameters
		{
			set
			{
				base.Material.SetParameter("_heightParameters", value);
			}
		}
		[Category("004.AdditionalMask")]
		public MeshComponent Mask
		{
			// The mask only shapes the target and is never drawn itself. Changing it rebuilds the
			// target.
			set
			{
				this.mask = value;
				if (null != this.mask)
				{
					this.mask.IsVisible = false;
				}
				this.UdpateTarget();
			}
		}
		public RenderTarget Target
		{
			get;
			private set;
		}
		protected override void OnCreate()
		{
			base.OnCreate();
			// Runs on every mesh load, so meshes swapped in later keep render order 500.
			base.MeshLoadedEvent += delegate(MeshComponent item)
			{
				item.RenderOrder = 500;
			};
		}
		public override void OnActivate()
		{
			this.material = base.GetCachedComponent<MaterialComponent>();
			// With no camera assigned, falls back to the main character's current camera, if one
			// exists.
			if (this.camera == null && null != this.mainCharacterManager)
			{
				GameObject currentCamera = this.mainCharacterManager.CurrentCamera;
				if (null != currentCamera)
				{
					this.camera = currentCamera.GetComponent<CameraComponent>();
				}
			}
			this.previousCamera = this.camera;
			this.UdpateTarget();
			if (null != base.MeshInstance)
			{
				MeshManager.AddLODManagerUpdater(base.MeshInstance, 100, 10f);
			}
			// Paired with the decrement in OnDeactivate. Keep them balanced.
			FogOfWarSystem.ResourceCount++;
			FogOfWarSystem.Register(this);
		}
		public override void OnStart()
		{
			this.mainCharacterManager = base.gameObject.scene.rootGameObject.GetCachedComponent<MainCharacterManagerComponent>();
		}
		protected override void OnDestroy()
		{
			// The target is released only on destroy. Deactivation keeps it.
			if (null != this.Target)
			{
				this.Target.Destroy();
				this.Target = null;
			}
		}
		public override void OnDeactivate()
		{
			FogOfWarSystem.ResourceCount--;
			FogOfWarSystem.Unregister(this);
		}
		public override void OnUpdate()
		{
			// The mesh is not rebuilt while the main menu is shown.
			if (!MainMenuManager_C.m_inMainMenu)
			{
				this.UpdateMesh();
			}
		}
		public override void OnRender(RenderInfo renderInfo)
		{
			if (null != FogOfWarSystem.CurrentFogOfWarComponent)
			{
				base.OnRender(renderInfo);
			}
		}
		public void World_OnBeginRenderLayer(int layer)
		{
			if (null != this.Target)
			{
				// Binds the target as the mask map and empties the shared state before the layer
				// draws. The capacity is saved so OnEndRenderLayer can restore it.
				this.material.SetParameter("_maskMap", this.Target.ColorTexture0);
				PerLayerRenderState perLayerRenderState = FogOfWarSystem.ScenePerLayerRenderState;
				this.previousCapacity = perLayerRenderState.Capacity;
				perLayerRenderState.Clear();
			}
		}
		public void World_OnEndRenderLayer(int layer)
		{
			// Restores the saved capacity and pops the state stack only when wasPushed is set,
			// then clears the flag.
			if (this.wasPushed)
			{
				PerLayerRenderState perLayerRenderState = FogOfWarSystem.ScenePerLayerRenderState;
				perLayerRenderState.Capacity = this.previousCapacity;
				FogOfWarSystem.ScenePerLayerRenderStateStack.Pop();
				this.wasPushed = false;
			}
		}
		public void AddItem(Vector3 position, float radius, bool isPlayer)
		{
			// Circles are drawn only into a live target, with a valid material and no mask.
			// Otherwise the call is a no-op.
			if (null != this.Target && !this.Target.IsDestroyed && this.material.IsValid && null == this.mask)
			{
				// Maps world XZ to projector units relative to the camera, with z shifted by 2.
				// For size 20, an item 10 units right of the camera gives x = 0.5. A radius of 5
				// gives (5+15)/20 = 1.0.
				float x = (position.X - this.camera.GameObject.WorldPosition.X) / (float)this.size;
				float z = (position.Z - this.camera.GameObject.WorldPosition.Z - 2f) / (float)this.size;
				float num = (radius + 15f) / (float)this.size;
				PerLayerRenderState perLayerRenderState = FogOfWarSystem.ScenePerLayerRenderState;
				// Grows the shared buffer by 64 whenever it is allowed to, before each circle.
				if (perLayerRenderState.CanResize(64))
				{
					perLayerRenderState.Capacity += 64;
				}
				if (perLayerRenderState.CanCircle(32))
				{
					int segmentsCount = 32;
					if (!isPlayer)
					{
						segmentsCount = 8;
					}
					Vector2 position2 = new Vector2(x, z);
					Vector2 radius2 = new Vector2(num, num);
					uint pack = Color.White.Pack;
					float angle = 360f;
					float rotate = 0f;
					perLayerRenderState.Circle(PerLayerRenderState.CircleOption.OutSide, segmentsCount, position2, radius2, pack, angle, rotate);
				}
			}
		}
		/// <summary>
		/// Fills the whole unit rectangle in white before items are added.
		/// </summary>
		private void ClearItems()
		{
			if (null != this.Target && !this.Target.IsDestroyed)
			{
				PerLayerRenderState perLayerRenderState = FogOfWarSystem.ScenePerLayerRenderState;
				if (perLayerRenderState.CanResize(40))
				{
					perLayerRenderState.Capacity += 40;
				}
				Rectangle pressedRectangle = new Rectangle(0f, 0f, 1f, 1f);
				Rectangle fontRectangle = new Rectangle(0f, 0f, 1f, 1f);
				uint pack = Color.White.Pack;
				perLayerRenderState.Rectangle(PerLayerRenderState.RectangleOption.FillUp, pressedRectangle, fontRectangle, pack, null, true, 0f);
			}
		}
		/// <summary>
		/// Rebuilds the target. The old one is destroyed first so a resize never leaves two alive.
		/// </summary>
		private void UdpateTarget()
		{
			if (null != this.Target)
			{
				this.Target.Destroy();
				this.Target = null;
			}
			if (null != this.camera)
			{
				Size size;
				if (null == this.mask)
				{
					// Without a mask the size is 2*size*aspect by 2*size. Size 256 at 16:9 gives
					// 910 x 512.
					int width = (int)(2f * (float)this.size * Screen.GetCachedSize().Aspect);
					int height = 2 * this.size;
					size = new Size(width, height);
				}
				else
				{
					float x = this.mask.MeshInstance.Bounds.Size.x;
					float num = CameraUtils.ComputeWorldScreenWOverH(this.camera);
					// With a mask the size comes from the mask bounds width, scaled by 45 and by
					// the camera's world width/height ratio.
					size = new Size((int)(x * 45f * num), (int)(x * 45f));
				}
				Format format = RenderTarget.DefaultColorFormat;
				// A zero width or height leaves Target null. AddItem and OnBeginRenderLayer then
				// do nothing.
				if (size.Width != 0 && size.Height != 0)
				{
					this.Target = new RenderTarget(this.Name + " target", size, format, RenderTarget.DefaultDepthFormat, RenderTarget.DefaultStencilFormat);
					this.Target.ClearMode |= 100;
					// Reads this.material, which OnActivate assigns before calling here.
					this.Target.ClearColor = this.material.GetParameter<Color>("_MyFogColor");
				}
			}
		}
		private void UpdateMesh()
		{
			if (null != this.mask)
			{
				base.MeshInstance = this.mask.MeshInstance;
			}
			else
			{
				Mesh mesh = null;
				if (null != this.camera && FogOfWarComponent.FogOfWarLayer != -1)
				{
					GeometryData geometryData = new GeometryData();
					int count = FogOfWarSystem.AllFogOfWarItems.Count;
					// At most 20 items feed the mesh. Each uses 4 vertices and 6 indices, so 20
					// items need 80 vertices and 120 indices, well inside ushort.
					int num = 20;
					if (num > count)
					{
						num = count;
					}
					if (count > 0)
					{
						ushort vertexCount = (ushort)(4 * num);
						ushort num2 = (ushort)(6 * num);
						geometryData.AddVertexChannel<Vector3>(vertexCount);
						geometryData.AddVertexChannel<Vector3>(vertexCount);
						geometryData.AddVertexChannel<Vector2>(vertexCount);
						ushort indexCount = num2;
						ushort num3 = (ushort)(4 * (count - 1));
						ushort num4 = 0;
						Vector3 position = this.camera.GameObject.WorldPosition;
						float num5 = (float)this.size;
						Vector3 v = new Vector3(position.X - num5, position.Z - 2f - num5, 0f) / num5;
						Vector3 v2 = new Vector3(position.X + num5, position.Z - 2f + num5, 0f) / num5;
						while (0 < count)
						{
							FogOfWarItem fogOfWarItem = FogOfWarSystem.AllFogOfWarItems[0];
							if (null != fogOfWarItem)
							{
								float num6 = fogOfWarItem.Radius + 15f;
								Vector3 vector = new Vector3(fogOfWarItem.Position.x - num6, fogOfWarItem.Position.z - 2f - num6, 0f) / num5;
								Vector3 vector2 = new Vector3(fogOfWarItem.Position.x + num6, fogOfWarItem.Position.z - 2f + num6, 0f) / num5;
								if (v >= v2 && vector >= vector2)
								{
									geometryData.Positions[0] = new Vector3(vector.X, vector2.Y, vector.Z);
									geometryData.Positions[1] = new Vector3(vector2.X, vector2.Y, vector2.Z);
									geometryData.Positions[2] = new Vector3(vector2.X, vector.Y, vector2.Z);
									geometryData.Positions[3] = new Vector3(vector.X, vector.Y, vector.Z);
									geometryData.Coordinates[0] = new Vector3((float)fogOfWarItem.XZ.x, (float)fogOfWarItem.XZ.y, 1f);
									geometryData.Coordinates[1] = new Vector3((float)(fogOfWarItem.XZ.x + 1), (float)fogOfWarItem.XZ.y, 1f);
									geometryData.Coordinates[2] = new Vector3((float)(fogOfWarItem.XZ.x + 1), (float)(fogOfWarItem.XZ.y + 1), 1f);
									geometryData.Coordinates[3] = new Vector3((float)fogOfWarItem.XZ.x, (float)(fogOfWarItem.XZ.y + 1), 1f);
									geometryData.Indices[num4] = 0;
									num4 += 1;
									geometryData.Indices[num4] = 1;
									num4 += 1;
									geometryData.Indices[num4] = 2;
									num4 += 1;
									geometryData.Indices[num4] = 0;
									num4 += 1;
									geometryData.Indices[num4] = 2;
									num4 += 1;
									geometryData.Indices[num4] = 3;
									if (num4 == num2 - 1)
									{
										EntityType entityType = EntityUtils.GetEntityType(this, true);
										mesh = MeshManager.Create(this.Name + " mesh", entityType, 3, indexCount, vertexCount, 20);
										mesh.Keep = false;
										mesh.UndeformedBounds = new Bounds
										{
											Min = new Vector3(v.X, v.Y, 0f),
											Max = new Vector3(v2.X, v2.Y, 0f)
										};
										break;
									}
								}
								this.indices = new int[geometryData.Indices.Length];
								num3 = 0;
								while (num3 < geometryData.Indices.Length)
								{
									this.indices[num3] = geometryData.Indices[num3];
									num3 += 1;
								}
								count--;
							}
							else
							{
								count--;
							}
						}
					}
				}
				bool flag = false;
				if (null != this.mainCharacterManager)
				{
					flag = this.mainCharacterManager.CurrentCharacterHide;
				}
				// The fog is hidden while the main character is hidden or the debug camera is
				// active.
				if (flag || DebugDraw.CameraMode == DebugDraw.CameraState.DEBUG)
				{
					base.MeshInstance = null;
				}
				else
				{
					if (null != mesh)
					{
						if (FogOfWarComponent.fogOfWarLayer == -1)
						{
							FogOfWarComponent.FogOfWarLayer = 1;
							this.SetLayers(MaterialComponent.DefaultLayersConfiguration);
						}
						base.MeshInstance = mesh;
						GeometryData geometryData2 = new GeometryData();
						geometryData2.AddVertexChannel<Vector3>(4);
						geometryData2.AddVertexChannel<Vector2>(4);
						// Full-screen quad from -1 to 1, with UVs 0 to 1 matching the corners.
						geometryData2.Positions[0] = new Vector3(1f, -1f, 1f);
						geometryData2.Positions[1] = new Vector3(1f, 1f, 1f);
						geometryData2.Positions[2] = new Vector3(-1f, 1f, 1f);
						geometryData2.Positions[3] = new Vector3(-1f, -1f, 1f);
						geometryData2.Coordinates[0] = new Vector3(1f, 0f, 1f);
						geometryData2.Coordinates[1] = new Vector3(1f, 1f, 1f);
						geometryData2.Coordinates[2] = new Vector3(0f, 1f, 1f);
						geometryData2.Coordinates[3] = new Vector3(0f, 0f, 1f);
						this.indices = new int[4];
						for (int i = 0; i < this.indices.Length; i++)
						{
							this.indices[i] = i;
						}
						base.MeshInstance = MeshManager.Create(this.Name + " Empty Mesh", geometryData2, 3, null, null, 250u);
						this.SetMaterialAndLayer();
					}
					else
					{
						base.MeshInstance = null;
					}
					// The shared state is emptied and refilled with the full rectangle every
					// update. Circles from AddItem come after this.
					FogOfWarSystem.ScenePerLayerRenderState.Clear();
					this.ClearItems();
				}
			}
		}
		private void Disable()
		{
			if (null != this.mask)
			{
				this.mask.Destroy();
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.DisplayFogInEditor = (bool)value;
							break;
					}
					break;
				case 1:
					switch (token)
					{
						case 2:
							this.Camera = (CameraComponent)value;
							break;
						case 3:
							this.Size = (int)value;
							break;
					}
					break;
				case 2:
					switch (token)
					{
						case 4:
							this.Color = (Ixtarex.Engine.Color)value;
							break;
						case 5:
							this.HeightParameters = (Ixtarex.Engine.Vector2)value;
							break;
					}
					break;
			}
		}
	}
}
