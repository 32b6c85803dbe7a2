using System;
using CharClass = Game.CharacterComponent.CharClass;

namespace UserInterface.Utilities
{
    /// <summary>
    /// The integers a leaderboard's extra data names champion classes by (Game.CharacterComponent.CharClass).
    /// </summary>
    public static class IntegerExtension
    {
        /// <summary>
        /// Whether the text names a champion class (by its name or its number): the class's value.
        /// </summary>
        public static bool GetEnumValue(string text, out int value)
        {
            value = 0;
            CharClass charClass;
            if (string.IsNullOrEmpty(text) || !Enum.TryParse(text, true, out charClass) || !Enum.IsDefined(typeof(CharClass), charClass) || charClass == CharClass.Invalid)
                return false;
            value = (int)charClass;
            return true;
        }

        /// <summary>
        /// The name of the champion class of that value, capitalized as declared or in upper case.
        /// </summary>
        public static string GetSimpleString(int value, bool capitalized, bool upperCase)
        {
            string name = ((CharClass)value).ToString();
            if (upperCase)
                return name.ToUpperInvariant();
            return capitalized ? name : name.ToLowerInvariant();
        }
    }
}
