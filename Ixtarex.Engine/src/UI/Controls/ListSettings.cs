/*
 * Holds the parameters of a list: its layout strategy, item type, view and list bounds, spacing,
 * item scale, index step, looping, motion multipliers and elastic bounds. Every property is a
 * plain accessor over its backing field, with no range or null checks. One constructor takes a
 * strategy object. Another maps a ListStrategies value through StrategyOf and then delegates to
 * the first. The parameterless one delegates with no strategy, no item type and an empty
 * Rectangle, so members can be filled in afterwards.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls.List;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid show these settings as a nested, expandable
    /// set of members rather than as a single value.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
	public class ListSettings
	{
		#region Fields

		/// <summary>
		/// May be null: the parameterless constructor leaves it unset, and StrategyOf returns null
		/// for Grid and for any unmatched value.
		/// </summary>
		private IListStrategy _strategy;
		public IListStrategy Strategy
		{
			get { return _strategy; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_strategy = value;
			}
		}

		private Type _itemType;
		public Type ItemType
		{
			get { return _itemType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_itemType = value;
			}
		}

		/// <summary>
		/// Changing ListBounds later does not update this; the fallback to the list bounds happens
		/// only in the constructor.
		/// </summary>
		private Rectangle _viewBounds;
		public Rectangle ViewBounds
		{
			get { return _viewBounds; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_viewBounds = value;
			}
		}

		private Rectangle _listBounds;
		public Rectangle ListBounds
		{
			get { return _listBounds; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_listBounds = value;
			}
		}

		private float _columnSpacing;
		public float ColumnSpacing
		{
			get { return _columnSpacing; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_columnSpacing = value;
			}
		}

		/// <summary>
		/// The constructor default is 20; whether the distance is used depends on UseElasticBounds.
		/// </summary>
		private float _elasticBoundsDistance;
		public float ElasticBoundsDistance
		{
			get { return _elasticBoundsDistance; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_elasticBoundsDistance = value;
			}
		}

		private float _itemScale;
		public float ItemScale
		{
			get { return _itemScale; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_itemScale = value;
			}
		}

		private float _rowSpacing;
		public float RowSpacing
		{
			get { return _rowSpacing; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_rowSpacing = value;
			}
		}

		private float _toNearestMultiplier;
		public float ToNearestMultiplier
		{
			get { return _toNearestMultiplier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_toNearestMultiplier = value;
			}
		}

		private float _valueToValueMultiplier;
		public float ValueToValueMultiplier
		{
			get { return _valueToValueMultiplier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_valueToValueMultiplier = value;
			}
		}

		private float _throwMultiplier;
		public float ThrowMultiplier
		{
			get { return _throwMultiplier; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_throwMultiplier = value;
			}
		}

		/// <summary>
		/// The constructor parameter is indexIncrement and defaults to 1.
		/// </summary>
		private int _indexIncrements;
		public int IndexIncrements
		{
			get { return _indexIncrements; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_indexIncrements = value;
			}
		}

		private bool _looped;
		public bool Looped
		{
			get { return _looped; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_looped = value;
			}
		}

		/// <summary>
		/// No constructor takes this, so it starts false and can only be turned on through the
		/// setter.
		/// </summary>
		private bool _useElasticBounds;
		public bool UseElasticBounds
		{
			get { return _useElasticBounds; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_useElasticBounds = value;
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Each argument is stored as given, with no validation. For example, listBounds (0, 0,
		/// 300, 600) with viewBounds left null gives view bounds of (0, 0, 300, 600), an item scale
		/// of 1 and a throw multiplier of 0.75.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ListSettings(IListStrategy strategy, Type itemType, Rectangle listBounds, Rectangle? viewBounds = null,
			float itemScale = 1, int indexIncrement = 1, float rowSpacing = 0, float columnSpacing = 0, bool looped = false,
			float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f,
			float elasticBoundsDistance = 20)
		{
			_strategy = strategy;
			_itemType = itemType;
			_listBounds = listBounds;
			// Without view bounds the list shows the area of its list bounds.
			_viewBounds = viewBounds ?? listBounds;
			_itemScale = itemScale;
			_indexIncrements = indexIncrement;
			_rowSpacing = rowSpacing;
			_columnSpacing = columnSpacing;
			_looped = looped;
			_toNearestMultiplier = toNearestMultiplier;
			_valueToValueMultiplier = valueToValueMultiplier;
			_throwMultiplier = throwMultiplier;
			_elasticBoundsDistance = elasticBoundsDistance;
		}

		/// <summary>
		/// The same settings with the strategy of the kind named: a new TopAlignedList for
		/// Vertical, LeftAlignedList for Horizontal, HorizontalCenteredList for HorizontalCentered
		/// (none for Grid, which no strategy lays).
		/// </summary>
		public ListSettings(Type itemType, ListStrategies strategy, Rectangle listBounds, Rectangle? viewBounds = null,
			float itemScale = 1, int indexIncrement = 1, float rowSpacing = 0, float columnSpacing = 0, bool looped = false,
			float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f,
			float elasticBoundsDistance = 20)
			: this(StrategyOf(strategy), itemType, listBounds, viewBounds, itemScale, indexIncrement, rowSpacing, columnSpacing, looped,
				toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
		{
		}

		/// <summary>
		/// Each call creates a new strategy object, so two settings built from the same enum value
		/// never share one instance.
		/// </summary>
		private static IListStrategy StrategyOf(ListStrategies strategy)
		{
			switch (strategy)
			{
				case ListStrategies.Vertical:
					return new TopAlignedList();
				case ListStrategies.Horizontal:
					return new LeftAlignedList();
				case ListStrategies.HorizontalCentered:
					return new HorizontalCenteredList();
				default:
					// Grid, and any value not listed above, ends up with no strategy.
					return null;
			}
		}

		/// <summary>
		/// Settings to fill in member by member: no strategy nor item type yet, empty bounds.
		/// </summary>
		public ListSettings() : this(null, null, new Rectangle())
		{
		}

		#endregion
	}
}
