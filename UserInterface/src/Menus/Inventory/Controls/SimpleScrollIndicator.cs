using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// Scroll indicator used for the modes without scroll bars
	/// </summary>
	public class SimpleScrollIndicator : Sprite, IFastAccess
	{
		public float Position
		{
			get
			{
				return _position;
			}
			private set
			{
				_position = value;
			}
		}
		
		public Sprite Track
		{
			set
			{
				// The sprite must not be null; its hit bounds are applied again before it goes
				// into the track holder.
				AssetHelpers.UpdateHitBounds(value, value.HitRect);
				mc_track.AddChild(value);
			}
		}
		
		public Sprite Thumb
		{
			get
			{
				return mc_thumb;
			}
			set
			{
				AssetHelpers.UpdateHitBounds(value, value.HitRect);
				mc_thumb.AddChild(value);
			}
		}
		
		public bool FixesThumbHeight
		{
			get
			{
				return _fixThumbHeight;
			}

			set
			{
				_fixThumbHeight = value;
			}
		}
		
		private float _position;
		
		private float _minPosition;
		
		private float _maxPosition;
		
		private float _thumbPercent;

		private bool _fixThumbHeight;
		
		private Sprite mc_track;
		
		private Sprite mc_thumb;
		
		public SimpleScrollIndicator(float trackWidth = 9f, float trackHeight = 9f): base()
		{
			mc_track = new Sprite();
			mc_thumb = new Sprite();
		}
		
		/// <summary>
		/// These values are only stored; SetPosition does not clamp to them.
		/// </summary>
		public void SetProperties(float minPos, float maxPos, float thumbPercent)
		{
			this._minPosition = minPos;
			this._maxPosition = maxPos;
			this._thumbPercent = thumbPercent;
		}
		
		public void SetPosition(float position)
		{
			// The raw value becomes the thumb's Y with no scaling against the stored range.
			this.mc_thumb.Y = position;
			// The listeners hear the thumb moved, and find the indicator scrolling while they do.
			if (OnScroll != null)
			{
				IsScrolling = true;
				OnScroll(this);
				IsScrolling = false;
			}
		}

		/// <summary>
		/// Raised each time the thumb is moved.
		/// </summary>
		public event System.Action<object> OnScroll;

		/// <summary>
		/// Whether the thumb is being moved (while OnScroll is raised).
		/// </summary>
		public bool IsScrolling { get; private set; }
		
		public void RefreshThumb()
		{
		}
	}
}
