/*
 * Stores font settings for the editor and fills the shared name tables on Menu that its own and
 * its nested structs' properties return for their Choice attributes. The static constructor runs
 * once, before the type is first used. It registers five font names in both font tables, then
 * every language code plus a wildcard entry. Because Add throws on a repeated key, those tables
 * must not already hold any of these names, or type initialization fails. The nested structs keep
 * editor values through write-only setters.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.Controls;

	[Component("Game Definition/Menu Configurator", true)]
	[KeepInHeadlessMode(true)]
	public class MenuConfiguratorComponent : Component
	{
		/// <summary>
		/// Pseudo-language entry standing for all languages. It maps to the code of LanguageInfo.Any.
		/// </summary>
		private static readonly string WILDCARD_STR = "**_ALL_LANGS_**";

		/// <summary>
		/// Both lists start empty. The setters replace them whole, and a null value is stored as
		/// is.
		/// </summary>
		private List<VirtualFont> virtualFonts = new List<VirtualFont>();
		private List<FontParam> fontParams = new List<FontParam>();

		/// <summary>
		/// Returns Menu's shared dictionary itself, so changes made through it are seen by every
		/// user of Menu.
		/// </summary>
		public static Dictionary<string, string> VirtualFontNames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Menu.VirtualFontNames; }
		}

		public static Dictionary<string, string> ConcreteFontNames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Menu.ConcreteFontNames; }
		}

		public List<VirtualFont> VirtualFonts
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { virtualFonts = value; }
		}
		
		public List<FontParam> FontParams // this list is left in place to prevent failure when loading older content
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { fontParams = value; }
		}

		public static Dictionary<string, string> LanguagesNames
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Menu.LanguagesNames; }
		}

		public struct FontParam
		{
			private bool m_enableEffects;
			private float m_ascent;
			private float m_descent;
			private float m_height;
			private float m_size;
			private string m_name;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Apply() { }

			[TemplateIgnore(true)]
			public Dictionary<string, string> VirtualFontNames_Values
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return Menu.VirtualFontNames; }
			}

			/// <summary>
			/// The choices for Name come from the virtual font table, which the static constructor
			/// fills.
			/// </summary>
			[Choice("VirtualFontNames_Values")]
			public string Name
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { m_name = value; }
			}

			public bool DisableEffects
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { m_enableEffects = value; }
			}

			public float Ascent
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { m_ascent = value; }
			}

			public float Size
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { m_size = value; }
			}

			public float Descent
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { m_descent = value; }
			}

			public float Height
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { m_height = value; }
			}
		}

		/// <summary>
		/// Min and Max are stored without checks, so a minimum above the maximum is kept.
		/// </summary>
		public struct ConcreteFont
		{
			private string lang;
			private int min;
			private int max;

			public Dictionary<string, string> LanguagesNames_Values
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return Menu.LanguagesNames; }
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Apply() { }
			
			[Choice("LanguagesNames_Values")]
			public string Language
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { lang = value; }
			}
			
			public int Min
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { min = value; }
			}

			public int Max
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { max = value; }
			}

			private string concreteName;

			public Dictionary<string, string> ConcreteFontNames_Values
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return Menu.ConcreteFontNames; }
			}

			[Choice("ConcreteFontNames_Values")]
			public string ConcreteName
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { concreteName = value; }
			}
		}

		/// <summary>
		/// As a struct field, concreteFonts is null until ConcreteFonts is set.
		/// </summary>
		public struct VirtualFont
		{
			private string virtualName;
			private List<ConcreteFont> concreteFonts;

			[TemplateIgnore(true)]
			public Dictionary<string, string> FontNames_Values
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return Menu.VirtualFontNames; }
			}

			[Choice("FontNames_Values")]
			public string VirtualName
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { virtualName = value; }
			}

			public List<ConcreteFont> ConcreteFonts
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set { concreteFonts = value; }
			}
		}

		/// <summary>
		/// The fixed buffer keeps a 256-byte name inline, so the struct has a constant size and the
		/// name must fit in 256 bytes.
		/// </summary>
		private unsafe struct FontParamsMarshall
		{
			public fixed byte concreteFontName[256];
			public float height;
			public float ascent;
			public float descent;
			public float size;
			public bool disableEffects;
		}

		/// <summary>
		/// MenuConfiguratorComponent - Default Constructor
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MenuConfiguratorComponent()
		{

		}

		static MenuConfiguratorComponent()
		{
			// The same five display names map to the same Menu.FontType values in both tables.
			Menu.VirtualFontNames.Add("Regular", Menu.FontType.FONT_REGULAR);
			Menu.VirtualFontNames.Add("Condensed", Menu.FontType.FONT_CONDENSED);
			Menu.VirtualFontNames.Add("Small", Menu.FontType.FONT_SMALL);
			Menu.VirtualFontNames.Add("Numbers", Menu.FontType.FONT_NUMBERS);
			Menu.VirtualFontNames.Add("Menus", Menu.FontType.FONT_MENUS);

			Menu.ConcreteFontNames.Add("Regular", Menu.FontType.FONT_REGULAR);
			Menu.ConcreteFontNames.Add("Condensed", Menu.FontType.FONT_CONDENSED);
			Menu.ConcreteFontNames.Add("Small", Menu.FontType.FONT_SMALL);
			Menu.ConcreteFontNames.Add("Numbers", Menu.FontType.FONT_NUMBERS);
			Menu.ConcreteFontNames.Add("Menus", Menu.FontType.FONT_MENUS);

			// Each language maps to its own code. Two languages with the same code would give the
			// same name twice and make Add throw.
			foreach (var v in LanguageInfo.Languages)
				Menu.LanguagesNames.Add(v.LanguageCode, v.LanguageCode);
			// Added after the loop. Its value is the code of LanguageInfo.Any rather than its own
			// key, unlike the entries above, which map each code to itself.
			Menu.LanguagesNames.Add(WILDCARD_STR, LanguageInfo.Any.LanguageCode);
		}
	}
}
