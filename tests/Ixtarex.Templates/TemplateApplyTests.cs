/*
 * Tests the template system. A TObject tree of named TValue, TArray and TObject nodes is applied
 * to plain objects, written back from them with TObject.From, and used to create them with
 * TemplateActivator.Create. It also goes through converters, type resolvers and an error handler.
 * Hero implements ITemplatable, so it keeps its template, converter, layer and override set; the
 * other types are plain classes that the activator fills by member name. TemplateActivator's
 * converters and ErrorHandler are static, so tests that set ErrorHandler put it back to null in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Templates;
using Xunit;

namespace Tests.Templates
{
	public enum Element
	{
		None,
		Fire,
		Water,
	}

	public class Weapon
	{
		public int Damage { get; set; }
	}

	public class Sword : Weapon
	{
		public string Edge { get; set; }
	}

	public class Hero : ITemplatable
	{
		/// <summary>
		/// Names of members set on the instance itself. SetTemplateOverride adds or removes them,
		/// and Overrides exposes the set.
		/// </summary>
		private HashSet<TName> overrides = new HashSet<TName>();

		public string Name { get; set; }
		/// <summary>
		/// A field rather than a property, which shows that applying also reaches public fields.
		/// </summary>
		public int Level;
		public double Speed { get; set; }
		public Element Element { get; set; }
		public List<string> Tags { get; set; }
		public int[] Slots { get; set; }
		public Dictionary<string, int> Stats { get; set; }
		public Sword Weapon { get; set; }
		/// <summary>
		/// Members marked this way are neither set from a template nor written back.
		/// </summary>
		[TemplateIgnore]
		public string Secret { get; set; }

		[TemplateIgnore]
		public TObject DefaultTemplate { get { return null; } }
		[TemplateIgnore]
		public TObject Template { get; set; }
		[TemplateIgnore]
		public ITemplateConverter TemplateConverter { get; set; }
		[TemplateIgnore]
		public string TemplateLayer { get; set; }
		[TemplateIgnore]
		public IEnumerable<TName> Overrides { get { return overrides; } }

		public void SetTemplateOverride(TName name, bool value)
		{
			if (value)
				overrides.Add(name);
			else
				overrides.Remove(name);
		}

		public void SetTemplateChild(string name, ITemplatable child)
		{
		}
	}

	public class Scabbard
	{
		public string Colour;
		/// <summary>
		/// Write-only: a template can set Dye, but From cannot read it, so only Colour is written
		/// back.
		/// </summary>
		public string Dye { set { Colour = value; } }
	}

	public class Rgb
	{
		public int Value;
	}

	public class Banner
	{
		public Rgb Colour { get; set; }
	}

	public class Armoury
	{
		public Sword Spare { get; set; }
		public List<Sword> Racked { get; set; }
		public Hero Hero { get; set; }
	}

	/// <summary>
	/// Writes a colour as "#rrggbb" and reads it back.
	/// </summary>
	public class RgbConverter : ITemplateConverter
	{
		public bool CanConvert(Type type) { return type == typeof(Rgb); }

		/// <summary>
		/// Reads "#rrggbb" by dropping the leading character and parsing the rest as hex.
		/// </summary>
		public object Create(TNode node, Type type, TemplateContext context) { return new Rgb { Value = Convert.ToInt32(((string)node.Value).Substring(1), 16) }; }

		/// <summary>
		/// Writes the value as six lowercase hex digits after "#", padded with zeros.
		/// </summary>
		public TNode ToTemplate(object value) { return new TValue("#" + ((Rgb)value).Value.ToString("x6")); }
	}

	public class TemplateApplyTests
	{
		static TObject HeroTemplate()
		{
			// Speed and Level come only from the base template. Level is a long and must be
			// narrowed to the int field.
			var baseTemplate = new TObject(new TValue(new TName("Speed"), 2.5), new TValue(new TName("Level"), 3L));
			// The last child is a layer. It carries the reserved TNode.LayerName as its name and
			// Low as its layer name, and holds a Speed used when the hero's layer is Low.
			var template = new TObject(
				new TValue(new TName("Name"), "hero"),
				new TValue(new TName("Element"), "Fire"),
				new TArray(new TName("Tags"), new TValue("a"), new TValue("b")),
				new TArray(new TName("Slots"), new TValue(1L), new TValue(2L)),
				new TObject(new TName("Stats"), new TValue(new TName("hp"), 10L), new TValue(new TName("mp"), 4L)),
				new TObject(new TName("Weapon"), new TValue(new TName("Damage"), 7L), new TValue(new TName("Edge"), "sharp")),
				new TObject(TNode.LayerName, new TValue(new TName("Speed"), 1.0)) { LayerName = new TName("Low", TNameType.Layer) });

			// Through DeclaredBase, members missing from this template are taken from
			// baseTemplate.
			template.DeclaredBase = baseTemplate;

			return template;
		}

		[Fact]
		public void TemplateAppliedSetsMembersAndWritesBack()
		{
			var template = HeroTemplate();
			var hero = new Hero();

			// Applying converts each node to its member's type. "Fire" becomes Element.Fire and
			// the long 3 becomes the int 3. Arrays become a List and an int[], Stats becomes a
			// dictionary, and Weapon becomes a new Sword.
			template.ApplyTo(hero);

			Assert.Equal("hero", hero.Name);
			Assert.Equal(3, hero.Level);
			Assert.Equal(2.5, hero.Speed);
			Assert.Equal(Element.Fire, hero.Element);
			Assert.Equal(new[] { "a", "b" }, hero.Tags);
			Assert.Equal(new[] { 1, 2 }, hero.Slots);
			Assert.Equal(new Dictionary<string, int> { ["hp"] = 10, ["mp"] = 4 }, hero.Stats);
			Assert.Equal(7, hero.Weapon.Damage);
			Assert.Equal("sharp", hero.Weapon.Edge);
			Assert.Same(template, hero.Template);
			Assert.NotNull(hero.TemplateConverter);

			// The instance written back gives the template's values.
			var written = (TObject)TObject.From(hero);

			Assert.Equal(typeof(Hero).FullName, written.DeclaredType);
			// Comparing as strings lets a long match an int and the text "Fire" match the enum
			// value written back.
			foreach (var member in template.ExtendsNodes(null).Where(n => n is TValue))
			{
				Assert.Equal(Convert.ToString(member.Value), Convert.ToString(written[member.Name].Value));
			}
			Assert.Equal(new object[] { "a", "b" }, written[new TName("Tags")].Select(n => n.Value));
			// Dictionary values are written back as int, not as the long the template held.
			Assert.Equal(new object[] { 10, 4 }, written[new TName("Stats")].Select(n => n.Value));
			Assert.Equal(7, written[new TName("Weapon")][new TName("Damage")].Value);
			// Secret carries TemplateIgnore, so it is absent from the written object.
			Assert.Null(written[new TName("Secret")]);

			// And applied to another instance, it gives the same object.
			var copy = new Hero();

			// Applying the written object to a fresh Hero gives an equal dictionary and a Sword
			// with the same edge.
			written.ApplyTo(copy);
			Assert.Equal(hero.Stats, copy.Stats);
			Assert.Equal("sharp", copy.Weapon.Edge);
		}

		[Fact]
		public void AConverterAddedForATypeWritesAndReadsItsMembers()
		{
			// AddConverter is static, so RgbConverter stays registered for the rest of the test
			// run.
			TemplateActivator.AddConverter(new RgbConverter());

			var written = (TObject)TObject.From(new Banner { Colour = new Rgb { Value = 0xff8000 } });
			var read = (Banner)TemplateActivator.Create(written, typeof(Banner));

			// 0xff8000 is written as "#ff8000" by the converter and parsed back to the same
			// integer.
			Assert.Equal("#ff8000", written[new TName("Colour")].Value);
			Assert.Equal(0xff8000, read.Colour.Value);
		}

		[Fact]
		public void AWriteOnlyPropertyIsSetFromATemplateAndNotWrittenBack()
		{
			var scabbard = (Scabbard)TemplateActivator.Create(new TObject(new TValue(new TName("Dye"), "red")), typeof(Scabbard));
			var written = (TObject)TObject.From(scabbard);

			Assert.Equal("red", scabbard.Colour);
			// The write-only Dye is not written back; its value shows up under Colour, the field
			// it set.
			Assert.Null(written[new TName("Dye")]);
			Assert.Equal("red", written[new TName("Colour")].Value);
		}

		[Fact]
		public void LayerReplacesTheTemplatesMembers()
		{
			var hero = new Hero();

			// The layer is set before applying, so the Low layer's Speed of 1.0 replaces the
			// base's 2.5.
			hero.SetTemplateLayer("Low");
			HeroTemplate().ApplyTo(hero);

			Assert.Equal(1.0, hero.Speed);
		}

		[Fact]
		public void PropertySetOnInstanceSurvivesUntilReset()
		{
			var hero = new Hero();
			var template = HeroTemplate();

			template.ApplyTo(hero);
			// SetPropertyValue marks Speed as overridden and puts a new template in front of the
			// applied one, with the original as its Base.
			hero.SetPropertyValue("Speed", 9.0);

			Assert.Equal(9.0, hero.Speed);
			Assert.Contains(new TName("Speed"), hero.Overrides);
			Assert.Same(template, hero.Template.Base);

			// Reapplying the hero's own template keeps the overridden 9.0.
			hero.Template.ApplyTo(hero);
			Assert.Equal(9.0, hero.Speed);

			// ResetProperty drops the override, and Speed falls back to 2.5 from the base
			// template.
			hero.ResetProperty("Speed");
			Assert.Equal(2.5, hero.Speed);
			Assert.DoesNotContain(new TName("Speed"), hero.Overrides);

			// UnbindTemplate clears Template but keeps the values already applied.
			hero.UnbindTemplate();
			Assert.Null(hero.Template);
			Assert.Equal("hero", hero.Name);
		}

		[Fact]
		public void TypeNamesResolveThroughResolvers()
		{
			var context = new TemplateContext();

			// The resolver maps the short name Sword to its type, so DeclaredType can use that
			// name.
			context.AddTypeResolver(new DictionaryTemplateTypeResolver(new Dictionary<string, Type> { ["Sword"] = typeof(Sword) }));

			var node = new TObject(new TValue(new TName("Damage"), 4L), new TValue(new TName("Edge"), "dull"));
			node.DeclaredType = "Sword";

			// The declared Sword is made in place of the asked-for Weapon, a type it derives from.
			var weapon = TemplateActivator.Create(node, typeof(Weapon), context);

			Assert.IsType<Sword>(weapon);
			Assert.Equal("dull", ((Sword)weapon).Edge);

			// Resolves names within the Tests.Templates namespace of the test assembly. A type
			// outside it, such as string, gets no name.
			var resolver = new DefaultTemplateTypeResolver(typeof(Hero).Assembly, "Tests.Templates");

			Assert.Equal(typeof(Sword), resolver.ResolveType("Sword"));
			Assert.Equal("Sword", resolver.GetTypeName(typeof(Sword)));
			Assert.Null(resolver.GetTypeName(typeof(string)));
		}

		class RecordingErrorHandler : ITemplateErrorHandler
		{
			public List<string> Errors = new List<string>();

			public void OnNodeTypeNotFound(TNode node) { Errors.Add("type " + node.DeclaredType); }

			public void OnPropertyNotFound(object instance, TName name) { Errors.Add("property " + name.Name); }

			public void OnReferenceNotFound(string referencePath) { Errors.Add("reference " + referencePath); }
		}

		[Fact]
		public void UnknownMembersAndTypesGoToTheErrorHandler()
		{
			var handler = new RecordingErrorHandler();
			// Hero has no member called Unknown, and Secret is ignored. Both go to the handler,
			// and neither stops Name from being set.
			var template = new TObject(new TValue(new TName("Name"), "x"), new TValue(new TName("Unknown"), 1L), new TValue(new TName("Secret"), "s"));
			var weapon = new TObject(new TValue(new TName("Damage"), 1L));
			weapon.DeclaredType = "No.Such.Type";

			TemplateActivator.ErrorHandler = handler;
			try
			{
				var hero = new Hero();

				template.ApplyTo(hero);
				// The declared type cannot be resolved, so the handler is told and a plain Weapon,
				// the asked-for type, is made.
				var created = TemplateActivator.Create(weapon, typeof(Weapon));

				Assert.Equal("x", hero.Name);
				Assert.Null(hero.Secret);
				Assert.IsType<Weapon>(created);
				// Errors arrive in the order met: the two properties while applying, then the type
				// while creating.
				Assert.Equal(new[] { "property Unknown", "property Secret", "type No.Such.Type" }, handler.Errors);
			}
			finally
			{
				TemplateActivator.ErrorHandler = null;
			}
		}

		[Fact]
		public void AMemberNamingAnotherObjectOfTheTemplateIsSetOnceTheTemplateIsMade()
		{
			var handler = new RecordingErrorHandler();
			// The spare names the hero's weapon, made after it, by its path from the template's root.
			var template = new TObject(new TValue(new TName("Spare"), "Hero/Weapon"),
				new TArray(new TName("Racked"), new TValue("Hero/Weapon"), new TValue("Hero/Shield")),
				new TObject(new TName("Hero"), new TObject(new TName("Weapon"), new TValue(new TName("Edge"), "sharp"))));

			TemplateActivator.ErrorHandler = handler;
			try
			{
				// The paths are resolved once the whole tree is built. So Spare gets the very
				// Sword instance made for Hero.Weapon, even though Hero comes after it.
				var armoury = (Armoury)TemplateActivator.Create(template, typeof(Armoury));

				Assert.Equal("sharp", armoury.Spare.Edge);
				Assert.Same(armoury.Hero.Weapon, armoury.Spare);
				// A path with nothing at its end leaves a null in the list and is reported to the
				// handler once.
				Assert.Equal(new[] { armoury.Hero.Weapon, null }, armoury.Racked);
				Assert.Equal(new[] { "reference Hero/Shield" }, handler.Errors);
			}
			finally
			{
				TemplateActivator.ErrorHandler = null;
			}
		}
	}
}
