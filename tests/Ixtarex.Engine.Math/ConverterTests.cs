/*
 * Exercises the vector type converter through a small derived converter for Vector3. It checks
 * that a vector written as an invariant string reads back equal, and that a string with the wrong
 * count of values throws FormatException. It also checks that the converter exposes one property
 * per named component, in the given order.
 */
using System;
using System.ComponentModel;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine.Math
{
    public class ConverterTests
    {
        // The converter is built by derived converters that name their vector and its components.
        class Vector3Converter : VectorTypeConverter
        {
            /// <summary>
            /// The component names passed here set the property order the test expects: X, then Y,
            /// then Z.
            /// </summary>
            public Vector3Converter() : base(typeof(Vector3), new[] { "X", "Y", "Z" }) { }
        }

        [Fact]
        public void VectorRoundTripsThroughAString()
        {
            var converter = new Vector3Converter();

            var text = converter.ConvertToInvariantString(new Vector3(1.5f, -2, 3));
            var back = converter.ConvertFromInvariantString(text);

            // Components are joined by a comma and a space, and -2 is written with no fractional
            // part.
            Assert.Equal("1.5, -2, 3", text);
            Assert.Equal(new Vector3(1.5f, -2, 3), back);
        }

        [Fact]
        public void WrongNumberOfValuesIsAFormatError()
        {
            // Two values for a three-component vector must throw FormatException.
            Assert.Throws<FormatException>(() => new Vector3Converter().ConvertFromInvariantString("1, 2"));
        }

        [Fact]
        public void PropertiesReadTheComponents()
        {
            var properties = new Vector3Converter().GetProperties(new Vector3(1, 2, 3));

            Assert.Equal(new[] { "X", "Y", "Z" }, new[] { properties[0].Name, properties[1].Name, properties[2].Name });
            Assert.Equal(2f, properties["Y"].GetValue(new Vector3(1, 2, 3)));
        }
    }
}
