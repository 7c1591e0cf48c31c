using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Linq.Expressions;
using System.Globalization;
using System.Linq;
using TinyJson;

namespace Dorladex.Utilities
{
    /// <summary>
    /// Supplies simple object serialization and deserialization features backed
    /// by a lightweight JSON parser and writer without dependencies incompatible
    /// with the Xamarin platforms.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Cache of creators that do not require runtime code generation.
        /// </summary>
        static Dictionary<Type, ObjectActivator> activators = new Dictionary<Type, ObjectActivator>();

        /// <summary>
        /// Deserializes an object based on the specified source string.
        /// </summary>
        /// <remarks>
        /// If an exception is thrown while deserializing properties already
        /// deserialized will not be de-serialized or have their properties
        /// reset.
        /// </remarks>
        public static T Deserialize<T>(string data)
            where T : new()
        {
            // A type must have a parameterless constructor to be filled in place; unknown JSON
            // keys are skipped and missing ones keep constructor values.
            T item = new T();
            // The root token must be an object or array; a bare value throws
            // NotSupportedException.
            Deserialize(item, JSONParser.FromJsonToToken<T>(data));
            return item;
        }

        /// <summary>
        /// Deserializes an object based on the specified byte array.
        /// </summary>
        /// <remarks>
        /// If an exception is thrown while deserializing properties already
        /// deserialized will not be de-serialized or have their properties
        /// reset.
        /// </remarks>
        public static T Deserialize<T>(byte[] data)
            where T : new()
        {
            // The memory stream is closed by the stream overload's reader.
            return Deserialize<T>(new MemoryStream(data));
        }

