using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The localised part of the sounds an emitter plays: speech (voice lines, one recording a
	/// language) or music and effects (the same in every language).
	/// </summary>
	public enum SoundLocale
	{
		SoundLocaleMusicAndEffect,
		SoundLocaleSpeech
	}

	/// <summary>
	/// The localisation versions of the sound packs: Version is the one the loaded packs are of,
	/// speech the version that carries localised speech, musicAndEffect the one of music and
	/// effects alone (the default).
	/// </summary>
	public static class localeVersion
	{
		public const int musicAndEffect = 0;
		public const int speech = 1;

		public static int Version = musicAndEffect;
	}
}
