/*
 * Draws a fog-of-war layer as a mesh whose mask texture is a render target, sized either from the
 * camera's view or from a separate mask mesh. Vision circles come in through AddItem, for example
 * from FogOfWarItemComponent, and are kept in world space in items. Each OnUpdate, UpdateMesh
 * turns them into geometry relative to the camera and then empties the list, which is why callers
 * add their circles again every frame. Activation finds the material and camera, builds the target
 * and registers with FogOfWarSystem; deactivation unregisters, and destruction disposes the
 * target. The mesh is only drawn while FogOfWarSystem has a current fog component, and it is
 * removed while the followed main character's object is disabled.
 */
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
using Size = System.Drawing.Size;

namespace Game
{
	[Component("Graphics/FogOfWar", false)]
	[KeepInHeadlessMode(false)]
	internal partial class FogOfWarComponent : MeshComponent, IFastAccess
	{
		/// <summary>
		/// This field is separate from the FogOfWarLayer property below: UpdateMesh tests this
		/// field before it sets the property to 1.
		/// </summary>
		private static int fogOfWarLayer = -1;
		private CameraComponent camera;
		/// <summary>
		/// Half the side of the viewed square, in world units: the target without a mask is 2·size
		/// high, and AddItem and UpdateMesh divide world offsets by it; with 0, UpdateTarget makes
		/// no target.
		/// </summary>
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

		/// <summary>
		/// The vision circles added since the last mesh update (AddItem), in world space.
		/// </summary>
		private readonly List<Item> items = new List<Item>();

