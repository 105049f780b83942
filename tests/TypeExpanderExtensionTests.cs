/*
 * Xunit facts pin down the jSLCore extension methods. They cover dotted property paths on an
 * Outer/Inner graph, and CastOrConvert to Visibility, to a type with a custom TypeConverter, to
 * enums, to nullables and from byte arrays. They also check time formatting and collection copies.
 * Each fact builds its own objects, so no state is shared between facts.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using jSLCore.Client.Utility;
using jSLCore.Utility.Extensions;
using Xunit;

namespace jSLCore.Tests
{
    public class Inner { public string B { get; set; } }
    public class Outer { public Inner A { get; set; } }

    public enum Color { Red, Green }

    /// <summary>
    /// The attribute ties Code to CodeConverter, which is why converting "7" to Code yields "#7".
    /// </summary>
    [TypeConverter(typeof(CodeConverter))]
    public class Code { public string Value { get; set; } }

    public class CodeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The "#" prefix shows the value came through this converter, so "7" becomes "#7".
            return new Code { Value = "#" + value };
        }
    }

    public class TypeExpanderExtensionTests
    {
        /// <summary>
        /// A new graph per call keeps the SetProperty fact's change from reaching other facts.
        /// </summary>
        private static Outer Graph()
        {
            return new Outer { A = new Inner { B = "b" } };
        }

        [Fact]
        public void GetProperty_ReadsAlongPath()
        {
            Outer graph = Graph();
            Assert.Equal("b", graph.GetProperty("A.B"));
            Assert.Equal("b", graph.GetProperty<string>("A.B"));
            // An empty path returns the object itself.
            Assert.Same(graph, graph.GetProperty(""));
            // A missing member throws NotImplementedException on read, while GetPropertyOrNull
            // gives null instead.
            Assert.Throws<NotImplementedException>(() => graph.GetProperty("A.X"));
            Assert.Null(graph.GetPropertyOrNull("A.X"));
        }

        [Fact]
        public void HasProperty_ChecksEachSegment()
        {
            Assert.True(Graph().HasProperty("A.B"));
            Assert.False(Graph().HasProperty("A.X"));
            // A is null on a bare Outer, and HasProperty answers false rather than throwing.
            Assert.False(new Outer().HasProperty("A.B"));
        }

        [Fact]
        public void SetProperty_SetsLastSegment()
        {
            Outer graph = Graph();
            graph.SetProperty("A.B", "c");
            Assert.Equal("c", graph.A.B);
            // An unknown last segment on write throws the same exception type as on read.
            Assert.Throws<NotImplementedException>(() => graph.SetProperty("A.X", "c"));
        }

        [Fact]
        public void CastOrConvert_Visibility_Converter_AndSameType()
        {
            Assert.Equal(Visibility.Visible, true.CastOrConvert(typeof(Visibility)));
            Assert.Equal(Visibility.Collapsed, false.CastOrConvert(typeof(Visibility)));
            Assert.Equal("#7", ((Code)"7".CastOrConvert(typeof(Code))).Value);
            Outer graph = Graph();
            // A value already of the target type comes back as the same instance.
            Assert.Same(graph, graph.CastOrConvert(typeof(Outer)));
        }

        [Fact]
        public void CastOrConvert_Enums()
        {
            Assert.Equal(Color.Green, "Green".CastOrConvert(typeof(Color)));
            Assert.Throws<SomethingInvalidException>(() => "Blue".CastOrConvert(typeof(Color)));
            // A nullable enum target is resolved through its underlying enum.
            Assert.Equal(Color.Red, "Red".CastOrConvert(typeof(Color?)));
        }

        [Fact]
        public void CastOrConvert_NullableAndConvertible()
        {
            Assert.Equal(5, "5".CastOrConvert(typeof(int?)));
            // An empty string becomes null for a nullable target instead of failing.
            Assert.Null("".CastOrConvert(typeof(int?)));
            Assert.Equal(42, "42".CastOrConvert(typeof(int)));
        }

        [Fact]
        public void CastOrConvert_BytesToImageSource()
        {
            Assert.IsType<BitmapImage>(new byte[] { 1, 2 }.CastOrConvert(typeof(ImageSource)));
        }

        [Fact]
        public void ConvertToImageSource_GivesBitmapImage()
        {
            Assert.IsType<BitmapImage>(new byte[] { 1, 2, 3 }.ConvertToImageSource());
        }

        [Fact]
        public void ToHHMMSS_PadsWhenHoursShown()
        {
            // Minutes are padded to two digits only when hours are shown: "1:05:07" but "5:07".
            Assert.Equal("1:05:07", new TimeSpan(1, 5, 7).ToHHMMSS());
            Assert.Equal("5:07", new TimeSpan(0, 5, 7).ToHHMMSS());
        }

        [Fact]
        public void Collections_KeepOrder()
        {
            // Both copies keep the source order 3, 1, 2.
            ObservableCollection<int> copy = new[] { 3, 1, 2 }.ToObservableCollection();
            Assert.Equal(new[] { 3, 1, 2 }, copy);
            Assert.Equal(new[] { 3, 1, 2 }, copy.ToArray2());
        }
    }
}
