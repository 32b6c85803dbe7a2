using Ixtarex.Util;

namespace Game
{
	internal class FactionChangedEventArgs : RoutedEventArgs
	{
		public readonly CharacterComponent Character;

		public FactionChangedEventArgs(CharacterComponent character)
		{
			Character = character;
		}
	}
}
