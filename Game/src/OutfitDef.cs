/*
 * Packs an outfit's per-element levels into one int, five bits per element, and reads or writes a
 * single element's field without touching the others. The all-ones five-bit value, LOCKED, is the
 * value GetLevel reports for a locked element.
 */
using System;
using System.Diagnostics;
using Ixtarex.Sequences;

namespace Game
{
    [DebuggerDisplay("{OutfitID}: Fire = {GetLevel(Element.Fire)}; Water = {GetLevel(Element.Water)}; Nature = {GetLevel(Element.Nature)}; Light = {GetLevel(Element.Light)}; Dark = {GetLevel(Element.Dark)}; Neutral = {GetLevel(Element.Neutral)}")]
    public class OutfitDef
    {
        public const byte LOCKED = 0x1f;
        private string outfitID;
        private int levels;

        public string OutfitID
        {
            get { return outfitID; }
            set { outfitID = value; }
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any code that names this setter fails to
        /// compile. Only a serializer that sets it without naming it in code can load the packed
        /// value.
        /// </summary>
        [Obsolete("Used for serialization only, use GetLevel/SetLevel instead.", true)]
        public int Levels
        {
            set { levels = value; }
        }

        const int NumberOfBitsPerElement = 5;

        /// <summary>
        /// (32 - 1) - 1 = 30, one below LOCKED, so SetLevel's clamp can't store 31 from a level of
        /// 31 or more.
        /// </summary>
        static readonly int MaxLevel = ((1 << NumberOfBitsPerElement) - 1) - 1;

        internal void SetLevel(Element element, int level)
        {
            int shift = (int)element * NumberOfBitsPerElement;
            // Clears the element's five bits, then ORs in the clamped level. For example, an
            // element with value 2 gives shift 10 and bits 10 to 14. A level of 40 is stored as
            // 30. A negative level keeps only its low five bits, so -1 is stored as 31.
            levels = (levels & ~(LOCKED << shift)) | ((System.Math.Min(level, MaxLevel) & LOCKED) << shift);
        }

        /// <summary>
        /// The outfit's level for that element: its five bits of the packed levels (LOCKED when locked).
        /// </summary>
        public int GetLevel(Element element)
        {
            return (levels >> (NumberOfBitsPerElement * (int)element)) & LOCKED;
        }
    }
}
