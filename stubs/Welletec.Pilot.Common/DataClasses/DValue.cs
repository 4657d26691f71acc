// Stand-in for Welletec.Pilot.DataClasses' DValue (the maker's library is not available): the value
// of an object attribute. GetDValue gives the plain value to store for what a card field holds.
using System;

namespace Welletec.Pilot.DataClasses
{
    public class DValue
    {
        public DValue(object value)
        {
            Value = value;
        }

        public object Value { get; }

        /// <summary>
        /// The value to store for a field value: null for null or an empty string, the inner value of
        /// a DValue, otherwise the value itself.
        /// </summary>
        public static object GetDValue(object value)
        {
            if (value is DValue dValue)
                value = dValue.Value;
            if (value is string text && text.Length == 0)
                return null;
            return value;
        }

        public static implicit operator string(DValue value)
        {
            return value?.Value == null ? null : Convert.ToString(value.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            var other = obj is DValue dValue ? dValue.Value : obj;
            return Equals(Value, other);
        }

        public override int GetHashCode()
        {
            return Value?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return (string)this ?? string.Empty;
        }
    }
}
