using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls.List;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid expand this object into its individual
    /// settings.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
	public class ListSettings
	{
		#region Fields

		private IListStrategy _strategy;
		public IListStrategy Strategy
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private Type _itemType;
		public Type ItemType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private Rectangle _viewBounds;
		public Rectangle ViewBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private Rectangle _listBounds;
		public Rectangle ListBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private float _columnSpacing;
		public float ColumnSpacing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private float _elasticBoundsDistance;
		public float ElasticBoundsDistance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private float _itemScale;
		public float ItemScale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private float _rowSpacing;
		public float RowSpacing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private float _toNearestMultiplier;
		public float ToNearestMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private float _valueToValueMultiplier;
		public float ValueToValueMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private float _throwMultiplier;
		public float ThrowMultiplier
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private int _indexIncrements;
		public int IndexIncrements
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private bool _looped;
		public bool Looped
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		private bool _useElasticBounds;
		/// <summary>
		/// The constructor has no parameter for this flag, so it can be set only through this
		/// setter.
		/// </summary>
		public bool UseElasticBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{

			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Only strategy, itemType and listBounds are required. Rectangle? requires Rectangle to be
		/// a value type, and viewBounds defaults to null. The other defaults are scale 1, index
		/// step 1, no spacing, not looped, multipliers 0.1, 0.1 and 0.75, and elastic distance 20.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListSettings(IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null,
			float itemScale = 1, int indexIncrement = 1, float rowSpacing = 0, float columnSpacing = 0, bool looped = false,
			float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f,
			float elasticBoundsDistance = 20)
		{

		}

		#endregion
	}
}