		/// <summary>
		/// UpdateMesh builds item geometry only while this is not -1.
		/// </summary>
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
				// Bytes 0–255 become 0–1 floats, e.g. R 255 gives 1.0 and A 128 about 0.502; with
				// no material in slot 0 nothing is set.
				base.GetMaterial(0)?.SetParameter("_color", new Vector4(value.R / 255f, value.G / 255f, value.B / 255f, value.A / 255f));
			}
		}

		[Category("003.Display")]
		public Ixtarex.Engine.Vector2 HeightParameters
		{
			set
			{
				base.GetMaterial(0)?.SetParameter("_heightParameters", value);
			}
		}
		[Category("004.AdditionalMask")]
		public MeshComponent Mask
		{
			set
			{
				// The mask mesh is turned off so it is not drawn itself; its bounds are then only
				// used to size the target, and null returns to the camera-sized target.
				this.mask = value;
				if (null != this.mask)
				{
					this.mask.Enabled = false;
				}
				// Camera and Size setters do not rebuild the target, so a change to them only
				// takes effect at the next activation or Mask set.
				this.UpdateTarget();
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
		}
		public override void OnActivate()
		{
			this.material = base.GameObject.GetComponent<MaterialComponent>();
			// mainCharacterManager is only assigned in OnStart, so this fallback to the world's
			// main camera needs OnStart to have run before this activation.
			if (this.camera == null && null != this.mainCharacterManager)
			{
				GameObject currentCamera = World.MainCamera?.GameObject;
				if (null != currentCamera)
				{
					this.camera = currentCamera.GetComponent<CameraComponent>();
				}
			}
			this.previousCamera = this.camera;
			this.UpdateTarget();
			// Paired with the decrement and Unregister in OnDeactivate, so the count follows
			// activations rather than creations.
			FogOfWarSystem.ResourceCount++;
			FogOfWarSystem.Register(this);
		}
		public override void OnStart()
		{
			this.mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
		}
		protected override void OnDestroy()
		{
			if (null != this.Target)
			{
				this.Target.Dispose();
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
			this.UpdateMesh();
		}
		public override void OnRender(RenderInfo renderInfo)
		{
			// The check is on any current fog component, not on this one.
			if (null != FogOfWarSystem.CurrentFogOfWarComponent)
			{
				base.OnRender(renderInfo);
			}
		}
		public void World_OnBeginRenderLayer(int layer)
		{
			if (null != this.Target)
			{
				// The render target's texture is bound as the material's mask map at the start of
				// each render layer, which needs material to have been found in OnActivate.
				this.material.Material?.SetParameter("_maskMap", this.Target.AttachedTexture);
			}
		}
		public void World_OnEndRenderLayer(int layer)
		{
			if (this.wasPushed)
			{
				this.wasPushed = false;
			}
		}
		public void AddItem(Vector3 position, float radius, bool isPlayer)
		{
			// No circle is recorded without a target, its texture and a material, or while a mask
			// is set; the mask path of UpdateMesh does not read items.
			if (null != this.Target && null != this.Target.AttachedTexture && null != this.material && null != this.material.Material && null == this.mask)
			{
				// Offset from the camera in units of size, with Z moved back by 2 as in
				// UpdateMesh: X 130 with the camera at X 100 and size 50 gives 0.6.
				float x = (position.X - this.camera.GameObject.WorldPosition.X) / (float)this.size;
				float z = (position.Z - this.camera.GameObject.WorldPosition.Z - 2f) / (float)this.size;
				float scaledRadius = (radius + 15f) / (float)this.size;
				{
					int segmentsCount = 32;
					if (!isPlayer)
					{
						segmentsCount = 8;
					}
					Vector2 projectedPosition = new Vector2(x, z);
					Vector2 projectedRadius = new Vector2(scaledRadius, scaledRadius);
					uint pack = Color.White.Pack;
					float angle = 360f;
					float rotate = 0f;
					// Stored in world space; UpdateMesh works out the item's rectangle again from
					// Position and Radius.
					this.items.Add(new Item(position, radius));
				}
			}
		}
		/// <summary>
		/// Forgets the items of the last update before new ones are added.
		/// </summary>
		private void ClearItems()
		{
			// Without a target the list is left as it is; AddItem adds nothing in that case
			// either.
			if (null != this.Target && null != this.Target.AttachedTexture)
			{
				this.items.Clear();
			}
		}
		private void UpdateTarget()
		{
			// The old target is disposed first, so any previous texture bound as _maskMap is no
			// longer valid.
			if (null != this.Target)
			{
				this.Target.Dispose();
				this.Target = null;
			}
			if (null != this.camera)
			{
				Size size;
				if (null == this.mask)
				{
					// Example: size 50 on a 1920×1080 viewport gives an aspect of about 1.778, so
					// the target is 177×100 after truncation.
					int width = (int)(2f * (float)this.size * ViewportAspect);
					int height = 2 * this.size;
					size = new Size(width, height);
				}
				else
				{
					float x = this.mask.WorldBoundingBox.Max.X - this.mask.WorldBoundingBox.Min.X;
					float num = ViewportAspect;
					// 45 pixels per world unit of the mask's width: a mask 4 units wide on a 16:9
					// viewport gives 320×180.
					size = new Size((int)(x * 45f * num), (int)(x * 45f));
				}
				PixelFormat format = PixelFormat.Default;
				// With a zero side, e.g. size 0, Target stays null, which also turns off AddItem,
				// ClearItems and the mask binding.
				if (size.Width != 0 && size.Height != 0)
				{
					this.Target = RenderTarget.Create(this.Name + " target", size.Width, size.Height, format, 1, true);
				}
			}
		}
		private void UpdateMesh()
		{
			// With a mask, the mesh and the items are left untouched.
			if (null != this.mask)
			{
			}
			else
			{
				IMeshPart<Vertex> mesh = null;
				if (null != this.camera && FogOfWarComponent.FogOfWarLayer != -1)
				{
					Vertex[] geometryData = null;
					ushort[] geometryIndices = null;
					int count = this.items.Count;
					// At most 20 items size the vertex and index arrays: 4 vertices and 6 indices
					// each.
					int meshItemCount = 20;
					if (meshItemCount > count)
					{
						meshItemCount = count;
					}
					if (count > 0)
					{
						ushort vertexCount = (ushort)(4 * meshItemCount);
						ushort indexArrayLength = (ushort)(6 * meshItemCount);
						geometryData = new Vertex[vertexCount];
						geometryIndices = new ushort[indexArrayLength];
						ushort indexCount = indexArrayLength;
						ushort copyIndex = (ushort)(4 * (count - 1));
						ushort indexPosition = 0;
						Vector3 position = this.camera.GameObject.WorldPosition;
						float viewSize = (float)this.size;
						// The camera's square in units of size: a camera at X 100, Z 52 with size
						// 50 gives min (1, 0) and max (3, 2).
						Vector3 viewMin = new Vector3(position.X - viewSize, position.Z - 2f - viewSize, 0f) / viewSize;
						Vector3 viewMax = new Vector3(position.X + viewSize, position.Z - 2f + viewSize, 0f) / viewSize;
						while (0 < count)
						{
							Item? fogOfWarItem = this.items[0];
							if (null != fogOfWarItem)
							{
								// The same 15-unit padding as AddItem, so the rectangle is the
								// circle's bounding square widened by 15.
								float itemExtent = fogOfWarItem.Value.Radius + 15f;
								Vector3 itemMin = new Vector3(fogOfWarItem.Value.Position.X - itemExtent, fogOfWarItem.Value.Position.Z - 2f - itemExtent, 0f) / viewSize;
								Vector3 itemMax = new Vector3(fogOfWarItem.Value.Position.X + itemExtent, fogOfWarItem.Value.Position.Z - 2f + itemExtent, 0f) / viewSize;
								if (AtLeast(viewMin, viewMax) && AtLeast(itemMin, itemMax))
								{
									geometryData[0].Position = new Vector3(itemMin.X, itemMax.Y, itemMin.Z);
									geometryData[1].Position = new Vector3(itemMax.X, itemMax.Y, itemMax.Z);
									geometryData[2].Position = new Vector3(itemMax.X, itemMin.Y, itemMax.Z);
									geometryData[3].Position = new Vector3(itemMin.X, itemMin.Y, itemMin.Z);
									geometryData[0].Coordinates = new Vector2(fogOfWarItem.Value.XZ.X, fogOfWarItem.Value.XZ.Y);
									geometryData[1].Coordinates = new Vector2((float)(fogOfWarItem.Value.XZ.X + 1), fogOfWarItem.Value.XZ.Y);
									geometryData[2].Coordinates = new Vector2((float)(fogOfWarItem.Value.XZ.X + 1), (float)(fogOfWarItem.Value.XZ.Y + 1));
									geometryData[3].Coordinates = new Vector2(fogOfWarItem.Value.XZ.X, (float)(fogOfWarItem.Value.XZ.Y + 1));
									// Two triangles, 0-1-2 and 0-2-3, cover the quad; with one
									// item the arrays hold 6 indices, so position 5 is the last
									// and the mesh part is made at once.
									geometryIndices[indexPosition] = 0;
									indexPosition += 1;
									geometryIndices[indexPosition] = 1;
									indexPosition += 1;
									geometryIndices[indexPosition] = 2;
									indexPosition += 1;
									geometryIndices[indexPosition] = 0;
									indexPosition += 1;
									geometryIndices[indexPosition] = 2;
									indexPosition += 1;
									geometryIndices[indexPosition] = 3;
									if (indexPosition == indexArrayLength - 1)
									{
										base.RemoveMesh();
										mesh = base.CreateMeshPart<Vertex>(PrimitiveType.Triangles, vertexCount, indexCount);
										mesh.SetBoundingBox(new AxisBox3
										(
											new Vector3(viewMin.X, viewMin.Y, 0f),
											new Vector3(viewMax.X, viewMax.Y, 0f)
										));
										break;
									}
								}
								// The ushort indices are copied into the int array that the mesh
								// part takes.
								this.indices = new int[geometryIndices.Length];
								copyIndex = 0;
								while (copyIndex < geometryIndices.Length)
								{
									this.indices[copyIndex] = geometryIndices[copyIndex];
									copyIndex += 1;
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
				bool characterHidden = false;
				if (null != this.mainCharacterManager)
				{
					// A followed character is needed; with none the fog is never hidden here.
					characterHidden = null != this.mainCharacterManager.CharacterFollowed && !this.mainCharacterManager.CharacterFollowed.GameObject.Enabled;
				}
				// The fog is hidden while the main character is hidden (its object disabled).
				if (characterHidden)
				{
					base.RemoveMesh();
					this.ClearItems();
				}
				else
				{
					if (null != mesh)
					{
						if (FogOfWarComponent.fogOfWarLayer == -1)
						{
							FogOfWarComponent.FogOfWarLayer = 1;
							this.RenderLayer = default(RenderLayer);
						}
						// A screen-filling quad at depth 1 whose corners map to the texture's
						// corners, e.g. (-1, 1) to (0, 1).
						Vertex[] quadVertices = new Vertex[4];
						quadVertices[0].Position = new Vector3(1f, -1f, 1f);
						quadVertices[1].Position = new Vector3(1f, 1f, 1f);
						quadVertices[2].Position = new Vector3(-1f, 1f, 1f);
						quadVertices[3].Position = new Vector3(-1f, -1f, 1f);
						quadVertices[0].Coordinates = new Vector2(1f, 0f);
						quadVertices[1].Coordinates = new Vector2(1f, 1f);
						quadVertices[2].Coordinates = new Vector2(0f, 1f);
						quadVertices[3].Coordinates = new Vector2(0f, 0f);
						this.indices = new int[4];
						for (int i = 0; i < this.indices.Length; i++)
						{
							this.indices[i] = i;
						}
						// The previous mesh is removed before the quad is made, so only one mesh
						// part is kept.
						base.RemoveMesh();
						IMeshPart<Vertex> quad = base.CreateMeshPart<Vertex>(PrimitiveType.Triangles, quadVertices.Length, this.indices.Length);
						quad.SetVertices(quadVertices);
						quad.SetIndices(this.indices);
						this.SetMaterialAndLayer();
					}
					else
					{
						base.RemoveMesh();
					}
					// The items are emptied every update. Those AddItem gives come after this.
					this.ClearItems();
				}
			}
		}
		/// <summary>
		/// Removes the mask component from its object; with no mask nothing is done.
		/// </summary>
		private void Disable()
		{
			if (null != this.mask)
			{
				this.mask.GameObject.RemoveComponent(this.mask);
			}
		}

		/// <summary>
		/// A vertex of the fog's mesh: its position and its coordinates in the mask.
		/// </summary>
		private struct Vertex
		{
			public Vector3 Position;
			public Vector2 Coordinates;
		}

		/// <summary>
		/// Width over height of the viewport the fog is drawn in.
		/// </summary>
		private static float ViewportAspect
		{
			// Example: 1920 / 1080 gives about 1.778; the int is converted to float first, so the
			// division is not truncated.
			get { return (float)PlatformInfo.ViewportPixelWidth / PlatformInfo.ViewportPixelHeight; }
		}

		/// <summary>
		/// Each coordinate of a is at least that of b.
		/// </summary>
		private static bool AtLeast(Vector3 a, Vector3 b)
		{
			return a.X >= b.X && a.Y >= b.Y && a.Z >= b.Z;
		}

		/// <summary>
		/// The fog's material (its object's MaterialComponent) on the mesh, in the default render
		/// layers.
		/// </summary>
		private void SetMaterialAndLayer()
		{
			if (null != this.material && null != this.material.Material)
			{
				base.SetMaterial(0, this.material.Material.Handle);
			}
			this.RenderLayer = default(RenderLayer);
		}

		partial struct Item
		{
			/// <summary>
			/// The item's place in the world.
			/// </summary>
			public Vector3 Position
			{
				get { return this.position; }
			}

			/// <summary>
			/// The radius of the item's vision circle.
			/// </summary>
			public float Radius
			{
				get { return this.radius; }
			}

			/// <summary>
			/// The item's place on the ground plane (X, Z).
			/// </summary>
			public Vector2 XZ
			{
				get { return new Vector2(this.position.X, this.position.Z); }
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// The levels follow the Category groups 001 to 003 and the tokens number the
			// properties in order; Mask has no entry, and pairs not listed are ignored. Each value
			// must unbox to the property's exact type.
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
