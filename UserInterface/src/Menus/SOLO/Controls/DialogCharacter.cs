/*
 * Shows a dialog character sprite: it plays idle and talk animations on its "mc_content" clip,
 * loads a 1280×720 image, and plays visual effects into a holder while keeping a list of the
 * instances. LoadImage and PlayVFX share one CancellationTokenSource. PlayVFX cancels it and
 * replaces it. Removal from the stage cancels it, clears it and unloads the dialog VO. Any async
 * result that arrives after its token was cancelled is thrown away: a late image skips the redraw,
 * and a late effect is released instead of added.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Bridges.Mission.VO;

namespace UserInterface.Menus.SOLO.Controls
{
	public class DialogCharacter : Sprite, IVFXPlayable, IFastAccess
	{
		private float charOffsetX = 44f;
		private float charOffsetY = -28f;
		/// <summary>
		/// Set through VO and unloaded when the character leaves the stage.
		/// </summary>
		private DialogVO vo;

		[Category("_3D_CHARACTER_")]
		public float CharPositionX
		{
			set { }
		}
		[Category("_3D_CHARACTER_")]
		public float CharPositionY
		{
			set { }
		}
		[Category("_3D_CHARACTER_")]
		public float CharRotationY
		{
			set { }
		}
		[Category("_3D_CHARACTER_")]
		public float CharScale
		{
			set { }
		}
		
		public DialogVO VO
		{
			set { vo = value; }
		}

		/// <summary>
		/// The character stands still (its idle animation).
		/// </summary>
		public void PlayIdleAnim()
		{
			PlayAnimation("mc_content", AnimationController.Play, "idle");
		}

		/// <summary>
		/// The character speaks (its talk animation).
		/// </summary>
		public void PlayTalkAnim()
		{
			PlayAnimation("mc_content", AnimationController.Play, "talk");
		}

		/// <summary>
		/// The character leaves its dialog: it stands still and its parent lets it go.
		/// </summary>
		public void Kill()
		{
			PlayAnimation("mc_content", AnimationController.Idle);
			// Parent is null when the character is not on a display list, and the null-conditional
			// then skips the removal.
			Parent?.RemoveChild(this);
		}

		public VFXManager VfxManager
		{
			set { }
		}
		private VFXManager _vfxManager;

		private WorldDisplay mc_vfxHolder;

		private System.Collections.Generic.List<VFX> list_vfxInstances;

		private Sprite mc_content;

		private string currentFilename;
		/// <summary>
		/// Shared by LoadImage and PlayVFX. Cancelling it makes every async call still waiting on
		/// its token drop its result, so a PlayVFX started during an image load also drops that
		/// image.
		/// </summary>
		private CancellationTokenSource cancellationTokenSource;

		public DialogCharacter()
		{
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// Cancelling and then clearing the source lets the next LoadImage create a fresh
			// source instead of reusing a cancelled one.
			if (cancellationTokenSource != null)
			{
				cancellationTokenSource.Cancel();
				cancellationTokenSource = null;
			}
			if (vo != null)
			{
				vo.Unload();
			}
		}

		public async void LoadImage(string filename)
		{
			// PlayVFX replaces cancellationTokenSource and removal clears it, so it is created here
			// when neither has left one in place.
			if (cancellationTokenSource == null)
			{
				cancellationTokenSource = new CancellationTokenSource();
			}
			CancellationToken ct = cancellationTokenSource.Token;
			int imgWidth = 1280;
			int imgHeight = 720;
			// The wait can outlive the call, so the token is passed along to let removal or a
			// later PlayVFX abandon it.
			ImageLoadingResult result = await ImageLoader.HasImageRetry2(0, filename, imgWidth, imgHeight, 0, ct, 300f, 0.9f);
			if (!ct.IsCancellationRequested)
			{
				// Only SUCCEEDED records the filename and redraws; any other result leaves the
				// previous image and currentFilename as they were.
				if ((result != null) && (result == ImageLoadingResult.SUCCEEDED))
				{
					currentFilename = filename;
					RefreshDisplay();
				}
			}
		}
		
		/// <summary>
		/// First releases earlier effects. It loads through the static VFXManager, with both
		/// rotations, when no manager is given, and through the given instance otherwise, where the
		/// rotations are not passed. If the token was cancelled while loading, the instance goes
		/// back to the manager that made it and is never added.
		/// </summary>
		private async Task PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager, CancellationToken ct)
		{
			ReleaseVFX();
			VFX vfxInstance;
			if (vfxManager == null)
			{
				vfxInstance = await VFXManager.PlayAsync(filename, scale, posX, posY, rotationX, rotationY);
				if (ct.IsCancellationRequested)
				{
					VFXManager.Release(vfxInstance);
					return;
				}
			}
			else
			{
				vfxInstance = await vfxManager.PlayAsync(filename, scale, posX, posY);
				if (ct.IsCancellationRequested)
				{
					vfxManager.ReleaseInstance(vfxInstance);
					return;
				}
			}
			mc_vfxHolder.AddChild(vfxInstance);
			// The list is created when the first instance is kept.
			if (list_vfxInstances == null)
			{
				list_vfxInstances = new System.Collections.Generic.List<VFX>();
			}
			list_vfxInstances.Add(vfxInstance);
		}

		public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
		{
			// A null or empty name returns before the token is touched, so pending loads keep
			// running.
			if (string.IsNullOrEmpty(filename))
			{
				return;
			}
			if (cancellationTokenSource != null)
			{
				cancellationTokenSource.Cancel();
			}
			cancellationTokenSource = new CancellationTokenSource();
			CancellationToken ct = cancellationTokenSource.Token;
			// Not awaited, so this returns at once and the token alone later decides whether the
			// instance is kept.
			PlayVFX(filename, posX, posY, scale, rotationX, rotationY, vfxManager, ct);
		}

		public void ReleaseVFX()
		{
		}

		internal void RefreshDisplay()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
