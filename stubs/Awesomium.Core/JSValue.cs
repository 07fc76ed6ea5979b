// Stand-in for Awesomium.Core's JavaScript values: a tagged value (undefined, null, boolean,
// number, string or object) with the conversions the client uses.
using System;
using System.Collections.Generic;

namespace Awesomium.Core
{
    public class JSObject
    {
        private readonly Dictionary<string, JSValue> myProperties = new Dictionary<string, JSValue>();

        public JSValue this[string propertyName]
        {
            get
            {
                JSValue value;
                return myProperties.TryGetValue(propertyName, out value) ? value : JSValue.Undefined;
            }

            set
            {
                myProperties[propertyName] = value;
            }
        }
    }

    public struct JSValue : IEquatable<JSValue>
    {
        private enum Kind { Undefined, Null, Boolean, Number, String, Object }

        private readonly Kind myKind;
        private readonly object myValue;

        private JSValue(Kind kind, object value)
        {
            myKind = kind;
            myValue = value;
        }

        public static readonly JSValue Undefined = new JSValue(Kind.Undefined, null);
        public static readonly JSValue Null = new JSValue(Kind.Null, null);

        public bool IsUndefined { get { return myKind == Kind.Undefined; } }
        public bool IsNull { get { return myKind == Kind.Null; } }
        public bool IsBoolean { get { return myKind == Kind.Boolean; } }
        public bool IsNumber { get { return myKind == Kind.Number; } }
        public bool IsString { get { return myKind == Kind.String; } }
        public bool IsObject { get { return myKind == Kind.Object; } }

        public static implicit operator JSValue(bool value) { return new JSValue(Kind.Boolean, value); }
        public static implicit operator JSValue(double value) { return new JSValue(Kind.Number, value); }
        public static implicit operator JSValue(string value) { return value == null ? Null : new JSValue(Kind.String, value); }
        public static implicit operator JSValue(JSObject value) { return value == null ? Null : new JSValue(Kind.Object, value); }

        public static explicit operator bool(JSValue value) { return value.IsBoolean && (bool)value.myValue; }
        public static explicit operator double(JSValue value) { return value.IsNumber ? (double)value.myValue : double.NaN; }
        public static explicit operator int(JSValue value) { return (int)(double)value; }
        public static explicit operator string(JSValue value) { return value.ToString(); }
        public static explicit operator JSObject(JSValue value) { return value.myValue as JSObject; }

        public static bool operator ==(JSValue left, JSValue right) { return left.Equals(right); }
        public static bool operator !=(JSValue left, JSValue right) { return !left.Equals(right); }

        public bool Equals(JSValue other)
        {
            return myKind == other.myKind && Equals(myValue, other.myValue);
        }

        public override bool Equals(object obj)
        {
            return obj is JSValue && Equals((JSValue)obj);
        }

        public override int GetHashCode()
        {
            return myValue == null ? (int)myKind : myValue.GetHashCode();
        }

        public override string ToString()
        {
            switch (myKind)
            {
                case Kind.Undefined: return "undefined";
                case Kind.Null: return "null";
                case Kind.Boolean: return (bool)myValue ? "true" : "false";
                case Kind.Number: return ((double)myValue).ToString(System.Globalization.CultureInfo.InvariantCulture);
                case Kind.String: return (string)myValue;
                default: return "[object Object]";
            }
        }
    }
}
