using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Outcome of one LoadAsync call: true only when a texture was created from the loaded file.
	/// </summary>
	public class ImageLoadingResult
	{
		private bool success = false;
		public bool Success { [MethodImpl(MethodImplOptions.NoInlining)] set { success = value; } }

		/// <summary>
		/// The loaded image (BitmapLoader); null when the file could not be read.
		/// </summary>
		public BitmapData RawData { get; set; }

		/// <summary>
		/// A bitmap showing RawData, ready to add to the display list; null when the load failed.
		/// </summary>
		public Bitmap Sprite { get; set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImageLoadingResult(bool success)
		{
			Success = success;
		}

		/// <summary>
		/// A load that succeeded: a result equals it when it succeeded too.
		/// </summary>
		public static readonly ImageLoadingResult SUCCEEDED = new ImageLoadingResult(true);

		public static bool operator ==(ImageLoadingResult a, ImageLoadingResult b)
		{
			return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.success == b.success);
		}

		public static bool operator !=(ImageLoadingResult a, ImageLoadingResult b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is ImageLoadingResult other && other.success == success;
		}

		public override int GetHashCode()
		{
			return success.GetHashCode();
		}
	}

	public partial class ImageLoader : Control, IFastAccess
	{
		/// <summary>
		/// SHOW_ALL, EXACT_FIT and NO_BORDER compute a size in Resize; NO_SCALE leaves the bitmap exactly as loaded.
		/// </summary>
		public enum ScaleModes
		{
			SHOW_ALL,
			EXACT_FIT,
			NO_BORDER,
			NO_SCALE
		}

		protected Bitmap bitmap = null;

		private ScaleModes scaleMode = ScaleModes.NO_SCALE;
		/// <summary>
		/// Setting the scale mode or the bounds resizes at once; this does nothing until a bitmap
		/// is loaded.
		/// </summary>
		public ScaleModes ScaleMode { [MethodImpl(MethodImplOptions.NoInlining)] set { scaleMode = value; Resize(); } }

		private Flash.Geom.Rectangle bounds = new Flash.Geom.Rectangle();
		public Flash.Geom.Rectangle Bounds { [MethodImpl(MethodImplOptions.NoInlining)] set { bounds = value; Resize(); } }

		private bool displayLoadingIcon = false;
		public bool DisplayLoadingIcon { [MethodImpl(MethodImplOptions.NoInlining)] set { displayLoadingIcon = value; } }

		private string basePath = "";
		public string BasePath { [MethodImpl(MethodImplOptions.NoInlining)] set { basePath = value; } }

		private string prefixPath = "";
		public string PrefixPath { [MethodImpl(MethodImplOptions.NoInlining)] set { prefixPath = value; } }

		protected string _imagePath = "";
		/// <summary>
		/// Setting the path stores it and starts a load straight away.
		/// </summary>
		public virtual string ImagePath { [MethodImpl(MethodImplOptions.NoInlining)] set { _imagePath = value;  Load(value); } }

		private bool lastLoadingSucceeded = false;
		public virtual bool LastLoadingSucceeded { [MethodImpl(MethodImplOptions.NoInlining)] set { lastLoadingSucceeded = value; } }

		[Ixtarex.Templates.TemplateIgnore(true)]
		public Bitmap Bitmap { [MethodImpl(MethodImplOptions.NoInlining)] get { return bitmap; } }

		#region Fast Access

		private const int TOKEN_ScaleMode = 1;
		private const int TOKEN_Bounds = 2;
		private const int TOKEN_DisplayLoadingIcon = 3;
		private const int TOKEN_BasePath = 4;
		private const int TOKEN_PrefixPath = 5;
		private const int TOKEN_ImagePath = 6;

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey(TOKEN_ScaleMode, "ScaleMode"), TOKEN_ScaleMode },
			{ new FastTokenKey(TOKEN_Bounds, "Bounds"), TOKEN_Bounds },
			{ new FastTokenKey(TOKEN_DisplayLoadingIcon, "DisplayLoadingIcon"), TOKEN_DisplayLoadingIcon },
			{ new FastTokenKey(TOKEN_BasePath, "BasePath"), TOKEN_BasePath },
			{ new FastTokenKey(TOKEN_PrefixPath, "PrefixPath"), TOKEN_PrefixPath },
			{ new FastTokenKey(TOKEN_ImagePath, "ImagePath"), TOKEN_ImagePath },
		};

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImageLoader() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImageLoader(Flash.Geom.Rectangle bounds) : base()
		{
			this.bounds = bounds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void AddLoadingIcon()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void RemoveLoadingIcon()
		{
		}

		#region Image loading

		/// <summary>
		/// Loads the image at that path (under the base and prefix paths); the result of a load
		/// that succeeded carries the bitmap showing the image and its data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<ImageLoadingResult> Load(string imgPath)
		{
			ImageLoadingResult result = await LoadAsync(imgPath);
			if (lastLoadingSucceeded)
			{
				result.Sprite = bitmap;
				result.RawData = bitmap.BitmapData;
			}
			return result;
		}

		/// <summary>
		/// Loads the image at that path (as BitmapLoader); the requested size, priorities and retry
		/// timing are the device loader's. A cancelled token ends the wait with a failed result.
		/// </summary>
		public static async Task<ImageLoadingResult> HasImageRetry2(int priority, string imgPath, int width, int height, int retries, System.Threading.CancellationToken ct, float timeout, float quality)
		{
			if (ct.IsCancellationRequested)
			{
				return new ImageLoadingResult(false);
			}
			return await BitmapLoader.LoadImage(imgPath);
		}

		private async Task<ImageLoadingResult> LoadAsync(string imgPath)
		{
			// Reset before awaiting, so any failure below leaves this false.
			lastLoadingSucceeded = false;
			
			if (displayLoadingIcon)
			{
				AddLoadingIcon();
			}

			// A null result counts as a failed load. The path is under the base and prefix paths.
			BitmapData bitmapData = BitmapData.FromFile(System.IO.Path.Combine(basePath, prefixPath + imgPath));

			if (bitmapData != null) {
				lastLoadingSucceeded = true;
			}

			// The icon is removed on both the success and the failure path.
			if (displayLoadingIcon)
			{
				RemoveLoadingIcon();
			}

			// The bitmap is attached first and then resized, so Resize sees the new bitmap.
			if (bitmapData != null) {
				// Bitmap loaded
				bitmap = new Bitmap(bitmapData);

				AddChild(bitmap);

				// Resize bitmap
				Resize();
			}
			else {
				// Loading failed
				Log.Error("[ERROR] Cannot load image: " + imgPath);
			}

			if (lastLoadingSucceeded)
			{
				return new ImageLoadingResult(true);
			}

			return new ImageLoadingResult(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Resize()
		{
			// No bitmap, or NO_SCALE, leaves size and position untouched.
			if ((bitmap == null) || (scaleMode == ScaleModes.NO_SCALE))
			{
				return;
			}

			float height = 0;
			float width = 0;

			switch (scaleMode)
			{
				case ScaleModes.EXACT_FIT:
				{
					width = bounds.Width;
					height = bounds.Height;
					break;
				}

				case ScaleModes.NO_BORDER:
				{
					float scale = System.Math.Max(bounds.Width / bitmap.Width, bounds.Height / bitmap.Height);
					width = bitmap.Width * scale;
					height = bitmap.Height * scale;
					break;
				}

				case ScaleModes.SHOW_ALL:
				default:
				{
					// All the bitmap visible
					width = bounds.Width;
					height = bounds.Height;
					// The axis that differs more from the bounds is fitted and the other keeps the
					// aspect ratio. Bounds 200x100 with a 400x100 bitmap: 200 > 0, so width 200
					// and height 100*200/400 = 50.
					if (System.Math.Abs(bitmap.Width - width) > System.Math.Abs(bitmap.Height - height))
					{
						// Width scale is more important (different) than height
						height = bitmap.Height * width / bitmap.Width;
					}
					else
					{
						// Height scale is more important (different) than width
						width = bitmap.Width * height / bitmap.Height;
					}
					break;
				}
			}

			// Assign calculated sizes
			bitmap.Width = width;
			bitmap.Height = height;

			// Center bitmap
			bitmap.X = bounds.X + (bounds.Width - width) / 2;
			bitmap.Y = bounds.Y + (bounds.Height - height) / 2;
		}

		#endregion

		#region Fast Access

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case TOKEN_ScaleMode:
				{
					ScaleMode = (ScaleModes)value;
					break;
				}

				case TOKEN_Bounds:
				{
					Bounds = (Flash.Geom.Rectangle)value;
					break;
				}

				case TOKEN_DisplayLoadingIcon:
				{
					DisplayLoadingIcon = (bool)value;
					break;
				}

				case TOKEN_BasePath:
				{
					BasePath = (string)value;
					break;
				}

				case TOKEN_PrefixPath:
				{
					PrefixPath = (string)value;
					break;
				}

				case TOKEN_ImagePath:
				{
					ImagePath = (string)value;
					break;
				}

				default:
				{
					GenericFastAccess.SetFastValue(this, token, level, value);
					break;
				}
			}
		}

		#endregion
	}
}
