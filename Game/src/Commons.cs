/*
 * Base types for inventory items. PropertyChanger implements INotifyPropertyChanged and gives
 * subclasses a protected OnPropertyChanged that takes a property name. InventoryInstance extends
 * it with the state its subclasses share (new flag, instance number, star, level, unique id) and
 * an abstract Clone that each subclass must supply. Both classes are abstract, so only subclasses
 * are ever created.
 */
using Ixtarex.Aspects;
using Ixtarex.Util;
using System;
using System.Runtime.CompilerServices;

using System.ComponentModel;
using Ixtarex.Templates;

namespace Game
{
	public abstract class PropertyChanger : INotifyPropertyChanged
	{
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public event PropertyChangedEventHandler PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged(string propertyName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void Any_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected PropertyChanger()
		{
		}
	}

	public abstract class InventoryInstance : PropertyChanger, ICloneable, IUnique
	{
		/// <summary>
		/// These are two reserved negative instance numbers. The Instance setter does not check
		/// values, so code that stores or tests for them should use these constants.
		/// </summary>
		public const int UNASSIGNED_INSTANCE = -1;
		public const int FRIEND_INSTANCE = -2;

		/// <summary>
		/// Backing fields of IsNew, Instance, Star and Level. Their accessors read and write them
		/// directly, with no range check and without calling OnPropertyChanged.
		/// </summary>
		bool isNew;
		int instance;
		int star;
		int level;

		/// <summary>
		/// Returns InventoryInstance rather than object, so callers get a typed copy. Each subclass
		/// decides which of its own fields the copy shares with the original.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract InventoryInstance Clone();

		public int UniqueID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public int DisplayStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[TemplateIgnore(true)]
		public bool IsNew
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isNew; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isNew = value; }
		}

		[TemplateIgnore(true)]
		public Ixtarex.Engine.World aWorld
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		protected PlayerProfileComponent Profile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public int Instance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return instance; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { instance = value; }
		}

		public int Star
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return star; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { star = value; }
		}

		public int Level
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return level; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { level = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearNew()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected InventoryInstance()
		{
		}
	}
}
