using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// The update handlers attached to each character (a lock, ...): a handler takes hold of its
	/// character when added and lets go when removed; handlers are found and removed by type and
	/// a filter on the handler.
	/// </summary>
	public static class AnimatorController
	{
		static readonly ConditionalWeakTable<CharacterComponent, List<CharacterUpdateHandler>> handlers = new ConditionalWeakTable<CharacterComponent, List<CharacterUpdateHandler>>();

		public static void AddHandler(CharacterComponent character, CharacterUpdateHandler handler)
		{
			handlers.GetOrCreateValue(character).Add(handler);
			handler.Added(character);
		}

		public static bool HasHandlerWithFilter(CharacterComponent character, Type type, Func<CharacterUpdateHandler, bool> filter)
		{
			List<CharacterUpdateHandler> list;
			return handlers.TryGetValue(character, out list) && list.Any(x => type.IsInstanceOfType(x) && filter(x));
		}

		public static void RemoveHandlerWithFilter(CharacterComponent character, Type type, Func<CharacterUpdateHandler, bool> filter)
		{
			List<CharacterUpdateHandler> list;
			if (!handlers.TryGetValue(character, out list))
				return;
			foreach (CharacterUpdateHandler handler in list.Where(x => type.IsInstanceOfType(x) && filter(x)).ToList())
			{
				list.Remove(handler);
				handler.Removed(character);
			}
		}
	}

	/// <summary>
	/// A handler attached to a character through AnimatorController.
	/// </summary>
	public abstract class CharacterUpdateHandler
	{
		protected internal abstract void Added(CharacterComponent character);

		protected internal abstract void Removed(CharacterComponent character);
	}

	/// <summary>
	/// A character's lock by a gameplay component: the character is locked (and made invulnerable
	/// when asked) while the handler is attached, and set free again (and vulnerable, if the lock
	/// made it invulnerable) when it is removed. Forcing the idle animation is the animator's.
	/// </summary>
	public class LockCharacterUpdateHandler : CharacterUpdateHandler
	{
		readonly bool setInvulnerable;

		public GameplayComponent LockedComponent { get; private set; }

		public LockCharacterUpdateHandler(GameplayComponent lockedComponent, bool setInvulnerable, bool forceIdle)
		{
			LockedComponent = lockedComponent;
			this.setInvulnerable = setInvulnerable;
		}

		protected internal override void Added(CharacterComponent character)
		{
			character.Locked = true;
			if (setInvulnerable)
				character.IsInvulnerable = true;
		}

		protected internal override void Removed(CharacterComponent character)
		{
			character.Locked = false;
			if (setInvulnerable)
				character.IsInvulnerable = false;
		}
	}
}
