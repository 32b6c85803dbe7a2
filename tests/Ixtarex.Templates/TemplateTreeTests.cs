/*
 * Exercises the template tree: effective members merged from a declared base and named layers,
 * name rules on adding and renaming, array item naming, removal and deep copy. ExtendsNodes(null)
 * gives the object's own members over the base ones. ExtendsNodes with a layer name also lets that
 * layer's members replace both.
 */
using System;
using System.Linq;
using Ixtarex.Templates;
using Xunit;

namespace Tests.Templates
{
	public class TemplateTreeTests
	{
		[Fact]
		public void ObjectWithBaseAndLayerGivesEffectiveMembers()
		{
			var baseTemplate = new TObject(
				new TValue(new TName("Speed"), 3.5),
				new TValue(new TName("Name"), "base"));
			var low = new TObject(TNode.LayerName, new TValue(new TName("Speed"), 1.0)) { LayerName = new TName("Low", TNameType.Layer) };
			// The own Name "hero" wins over the base's "base"; Speed comes from the base, or from
			// the Low layer when that layer is asked for, giving ["hero", 3.5] and ["hero", 1.0].
			var template = new TObject(new TValue(new TName("Name"), "hero"), low) { DeclaredBase = baseTemplate };

			template.SetAnnotation("author", "me");

			Assert.Same(baseTemplate, template.Base);
			Assert.Equal("me", template.GetAnnotation("author"));
			Assert.Equal(new object[] { "hero", 3.5 }, template.ExtendsNodes(null).Select(n => n.Value));
			Assert.Equal(new object[] { "hero", 1.0 }, template.ExtendsNodes("Low").Select(n => n.Value));

			// An edit of the base reaches the derived template.
			baseTemplate[new TName("Level")] = new TValue(7);
			// ExtendsNodes runs after Level was added to the base, so it must read the base at
			// call time rather than a copy taken when DeclaredBase was set.
			Assert.Equal(7, template.ExtendsNodes(null).Single(n => n.Name.Name == "Level").Value);
		}

		[Fact]
		public void BaseHoldingAnUnnamedObjectIsTakenWithoutRecursion()
		{
			// The base holds a single unnamed child object; ExtendsNodes is expected to return it
			// as one node, and the child's own Base stays null.
			var baseTemplate = new TObject(new TObject(new TValue(new TName("x"), 1)));
			var template = new TObject { DeclaredBase = baseTemplate };

			Assert.Single(template.ExtendsNodes(null));
			Assert.Null(baseTemplate.Single().Base);
		}

		[Fact]
		public void AddingAnExistingNameThrowsButLayersMayRepeat()
		{
			var template = new TObject(new TValue(new TName("Speed"), 1));

			// A duplicate member name throws InvalidOperationException whose message carries
			// E0300. Objects named TNode.LayerName are exempt, so two of them can be added and the
			// count reaches 3.
			var error = Assert.Throws<InvalidOperationException>(() => template.Add(new TValue(new TName("Speed"), 2)));
			Assert.Contains("E0300", error.Message);

			template.Add(new TObject(TNode.LayerName));
			template.Add(new TObject(TNode.LayerName));
			Assert.Equal(3, template.Count);
		}

		[Fact]
		public void ArrayNamesItemsByIndexAndRefusesMembers()
		{
			var array = new TArray(new TName("Tags"), new TValue("a"), new TValue("b"));
			var root = new TObject(new TName("r"), array);

			// Array items take their index as name, so the last item's Path is just "1", while the
			// array's own Path joins the parent names with a dot. Adding a named member is refused
			// and leaves the count at 2.
			Assert.Equal(new[] { "0", "1" }, array.Select(n => n.Name.Name));
			Assert.Equal("1", array.Last().Path);
			Assert.Equal("r.Tags", array.Path);
			Assert.Throws<ArgumentException>(() => array.Add(new TValue(new TName("Speed"), 1)));
			Assert.Equal(2, array.Count);
		}

		[Fact]
		public void RenamingChecksSiblingsAndRemovingDetaches()
		{
			var speed = new TValue(new TName("Speed"), 1);
			var template = new TObject(speed, new TValue(new TName("Level"), 2));

			// Renaming to a sibling's name is refused. A successful rename is seen by the parent's
			// lookup, and RemoveSelf clears Parent, drops the lookup entry and lowers Count.
			Assert.Throws<InvalidOperationException>(() => speed.Name = new TName("Level"));

			speed.Name = new TName("Pace");
			Assert.Same(speed, template[new TName("Pace")]);

			speed.RemoveSelf();
			Assert.Null(speed.Parent);
			Assert.Null(template[new TName("Pace")]);
			Assert.Equal(1, template.Count);
		}

		[Fact]
		public void CopyIsDetachedAndDeep()
		{
			var inner = new TObject(new TName("Weapon"), new TValue(new TName("Damage"), 5));
			var template = new TObject(inner);
			// Copy gives a root with no parent, and setting Damage to 9 in the copy leaves the
			// original nested value at 5, so nested objects are copied too.
			var copy = (TObject)template.Copy();

			((TValue)copy[new TName("Weapon")][new TName("Damage")]).SetValue(9);

			Assert.Null(copy.Parent);
			Assert.Equal(5, inner[new TName("Damage")].Value);
			Assert.Equal(9, copy[new TName("Weapon")][new TName("Damage")].Value);
		}
	}
}
