/*
 * Tests the reflection helpers. PropertyReference chains write through a struct member back to its
 * holder, go through IFastAccess tokens, or set members by name with conversion. The tests also
 * cover the field and property info wrappers, TypeID equality for generic types, attribute lookup,
 * and anonymous type detection.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Xunit;

namespace Tests.Util
{
    public class ReflectionTests
    {
        struct Point
        {
            public int X;
        }

        class Holder
        {
            public Point Position;
            public string Title { get; set; }
            public IList<string> Names { get; set; }
            public int? Count;
        }

        class Fast : IFastAccess
        {
            /// <summary>
            /// Maps the member name Speed to token 3; SetFastValue and GetFastValue switch on that
            /// token, and FastSets counts calls so the test can tell the token path was taken.
            /// </summary>
            static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int> { { new FastTokenKey("Speed"), 3 } };

            [Serialize]
            public float Speed;
            public int FastSets;

            public void SetFastValue(int token, int level, object value)
            {
                FastSets++;
                if (token == 3)
                    Speed = (float)value;
            }

            public object GetFastValue(int token, int level)
            {
                return token == 3 ? (object)Speed : null;
            }
        }

        [Fact]
        public void MemberOfAStructIsSetAndReadByPath()
        {
            var holder = new Holder();
            var position = new PropertyReference(holder, typeof(Holder).GetField("Position"));
            // The X reference takes position as its parent, so setting it changes X in the
            // Position struct held by holder. FullName joins the names as "Position.X".
            var x = new PropertyReference(typeof(Point), typeof(Point).GetField("X"), null, position);

            x.SetValue(7);

            Assert.Equal(7, holder.Position.X);
            Assert.Equal(7, x.Value);
            Assert.Equal("Position.X", x.FullName);
        }

        [Fact]
        public void SerializedMemberOfAFastAccessTypeGoesThroughItsToken()
        {
            var fast = new Fast();
            var speed = new PropertyReference(fast, typeof(Fast).GetField("Speed"));

            // One SetLocalValue must lead to exactly one SetFastValue call, and Value then reads
            // 1.5 back.
            speed.SetLocalValue(fast, 1.5f);

            Assert.True(speed.IsFast);
            Assert.Equal(1, fast.FastSets);
            Assert.Equal(1.5f, speed.Value);
        }

        [Fact]
        public void CachedReferenceSetsByNameConvertingTheValue()
        {
            var holder = new Holder();

            var names = new List<string> { "a" };

            // The int 12 becomes the string "12" for Title, and the long 5 becomes an int for the
            // int? Count.
            PropertyReference.SetLocalValue(holder, "Title", 12);
            // A value the member's type takes is set as it is; a nullable takes its underlying type.
            PropertyReference.SetLocalValue(holder, "Names", names);
            PropertyReference.SetLocalValue(holder, "Count", 5L);

            Assert.Equal("12", holder.Title);
            Assert.Same(names, holder.Names);
            Assert.Equal(5, holder.Count);
        }

        [Fact]
        public void FieldsAndPropertiesAreSetAndReadThroughTheirInfos()
        {
            var holder = new Holder();
            // Keyed by member name, so no two members of Holder may share a name. Position is a
            // struct, so GetValue returns a boxed copy that is cast before reading X.
            var members = typeof(Holder).GetAllFieldsOrProperties().ToDictionary(m => m.Name);

            members["Title"].SetValue(holder, "a");
            members["Position"].SetValue(holder, new Point { X = 2 });

            Assert.True(members["Title"].IsProperty);
            Assert.True(members["Position"].IsField);
            Assert.Equal("a", members["Title"].GetValue(holder));
            Assert.Equal(2, ((Point)members["Position"].GetValue(holder)).X);
        }

        [Fact]
        public void TypeIDsOfConstructedTypesShareTheDefinitionValueAndDifferByArguments()
        {
            var ints = TypeID.GetTypeID(typeof(List<int>));
            var strings = TypeID.GetTypeID(typeof(List<string>));

            Assert.True(ints == TypeID.GetTypeID(typeof(List<int>)));
            Assert.True(ints != strings);
            // Value is the same number for List<int> and List<>, so Value alone does not tell
            // constructed types apart; == and != still separate List<int> from List<string>.
            Assert.Equal(TypeID.GetTypeID(typeof(List<>)).Value, ints.Value);
            Assert.True(ints.IsConstructedGenericType);
        }

        [Fact]
        public void AttributesAreFoundOnLoadedTypes()
        {
            // Untagged derives from Tagged, yet HasAttribute is expected to be false for it, so an
            // attribute on a base class is not counted.
            Assert.True(typeof(Tagged).HasAttribute<TagAttribute>());
            Assert.False(typeof(Untagged).HasAttribute<TagAttribute>());
            // AttributeExists and AppDomainTypes look through the loaded types, so the nested test
            // types must be found among them.
            Assert.True(MoreReflection.AttributeExists<TagAttribute>());
            Assert.Contains(typeof(Tagged), MoreReflection.AppDomainTypes());
        }

        [Fact]
        public void AnAnonymousTypeIsKnownAsOne()
        {
            Assert.True(new { Name = "a" }.GetType().IsAnonymousType());
            Assert.False(typeof(Tagged).IsAnonymousType());
        }

        class TagAttribute : System.Attribute { }
        [Tag] class Tagged { }
        class Untagged : Tagged { }
    }
}
