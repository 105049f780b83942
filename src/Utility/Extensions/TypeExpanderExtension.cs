/*
 * Extension methods that read, write and probe properties by dotted path through reflection,
 * convert values toward a target type, format time spans and copy collections. HasProperty,
 * GetProperty and SetProperty split the path at its first dot, resolve the head through the
 * private simple helpers and recurse on the tail using the head's value, so "A.B.C" reads obj.A,
 * then its B, then C. The simple helpers look up public properties by exact name and throw
 * NotImplementedException when none matches. CastOrConvert tries its conversions in a fixed order
 * and returns the first that applies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using jSLCore.Client.Utility;

namespace jSLCore.Utility.Extensions
{
    public static class TypeExpanderExtension
    {
        private static bool SimpleHasProperty(this object obj, string property)
        {
            PropertyInfo propertyInfo = obj.GetType().GetProperty(property);
            return propertyInfo != null;
        }

        /// <summary>
        /// Null at any level gives false and an empty path gives true. For "Owner.Name" with Owner
        /// null, Owner exists, its getter runs and returns null, and the recursive call returns
        /// false.
        /// </summary>
        public static bool HasProperty(this object obj, string property)
        {
            if (obj == null) return false;
            if (string.IsNullOrEmpty(property)) return true;

            int dotIndex = property.IndexOf(".");
            if (dotIndex == -1) return SimpleHasProperty(obj, property);

            string head = property.Substring(0, dotIndex);
            if (!SimpleHasProperty(obj, head)) return false;

            object headValue = GetSimpleProperty(obj, head);
            string tail = property.Substring(dotIndex + 1);
            return HasProperty(headValue, tail);
        }

        private static void SetSimpleProperty(this object obj, string property, object value)
        {
            PropertyInfo propertyInfo = obj.GetType().GetProperty(property);
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(obj, value, null);
            }
            else
            {
                throw new NotImplementedException(string.Format("Свойство {0} не найдено", property));
            }
        }

        /// <summary>
        /// Every segment but the last is read, and the last is set on the object reached, so "A.B"
        /// reads obj.A and assigns its B. The value is not converted, so it must already suit the
        /// property's type. A null intermediate value makes GetSimpleProperty fail on
        /// null.GetType().
        /// </summary>
        public static void SetProperty(this object obj, string property, object value)
        {
            if (string.IsNullOrEmpty(property))
            {
                obj = value;
                return;
            }

            int dotIndex = property.IndexOf(".");
            if (dotIndex == -1)
            {
                SetSimpleProperty(obj, property, value);
                return;
            }

            string head = property.Substring(0, dotIndex);
            object headValue = GetSimpleProperty(obj, head);
            string tail = property.Substring(dotIndex + 1);
            SetProperty(headValue, tail, value);
        }

        private static object GetSimpleProperty(this object obj, string property)
        {
            PropertyInfo propertyInfo = obj.GetType().GetProperty(property);
            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(obj, null);
            }
            throw new NotImplementedException(string.Format("Свойство {0} не найдено", property));
        }

        public static TValType GetProperty<TValType>(this object obj, string property)
        {
            // This is a plain cast with no conversion, so a boxed int read as long throws
            // InvalidCastException.
            return (TValType)GetProperty(obj, property);
        }

        /// <summary>
        /// Any failure while resolving the path yields null, so a missing property looks the same
        /// as one whose value is null.
        /// </summary>
        public static object GetPropertyOrNull(this object obj, string propName)
        {
            try
            {
                return GetProperty(obj, propName);
            }
            catch
            {
                return null;
            }
        }

        public static object GetProperty(this object obj, string property)
        {
            // An empty path returns obj itself, which ends the recursion once the last segment is
            // consumed.
            if (string.IsNullOrEmpty(property)) return obj;

            int dotIndex = property.IndexOf(".");
            if (dotIndex == -1) return GetSimpleProperty(obj, property);

            string head = property.Substring(0, dotIndex);
            object headValue = GetSimpleProperty(obj, head);
            string tail = property.Substring(dotIndex + 1);
            return GetProperty(headValue, tail);
        }

        public static object CastOrConvert(this object obj, Type toType)
        {
            // Null passes through unchanged, even when toType is a value type.
            if (obj == null) return obj;
            if (obj.GetType() == toType) return obj;

            if (toType == typeof(Visibility) && obj is bool)
            {
                return (bool)obj ? Visibility.Visible : Visibility.Collapsed;
            }

            // The last TypeConverterAttribute found on toType, inherited ones included, is used.
            // Its converter is created by type name and needs a parameterless constructor. If it
            // cannot convert from the source type, the checks below still run.
            TypeConverterAttribute converterAttribute = toType.GetCustomAttributes(typeof(TypeConverterAttribute), true).LastOrDefault() as TypeConverterAttribute;
            if (converterAttribute != null)
            {
                Type converterType = Type.GetType(converterAttribute.ConverterTypeName);
                ConstructorInfo constructor = converterType.GetConstructor(Type.EmptyTypes);
                if (constructor == null)
                    throw new NotImplementedException("Trying to convert the value by type converter, which has no default constructor: " + converterType);

                TypeConverter converter = (TypeConverter)constructor.Invoke(new object[0]);
                if (converter.CanConvertFrom(obj.GetType()))
                {
                    return converter.ConvertFrom(obj);
                }
            }

            // Parsing goes through ToString and is case-sensitive, so "Red" parses where "red"
            // throws SomethingInvalidException.
            if (toType.IsEnum)
            {
                try
                {
                    return Enum.Parse(toType, obj.ToString(), false);
                }
                catch (ArgumentException)
                {
                    throw new SomethingInvalidException();
                }
            }

            // Only the first generic argument is examined. For a Nullable of an enum, the enum
            // branch returns the parsed value. For int?, "" gives null and "42" is converted to
            // int and gives 42.
            if (toType.IsGenericType)
            {
                Type argumentType = toType.GetGenericArguments()[0];
                if (argumentType.IsEnum)
                {
                    try
                    {
                        return Enum.Parse(argumentType, obj.ToString(), false);
                    }
                    catch (ArgumentException)
                    {
                        throw new SomethingInvalidException();
                    }
                }

                if (toType.GetGenericTypeDefinition() == typeof(Nullable<>))
                {
                    if (obj is string && (string)obj == string.Empty)
                    {
                        return null;
                    }
                    toType = argumentType;
                }

                if (obj is IConvertible)
                {
                    return ((IConvertible)obj).ToType(toType, null);
                }
                // Values that are not IConvertible come back unchanged, even if they are not of
                // toType.
                return obj;
            }

            // Raw image bytes become an ImageSource decoded by ConvertToImageSource.
            if (toType == typeof(ImageSource) && obj is byte[])
            {
                return ConvertToImageSource((byte[])obj);
            }

            // Fallback when no earlier case applies: IConvertible.ToType with no format provider.
            // Anything else is returned as is.
            if (obj is IConvertible)
            {
                return ((IConvertible)obj).ToType(toType, null);
            }
            return obj;
        }

        public static ImageSource ConvertToImageSource(this byte[] value)
        {
            // The bitmap is decoded from the bytes in SetSource, before the stream is closed.
            BitmapImage image = new BitmapImage();
            MemoryStream stream = new MemoryStream(value);
            image.SetSource(stream);
            stream.Close();
            return image;
        }

        public static string ToHHMMSS(this TimeSpan ts)
        {
            // Minutes get two digits when hours are shown, and hours are shown only when above
            // zero: 1h 5m 7s gives "1:05:07", 5m 7s gives "5:07". Days are dropped.
            string result = string.Format("{0}:{1}", ts.Minutes, ts.Seconds.ToString().PadLeft(2, '0'));
            if (ts.Hours > 0)
            {
                result = ts.Hours + ":" + result.PadLeft(5, '0');
            }
            return result;
        }

        public static T[] ToArray2<T>(this ObservableCollection<T> source)
        {
            // Copies the current items into a new array.
            return source.ToArray();
        }

        /// <summary>
        /// Copies items in enumeration order into a new collection, and the source is enumerated
        /// once.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            ObservableCollection<T> result = new ObservableCollection<T>();
            foreach (T item in source)
            {
                result.Add(item);
            }
            return result;
        }
    }
}
