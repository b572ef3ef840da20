// Stand-in for the outside library Vici.Core, written from its callers: ObjectConverter.Convert turns a
// database or boxed value into the asked type (null and DBNull give the type's default).
using System;
using System.Globalization;

namespace Vici.Core
{
    public static class ObjectConverter
    {
        public static T Convert<T>(object value)
        {
            object result = Convert(value, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        internal static object Convert(object value, Type targetType)
        {
            Type underlying = Nullable.GetUnderlyingType(targetType);
            bool nullable = underlying != null || !targetType.IsValueType;
            Type type = underlying ?? targetType;

            if (value == null || value is DBNull)
                return nullable ? null : Activator.CreateInstance(type);
            if (type.IsInstanceOfType(value))
                return value;
            if (value is string s && s.Length == 0 && type != typeof(string))
                return nullable ? null : Activator.CreateInstance(type);

            if (type == typeof(string))
            {
                if (value is DateTime d) return d.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
                if (value is byte[] bytes) return System.Text.Encoding.UTF8.GetString(bytes);
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(bool))
            {
                if (value is string bs)
                {
                    bs = bs.Trim();
                    if (bool.TryParse(bs, out bool b)) return b;
                    if (double.TryParse(bs, NumberStyles.Float, CultureInfo.InvariantCulture, out double n)) return n != 0;
                    return bs.Equals("y", StringComparison.OrdinalIgnoreCase) || bs.Equals("yes", StringComparison.OrdinalIgnoreCase);
                }
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            }
            if (type == typeof(DateTime))
            {
                if (value is string ds) return ParseDate(ds);
                if (value is long ticks) return new DateTime(ticks);
                if (value is double julian) return DateTime.FromOADate(julian - 2415018.5);
                return System.Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(TimeSpan))
            {
                if (value is string ts) return TimeSpan.Parse(ts, CultureInfo.InvariantCulture);
                return new TimeSpan(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(Guid))
            {
                return value is byte[] gb ? new Guid(gb) : new Guid(System.Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            if (type.IsEnum)
            {
                if (value is string es)
                {
                    if (long.TryParse(es, NumberStyles.Integer, CultureInfo.InvariantCulture, out long el)) return Enum.ToObject(type, el);
                    return Enum.Parse(type, es, true);
                }
                return Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(byte[]) && value is string text)
                return System.Text.Encoding.UTF8.GetBytes(text);
            if (value is bool bv && IsNumeric(type))
                return System.Convert.ChangeType(bv ? 1 : 0, type, CultureInfo.InvariantCulture);
            if (value is string ns && IsNumeric(type))
                return System.Convert.ChangeType(decimal.Parse(ns.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            if (IsIntegral(type) && (value is double || value is float || value is decimal))
                return System.Convert.ChangeType(Math.Truncate(System.Convert.ToDecimal(value, CultureInfo.InvariantCulture)), type, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static DateTime ParseDate(string text)
        {
            text = text.Trim();
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) return d;
            string[] formats = { "yyyyMMdd", "yyyyMMddHHmmss", "yyyyMMddTHHmmss", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK" };
            return DateTime.ParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        private static bool IsIntegral(Type t)
        {
            return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
                || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort) || t == typeof(sbyte);
        }

        private static bool IsNumeric(Type t)
        {
            return IsIntegral(t) || t == typeof(double) || t == typeof(float) || t == typeof(decimal);
        }
    }
}

namespace Vici.Core
{
    public static class ObjectConverterExtensions
    {
        /// <summary>value.Convert&lt;T&gt;(): the same conversion as ObjectConverter.Convert.</summary>
        public static T Convert<T>(this object value)
        {
            return ObjectConverter.Convert<T>(value);
        }
    }
}

// Namespaces the callers import but take nothing from. A namespace only exists in an assembly through a
// type, so each holds one internal marker.
namespace Vici.Core.Win { internal static class NamespaceMarker { } }
namespace Vici.Core.Utilities { internal static class NamespaceMarker { } }
namespace Vici.Core.DatabaseUtilities { internal static class NamespaceMarker { } }