        /// <summary>
        /// Deserializes an object based on the specified stream.
        /// </summary>
        /// <remarks>
        /// If an exception is thrown while deserializing properties already
        /// deserialized will not be de-serialized or have their properties
        /// reset.
        /// </remarks>
        public static T Deserialize<T>(Stream stream)
            where T : new()
        {
            // Disposing the reader closes the caller's stream as well.
            using (StreamReader reader = new StreamReader(stream))
            {
                // The reader detects encoding from a byte order mark and falls back to UTF-8.
                return Deserialize<T>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Serializes an object resulting in a string.
        /// </summary>
        /// <remarks>
        /// Exceptions should be expected if there are any object reference
        /// cycles in the object being serialized.
        /// </remarks>
        public static string Serialize(object obj)
        {            
            return JSONWriter.ToJson(obj);
        }

        /// <summary>
        /// Serializes an object to the provided stream.
        /// </summary>
        /// <remarks>
        /// Exceptions should be expected if there are any object reference
        /// cycles in the object being serialized.
        /// </remarks>
        public static void Serialize(Stream stream, object obj)
        {
            // Disposing the writer flushes and closes the target stream, which also finishes a
            // wrapping GZip stream.
            using (StreamWriter writer = new StreamWriter(stream))
            {
                var data = JSONWriter.ToJson(obj);
                writer.Write(data);
            }
        }

        /// <summary>
        /// Deserializes an object based on the specified token instance.
        /// </summary>
        public static void Deserialize(object item, JsonToken token)
        {
            // Only object and array tokens can be the target of this method; scalar values go
            // through the private overload.
            switch (token.Type)
            {
                case JsonTokenType.Object:
                    {
                        var kvps = token.Dictionary;

                        var type = item.GetType();

                        // Dictionaries are filled by key, while other objects are filled by
                        // matching property names.
                        var dict = item as IDictionary;
                        if (dict != null)
                        {
                            var valueType = GetDictionaryValueType(dict);

                            foreach (var key in kvps.Keys)
                            {
                                var child = token.SelectToken(key);
                                if (child.Type == JsonTokenType.Null)
                                {
                                    // Add throws on duplicate keys, so a dictionary that already
                                    // holds a key from the JSON fails here.
                                    dict.Add(key, null);
                                }
                                else if (child.Type == JsonTokenType.Array || child.Type == JsonTokenType.Object)
                                {
                                    // The value type comes from the dictionary's generic
                                    // arguments, so non-generic dictionaries cannot take nested
                                    // values.
                                    var temp = GetOrCreateInstance(type, dict, child);
                                    Deserialize(temp, child);
                                    dict.Add(key, temp);
                                }
                                else
                                {
                                    AddOrSet(dict, valueType, key, Deserialize(child));
                                }
                            }
                        }
                        else
                        {
                            foreach (var key in kvps.Keys)
                            {
                                var child = token.SelectToken(key);
                                // A null JSON value leaves the property at its current value
                                // instead of clearing it.
                                if (child.Type != JsonTokenType.Null)
                                {
                                    // Properties that do not exist on the target type are skipped.
                                    var property = type.GetProperty(key);
                                    // Property names are matched case-sensitively against the JSON
                                    // keys.
                                    if (property != null)
                                    {
                                        // Writable properties get a new instance; read-only ones
                                        // are filled in place, so they must already hold a
                                        // non-null value.
                                        if (child.Type == JsonTokenType.Array || child.Type == JsonTokenType.Object)
                                        {
                                            // Create the child array or object instance.
                                            var temp = GetOrCreateInstance(property, item, child);
                                            Deserialize(temp, child);
                                        }
                                        else
                                        {
                                            // Read-only scalar properties are silently skipped.
                                            if (property.CanWrite)
                                            {
                                                Set(item, property, Deserialize(child));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case JsonTokenType.Array:
                    {
                        var children = token.Children;
                        // An empty JSON array leaves the target list unchanged, even when it is
                        // null.
                        if (children.Count() > 0)
                        {
                            // The target must implement IList; arrays were sized to the token
                            // count when created.
                            IList list = (IList)item;
                            var listType = GetListType(list);

                            // Count is taken once since children is enumerated each time it is
                            // called.
                            for (int i = 0, ii = children.Count(); i < ii; ++i)
                            {
                                var child = children[i];

                                if (child.Type == JsonTokenType.Array || child.Type == JsonTokenType.Object)
                                {
                                    var temp = GetOrCreateInstance(listType, child);
                                    Deserialize(temp, child);
                                    // Arrays are set by index, while growable lists are appended
                                    // to, so a list that already has items keeps them and gets the
                                    // new ones after.
                                    AddOrSet(list, listType, temp, i);
                                }
                                else
                                {
                                    AddOrSet(list, listType, Deserialize(child), i);
                                }
                            }
                        }
                    }
                    break;
                default:
                    throw new NotSupportedException(String.Concat("JToken.Type ", token.Type, " is not supported."));
            }
        }

        private static object Deserialize(JsonToken token)
        {
            switch (token.Type)
            {
                case JsonTokenType.Boolean:
                    // Scalars are returned in a wide form and narrowed later by ChangeType to the
                    // target type.
                    return token.Value<bool>();
                case JsonTokenType.Date:
                    return token.Value<DateTime>();
                case JsonTokenType.Double:
                    // JSON doubles are read as double and narrowed later by ChangeType when the
                    // target is float.
                    return token.Value<double>();
                case JsonTokenType.Integer:
                    // Integers become long and must fit its range; ChangeType then narrows them
                    // and throws on overflow.
                    return token.Value<long>();
                case JsonTokenType.String:
                    return token.Value<string>();
                case JsonTokenType.Null:
                    return null;
                default:
                    throw new NotSupportedException(String.Concat("JsonTokenType ", token.Type, " is not supported."));
            }
        }

        private static object GetOrCreateInstance(PropertyInfo property, object item, JsonToken token)
        {
            // A writable property is always replaced with a fresh instance, discarding any value
            // set by the constructor.
            if (property.CanWrite)
            {
                var value = GetOrCreateInstance(property.PropertyType, token);
                property.SetValue(item, value);
                return value;
            }
            else
            {
                // May return null, which fails when the nested data is then deserialized into it.
                return property.GetValue(item);
            }
        }

        /// <summary>
        /// The dictionary's own type must have two generic arguments; the second is the value type
        /// to create.
        /// </summary>
        private static object GetOrCreateInstance(Type type, IDictionary dict, JsonToken token)
        {
            var genericArgs = type.GetGenericArguments();
            if (genericArgs.Length == 2)
            {
                return GetOrCreateInstance(genericArgs[1], token);
            }
            else
            {
                throw new NotSupportedException("IDictionary<> not supported.");
            }
        }

        private static object GetOrCreateInstance(Type type, JsonToken token)
        {
            if (type.IsArray)
            {
                // Arrays need their length up front, taken from the token's element count.
                return Array.CreateInstance(type.GetElementType(), token.Count);
            }
            // Needs a public parameterless constructor on the target type.
            return Activator.CreateInstance(type);
        }

        private static Type GetDictionaryValueType(IDictionary dict)
        {
            var interfaces = dict.GetType().GetInterfaces();
            foreach (var candidate in interfaces)
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IDictionary<,>))
                {
                    // Returns the value type, the second generic argument.
                    return candidate.GenericTypeArguments[1];
                }
            }

            throw new NotSupportedException("Dictionary does not implement IDictionary<>");
        }

        private static Type GetListType(IList list)
        {
            var type = list.GetType();
            if (type.IsArray)
            {
                // Arrays report their element type directly since they implement IList<> only
                // through the runtime.
                return type.GetElementType();
            }

            var interfaces = type.GetInterfaces();
            foreach (var candidate in interfaces)
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    return candidate.GenericTypeArguments[0];
                }
            }

            throw new NotSupportedException("List does not implement IList<>");
        }

        private static IEnumerable GetListEnumerator(object value, Type type)
        {
            if (type.IsArray)
            {
                return (IEnumerable)value;
            }
            else
            {
                var interfaces = type.GetInterfaces();
                foreach (var candidate in interfaces)
                {
                    if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == typeof(IList<>))
                    {
                        return (IEnumerable)value;
                    }
                }
            }

            // Returns null for a type that is neither an array nor an IList<>.
            return null;
        }

        private static void AddOrSet(IDictionary dict, Type dictValueType, string key, object item)
        {
            dict.Add(key, ChangeType(dictValueType, item));
        }

        private static void AddOrSet(IList list, Type listType, object item, int index)
        {
            if (list.IsFixedSize)
            {
                // Fixed-size lists such as arrays must already have room for index.
                list[index] = ChangeType(listType, item);
            }
            else
            {
                list.Add(ChangeType(listType, item));
            }
        }

        private static void Set(object item, PropertyInfo property, object value)
        {
            property.SetValue(item, ChangeType(property.PropertyType, value));
        }

        private static object ChangeType(Type type, object value)
        {
            // Nullable targets convert to their underlying type; a null value is handled earlier
            // and never reaches here.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = type.GenericTypeArguments[0];
            }

            if (type.IsEnum)
            {
                // Accepts the long read from JSON and maps it to the enum even when no member has
                // that value.
                return Enum.ToObject(type, value);
            }
            else if (type == typeof(byte[]))
            {
                // Byte arrays are stored as Base64 text; a non-string value throws an invalid
                // cast.
                return Convert.FromBase64String((string)value);
            }
            else if (type == typeof(DateTime))
            {
                // Due to an error in field service, dates have been serialized in different
                // formats. This should eventually be removed.
                var v = (string)value;
                // Handles the "/Date(ms+zone)/" form, where the number is milliseconds since
                // 1970-01-01 UTC.
                if (v.StartsWith("/Date(") && v.EndsWith(")/"))
                {
                    // Strips the 6-character prefix and 2-character suffix, which "/Date()/"
                    // measures as 8 in all.
                    v = v.Substring("/Date(".Length, v.Length - "/Date()/".Length);
                    // The search starts at 1 so a leading minus sign on a date before 1970 is not
                    // taken as an offset.
                    var offset = v.IndexOf('+', 1);

                    // Date might not have time zone in format.
                    if (offset == -1)
                    {
                        offset = v.IndexOf('-', 1);
                    }

                    // Remove time zone offset. Challenging to correctly format date.
                    if (offset != -1)
                    {
                        // The offset is dropped, not applied, so the result is the UTC instant the
                        // milliseconds already give.
                        v = v.Substring(0, offset);
                    }

                    long ticks;
                    if (long.TryParse(v, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out ticks))
                    {
                        // Milliseconds to ticks is 10000 each; 621355968000000000 is the tick
                        // count of 1970-01-01, so 0 ms gives midnight UTC that day.
                        return new DateTime(ticks * 10000L + 621355968000000000L, DateTimeKind.Utc);
                    }
                }
                else
                {
                    DateTime dt;
                    // Fraction digits are optional up to seven and K keeps any offset or Z, so the
                    // Kind of the value follows the text.
                    if (DateTime.TryParseExact(v, "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dt))
                    {
                        return dt;
                    }
                }

                // Date format not supported.
                throw new Exception("Date format not supported.");
            }

            // Uses the current culture for string conversion and throws on overflow or on types
            // that are not IConvertible.
            return Convert.ChangeType(value, type);
        }

        delegate object ObjectActivator();
    }
}
