/*
 * Orients and stretches materials along the line from a start object to a target object on each
 * render. OnRender measures the direction and distance between the two world positions and builds
 * a rotation with FromAxes. Depending on the facing mode, it may combine that rotation with the
 * camera's and this object's rotations. For every StretchData entry it writes the chosen rotation
 * as a Vector4 to "_Quaternion", and writes the base parameter, with X scaled by the distance, to
 * the named material parameter. OnStop drops the handles and the list, so they must be set again
 * before the next render draws anything.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	[Scriptable]
	internal class StretchComponent : Component, IFastAccess
	{
		[Scriptable]
		public enum FacingOption
		{
			None,
			FaceCamera,
			AlignedWithCamera
		}
		[Scriptable]
		public class StretchData
		{
			private MaterialComponent material;
			private string paramName;
			[Scriptable]
			public MaterialComponent Material
			{
				get { return this.material; }
				set { this.material = value; }
			}
			[Scriptable]
			public string ParameterName
			{
				get { return this.paramName; }
				set { this.paramName = value; }
			}
			[Scriptable]
			public Vector2 BaseParameterValue
			{
				get;
				set;
			}
		}
		private GameObject startObject;
		private GameObject targetObject;
		private StretchComponent.FacingOption facingMode;
		private List<StretchComponent.StretchData> toStretch;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		[Category("001.Handles"), Scriptable]
		public GameObject StartObject
		{
			set
			{
				this.startObject = value;
			}
		}
		[Category("001.Handles"), Scriptable]
		public GameObject TargetObject
		{
			set { this.targetObject = value; }
		}
		[Category("002.Behaviour"), Scriptable]
		public StretchComponent.FacingOption FacingMode
		{
			set { this.facingMode = value; }
		}
		[Category("002.Behaviour"), Scriptable]
		public Vector3 BaseScale
		{
			get;
			set;
		}
		[Scriptable, Category("003.StretchData")]
		public List<StretchComponent.StretchData> ToStretch
		{
			set { this.toStretch = value; }
		}
		public override void OnStop()
		{
			this.startObject = null;
			this.targetObject = null;
			// Clear empties the list instance that was passed in, so any other holder of that list
			// sees it empty as well.
			this.toStretch.Clear();
			this.toStretch = null;
		}
		public override void OnRender(RenderInfo renderInfo)
		{
			if (null == this.startObject || null == this.targetObject)
			{
				return;
			}
			// toStretch must have been assigned before rendering.
			if (this.toStretch.Count < 1)
			{
				return;
			}
			Vector3 start = new Vector3(this.startObject.WorldPosition.X, this.startObject.WorldPosition.Y, this.startObject.WorldPosition.Z);
			Vector3 target = new Vector3(this.targetObject.WorldPosition.X, this.targetObject.WorldPosition.Y, this.targetObject.WorldPosition.Z);
			Vector3 direction = target - start;
			// A zero-length direction is skipped because FromAxes would have to normalize it.
			if (Vector3.Dot(direction, direction) == 0f)
			{
				return;
			}
			float length = direction.Length;
			// Built only from constants, so it is the same every frame. Its transform of Up gives
			// the second axis hint, which FromAxes makes square to the direction.
			Quaternion referenceRotation = StretchComponent.FromAxes(Vector3.Up, Vector3.Right);
			Quaternion stretchRotation = StretchComponent.FromAxes(direction, referenceRotation * Vector3.Up);
			if (this.facingMode == StretchComponent.FacingOption.FaceCamera || this.facingMode == StretchComponent.FacingOption.AlignedWithCamera)
			{
				GameObject viewObject = World.Root.GetComponent<CameraComponent>(true).GameObject;
				Quaternion cameraRotation = viewObject.WorldRotation;
				Quaternion orientation = base.GameObject.WorldRotation;
				// Only the [2,2] element and the rotation part of this matrix are used below.
				Matrix4 matrix = Matrix4.ComposeScale(this.BaseScale.X, this.BaseScale.Y, length) * stretchRotation.GetMatrix();
				// AlignedWithCamera always takes the faced path. FaceCamera takes it only while
				// matrix[2,2] lies within [-0.966, 0.966]; a value of 0.99, for example, falls
				// through to the unfaced rotation below.
				if (this.facingMode != StretchComponent.FacingOption.FaceCamera || (matrix[2, 2] <= 0.966 && matrix[2, 2] >= -0.966))
				{
					// Uses only the rotation part of matrix, applied after the camera rotation and
					// this object's rotation.
					Quaternion facedRotation = cameraRotation * orientation * matrix.ExtractRotationPart().UnitQuaternion;
					Vector4 wdelta = new Vector4(0, 0, 0, 1);
					for (int i = 0; i < this.toStretch.Count; i++)
					{
						StretchComponent.StretchData stretchData = this.toStretch[i];
						Vector2 parameterValue = stretchData.BaseParameterValue;
						// Only X grows with the distance: BaseParameterValue (2, 1) at a distance
						// of 5 gives (10, 1).
						parameterValue.X *= length;
						wdelta[0] = facedRotation.X;
						wdelta[1] = facedRotation.Y;
						wdelta[2] = facedRotation.Z;
						wdelta[3] = facedRotation.W;
						// "_Quaternion" is written for every entry, while the named parameter is
						// written only if the material has it.
						stretchData.Material.SetPropertyValue("_Quaternion", wdelta);
						if (stretchData.Material.HasProperty(stretchData.ParameterName))
						{
							stretchData.Material.SetPropertyValue(stretchData.ParameterName, parameterValue);
						}
					}
					// Returning here skips the unfaced loop below.
					return;
				}
			}
			// Reached with FacingOption.None, or with FaceCamera when the range check above fails.
			Vector4 unfacedWdelta = new Vector4(0, 0, 0, 1);
			for (int j = 0; j < this.toStretch.Count; j++)
			{
				StretchComponent.StretchData stretchData = this.toStretch[j];
				Vector2 parameterValue = stretchData.BaseParameterValue;
				parameterValue.X *= length;
				unfacedWdelta[0] = stretchRotation.X;
				unfacedWdelta[1] = stretchRotation.Y;
				unfacedWdelta[2] = stretchRotation.Z;
				unfacedWdelta[3] = stretchRotation.W;
				stretchData.Material.SetPropertyValue("_Quaternion", unfacedWdelta);
				if (stretchData.Material.HasProperty(stretchData.ParameterName))
				{
					stretchData.Material.SetPropertyValue(stretchData.ParameterName, parameterValue);
				}
			}
		}
		/// <summary>
		/// The rotation whose X axis runs along x and whose Y axis is y made square to it; its Z
		/// axis follows from both.
		/// </summary>
		private static Quaternion FromAxes(Vector3 x, Vector3 y)
		{
			Vector3 xAxis = x.Normalized;
			// Removes y's component along xAxis; for x (1, 0, 0) and y (1, 1, 0) this leaves (0,
			// 1, 0). x must be non-zero and y must not be parallel to it, or the vector being
			// normalized has zero length.
			Vector3 yAxis = (y - Vector3.Dot(y, xAxis) * xAxis).Normalized;
			return Quaternion.RotationAxes(xAxis, yAxis, Vector3.Cross(xAxis, yAxis));
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 holds the handles, level 1 the behaviour settings and level 2 the stretch
			// list, matching the category prefixes.
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.StartObject = (GameObject)value;
							break;
						case 2:
							this.TargetObject = (GameObject)value;
							break;
					}
					break;
				case 1:
					switch (token)
					{
						case 3:
							this.FacingMode = (StretchComponent.FacingOption)value;
							break;
						case 4:
							this.BaseScale = (Vector3)value;
							break;
					}
					break;
				case 2:
					switch (token)
					{
						case 5:
							this.ToStretch = (List<StretchComponent.StretchData>)value;
							break;
					}
					break;
			}
		}
	}
}
