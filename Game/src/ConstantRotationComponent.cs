/*
 * Editor-visible utility component that keeps a running timer. StartPreview resets the timer and
 * enters preview mode, StopPreview leaves it, and OnStart resets both; each update adds the
 * world's frame delta to the timer.
 */
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Game
{
	[Ixtarex.Engine.ComponentAttribute("Util/ConstantRotation", false)]
	internal class ConstantRotationComponent : global::Ixtarex.Engine.Component
	{
		private global::Ixtarex.Engine.GameObject.Space tny;

		public global::Ixtarex.Engine.GameObject.Space Space
		{
			set
			{
				this.tny = value;
			}
		}

		public global::Ixtarex.Engine.Vector3 RotationPerSecond
		{
			set
			{
			}
		}

		private bool previewing;

		/// <summary>
		/// Inverted flag so that VisibleIf shows the Preview verb only while not previewing, and
		/// Cancel only while previewing.
		/// </summary>
		private bool notpreviewing { get { return !previewing;}}

		[VisibleIf("notpreviewing")]
		[Verb("Preview")]
		public void StartPreview()
		{
			time = 0;
			previewing = true;
		}


		[Verb("Cancel")]
		[VisibleIf("previewing")]
		public void StopPreview()
		{
			previewing = false;
		}

		public override void OnEditorUpdate()
		{
		}

		public override void OnStart()
		{
			time = 0;
			previewing = false;
		}

		private float time;

		public override void OnUpdate()
		{
			time += World.DeltaTime;
		}

	}
}
