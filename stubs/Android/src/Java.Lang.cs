// Stands in for Mono.Android: Java.Lang (Object, Throwable and the exceptions, boxed values, CharSequence,
// Runnable, Class, ClassLoader, JavaSystem).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>The root of every Java peer. Disposing only runs Dispose(bool); no JNI reference exists.</summary>
    public class Object : IJavaObject, IDisposable
    {
        /// <summary>
        /// Handle stays zero for objects made this way, whereas in Mono.Android this constructor
        /// also creates the Java instance and sets Handle.
        /// </summary>
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public Class Class
        {
            get { return Class.FromType(GetType()); }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public override string ToString()
        {
            return Class.Name + "@" + GetHashCode().ToString("x");
        }

        /// <summary>The managed value a boxed Java object carries (the object itself otherwise).</summary>
        internal virtual object ToManaged()
        {
            return this;
        }

        /// <summary>Boxes a managed value as Java would see it.</summary>
        internal static Object FromManaged(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o;
                case string s: return new String(s);
                case bool b: return new Boolean(b);
                case int i: return new Integer(i);
                case long l: return new Long(l);
                case float f: return new Float(f);
                case double d: return new Double(d);
                // A short or byte is boxed as an Integer here and a char as a one-character
                // String, where Java boxes them as Short, Byte and Character, so type tests on the
                // result differ.
                case short sh: return new Integer(sh);
                case byte by: return new Integer(by);
                case char c: return new String(c.ToString());
                default: return new ArrayValue(value);
            }
        }

        public static implicit operator Object(string value) { return value == null ? null : new String(value); }
        public static implicit operator Object(bool value) { return new Boolean(value); }
        public static implicit operator Object(int value) { return new Integer(value); }
        public static implicit operator Object(long value) { return new Long(value); }
        public static implicit operator Object(float value) { return new Float(value); }
        public static implicit operator Object(double value) { return new Double(value); }
        public static implicit operator Object(int[] value) { return value == null ? null : new ArrayValue(value); }
        public static implicit operator Object(string[] value) { return value == null ? null : new ArrayValue(value); }

        public static explicit operator string(Object value) { return value?.ToString(); }
        public static explicit operator bool(Object value) { return Convert.ToBoolean(Unbox(value)); }
        public static explicit operator int(Object value) { return Convert.ToInt32(Unbox(value)); }
        public static explicit operator long(Object value) { return Convert.ToInt64(Unbox(value)); }
        public static explicit operator float(Object value) { return Convert.ToSingle(Unbox(value)); }
        public static explicit operator double(Object value) { return Convert.ToDouble(Unbox(value)); }
        public static explicit operator int[](Object value) { return (int[])value?.ToManaged(); }
        public static explicit operator string[](Object value) { return (string[])value?.ToManaged(); }

        private static object Unbox(Object value)
        {
            if (value == null)
            {
                throw new NullReferenceException();
            }

            return value.ToManaged();
        }
    }

    /// <summary>A Java array seen as an object.</summary>
    internal sealed class ArrayValue : Object
    {
        private readonly object value;

        public ArrayValue(object value)
        {
            this.value = value;
        }

        internal override object ToManaged()
        {
            return value;
        }
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public interface IComparable : IJavaObject
    {
        int CompareTo(Object another);
    }

    public sealed class String : Object, ICharSequence, IComparable
    {
        private readonly string value;

        public String()
            : this(string.Empty)
        {
        }

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public char CharAt(int index) { return value[index]; }
        public int Length() { return value.Length; }
        public ICharSequence SubSequenceFormatted(int start, int end) { return new String(value.Substring(start, end - start)); }
        /// <summary>
        /// A null argument gives a positive result here, since CompareOrdinal ranks null below
        /// every string; Java's compareTo throws NullPointerException.
        /// </summary>
        public int CompareTo(Object another) { return string.CompareOrdinal(value, another?.ToString()); }
        public override string ToString() { return value; }
        public override bool Equals(object obj) { return obj is String other && other.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        public IEnumerator<char> GetEnumerator() { return value.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return value.GetEnumerator(); }
        internal override object ToManaged() { return value; }
    }

    public abstract class Number : Object
    {
        public abstract double DoubleValue();
        public abstract int IntValue();
        public abstract long LongValue();
        public float FloatValue() { return (float)DoubleValue(); }
    }

    public sealed class Integer : Number
    {
        private readonly int value;
        public Integer(int value) { this.value = value; }
        public override double DoubleValue() { return value; }
        public override int IntValue() { return value; }
        public override long LongValue() { return value; }
        public override string ToString() { return value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public override bool Equals(object obj) { return obj is Integer other && other.value == value; }
        public override int GetHashCode() { return value; }
        internal override object ToManaged() { return value; }
    }

    public sealed class Long : Number
    {
        private readonly long value;
        public Long(long value) { this.value = value; }
        public override double DoubleValue() { return value; }
        public override int IntValue() { return (int)value; }
        public override long LongValue() { return value; }
        public override string ToString() { return value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public override bool Equals(object obj) { return obj is Long other && other.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
        internal override object ToManaged() { return value; }
    }

    public sealed class Float : Number
    {
        private readonly float value;
        public Float(float value) { this.value = value; }
        public override double DoubleValue() { return value; }
        public override int IntValue() { return (int)value; }
        public override long LongValue() { return (long)value; }
        /// <summary>
        /// The "R" format prints whole values without a fraction and exponents in .NET form (1.0f
        /// gives "1", 1e20f gives "1E+20"), where Java's Float.toString gives "1.0" and "1.0E20".
        /// </summary>
        public override string ToString() { return value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public override bool Equals(object obj) { return obj is Float other && other.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        internal override object ToManaged() { return value; }
    }

    public sealed class Double : Number
    {
        private readonly double value;
        public Double(double value) { this.value = value; }
        public override double DoubleValue() { return value; }
        public override int IntValue() { return (int)value; }
        public override long LongValue() { return (long)value; }
        /// <summary>
        /// As for Float, 1.0 prints "1" here where Java prints "1.0".
        /// </summary>
        public override string ToString() { return value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public override bool Equals(object obj) { return obj is Double other && other.value.Equals(value); }
        public override int GetHashCode() { return value.GetHashCode(); }
        internal override object ToManaged() { return value; }
    }

    public sealed class Boolean : Object
    {
        private readonly bool value;
        public Boolean(bool value) { this.value = value; }
        public bool BooleanValue() { return value; }
        public override string ToString() { return value ? "true" : "false"; }
        public override bool Equals(object obj) { return obj is Boolean other && other.value == value; }
        public override int GetHashCode() { return value ? 1231 : 1237; }
        internal override object ToManaged() { return value; }
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    /// <summary>A Runnable that runs a managed delegate.</summary>
    public sealed class Runnable : Object, IRunnable
    {
        private readonly Action handler;

        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        public void Run()
        {
            handler?.Invoke();
        }
    }

    /// <summary>Java's Throwable: a System.Exception, so the code's catch clauses see it.</summary>
    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable()
        {
        }

        public Throwable(string message)
            : base(message)
        {
        }

        public Throwable(string message, Throwable cause)
            : base(message, cause)
        {
        }

        public Throwable(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        public Throwable(IntPtr handle, JniHandleOwnership transfer)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public Throwable Cause
        {
            get { return InnerException as Throwable; }
        }

        public string LocalizedMessage
        {
            get { return Message; }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public override string ToString()
        {
            var name = GetType().FullName;
            // .NET supplies a default text when no message is given, so the ": " part is always
            // present here, and the name is the managed one ("Java.Lang.IllegalStateException:
            // ..."), where Java prints just "java.lang.IllegalStateException" for a Throwable
            // without a message.
            return Message == null ? name : name + ": " + Message;
        }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, Throwable cause) : base(message, cause) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
        public Exception(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
        public RuntimeException(string message, Throwable cause) : base(message, cause) { }
        public RuntimeException(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException() { }
        public IllegalArgumentException(string message) : base(message) { }
        public IllegalArgumentException(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
        public IllegalStateException(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public class NullPointerException : RuntimeException
    {
        public NullPointerException() { }
        public NullPointerException(string message) : base(message) { }
    }

    public class IndexOutOfBoundsException : RuntimeException
    {
        public IndexOutOfBoundsException() { }
        public IndexOutOfBoundsException(string message) : base(message) { }
    }

    public class ArrayIndexOutOfBoundsException : IndexOutOfBoundsException
    {
        public ArrayIndexOutOfBoundsException() { }
        public ArrayIndexOutOfBoundsException(string message) : base(message) { }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
    }

    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException() { }
        public ReflectiveOperationException(string message) : base(message) { }
        public ReflectiveOperationException(string message, System.Exception inner) : base(message, inner) { }
    }

    public class ClassNotFoundException : ReflectiveOperationException
    {
        public ClassNotFoundException(string message) : base(message) { }
    }

    public class NoSuchFieldException : ReflectiveOperationException
    {
        public NoSuchFieldException(string message) : base(message) { }
    }

    public class NoSuchMethodException : ReflectiveOperationException
    {
        public NoSuchMethodException(string message) : base(message) { }
    }

    public class IllegalAccessException : ReflectiveOperationException
    {
        public IllegalAccessException(string message) : base(message) { }
    }

    /// <summary>
    /// A Java class, backed by the managed type that stands in for it. Java names map onto the stand-in's
    /// namespaces (android.widget.ScrollView is Android.Widget.ScrollView); classes that do not exist here
    /// (internal platform classes) raise ClassNotFoundException, as on a device without them.
    /// </summary>
    public sealed class Class : Object
    {
        private static readonly Dictionary<System.Type, Class> classes = new Dictionary<System.Type, Class>();

        private Class(System.Type type)
        {
            Type = type;
        }

        internal System.Type Type { get; }

        public string Name
        {
            get
            {
                var register = (RegisterAttribute)Attribute.GetCustomAttribute(Type, typeof(RegisterAttribute), false);
                // A type without [Register] reports its managed full name, e.g. "Java.Lang.String"
                // rather than Java's "java.lang.String", and nested types keep .NET's "+" where
                // Java uses "$".
                return register != null ? register.Name.Replace('/', '.') : Type.FullName;
            }
        }

        public string SimpleName
        {
            get { return Type.Name; }
        }

        public static Class FromType(System.Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            lock (classes)
            {
                if (!classes.TryGetValue(type, out var result))
                {
                    classes[type] = result = new Class(type);
                }

                return result;
            }
        }

        public static Class ForName(string className)
        {
            var type = FindType(className);

            if (type == null)
            {
                throw new ClassNotFoundException(className);
            }

            return FromType(type);
        }

        internal static System.Type FindType(string className)
        {
            // A null or empty name ends as ClassNotFoundException from ForName, where Java's
            // forName throws NullPointerException for null.
            if (string.IsNullOrEmpty(className))
            {
                return null;
            }

            var parts = className.Replace('$', '+').Split('.');
            var candidates = new List<string>();

            // android.widget.ScrollView -> Android.Widget.ScrollView; java.lang.String -> Java.Lang.String
            var mapped = string.Join(".", parts.Take(parts.Length - 1).Select(p => p.Length == 0 ? p : char.ToUpperInvariant(p[0]) + p.Substring(1)));
            candidates.Add((mapped.Length > 0 ? mapped + "." : string.Empty) + parts[parts.Length - 1]);

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var candidate in candidates)
                {
                    var type = assembly.GetType(candidate, false);

                    if (type != null)
                    {
                        return type;
                    }
                }

                System.Type[] types;

                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }

                foreach (var type in types)
                {
                    var register = (RegisterAttribute)Attribute.GetCustomAttribute(type, typeof(RegisterAttribute), false);

                    if (register != null && register.Name.Replace('/', '.') == className)
                    {
                        return type;
                    }
                }
            }

            return null;
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            var field = Type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);

            if (field == null)
            {
                throw new NoSuchFieldException(name);
            }

            return new Reflect.Field(field);
        }

        public Reflect.Field GetField(string name)
        {
            // Without FlattenHierarchy a public static field declared on a base type is not found,
            // though Java's getField also finds inherited static fields.
            var field = Type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

            if (field == null)
            {
                throw new NoSuchFieldException(name);
            }

            return new Reflect.Field(field);
        }

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var types = (parameterTypes ?? new Class[0]).Select(c => c.Type).ToArray();
            // The name is matched ignoring case, so "run" finds Run, and a parameter matches when
            // the requested class is assignable to it, so an Object parameter accepts any class;
            // Java's getMethod needs the exact name and exact types. With several matches the
            // first in GetMethods order wins.
            var method = Type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
                    && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(types, new ParameterTypeComparer()));

            if (method == null)
            {
                throw new NoSuchMethodException(name);
            }

            return new Reflect.Method(method);
        }

        public Reflect.Constructor GetConstructor(params Class[] parameterTypes)
        {
            var types = (parameterTypes ?? new Class[0]).Select(c => c.Type).ToArray();
            // Parameters match by the same loose rule as in GetMethod, where Java's getConstructor
            // needs the exact types.
            var constructor = Type.GetConstructors().FirstOrDefault(c => c.GetParameters().Select(p => p.ParameterType).SequenceEqual(types, new ParameterTypeComparer()));

            if (constructor == null)
            {
                throw new NoSuchMethodException("<init>");
            }

            return new Reflect.Constructor(constructor);
        }

        public override string ToString()
        {
            return (Type.IsInterface ? "interface " : "class ") + Name;
        }

        /// <summary>Java's String parameter matches a managed string parameter.</summary>
        private sealed class ParameterTypeComparer : IEqualityComparer<System.Type>
        {
            public bool Equals(System.Type actual, System.Type wanted)
            {
                return actual == wanted || (wanted == typeof(String) && actual == typeof(string)) || actual.IsAssignableFrom(wanted);
            }

            public int GetHashCode(System.Type type)
            {
                return 0;
            }
        }
    }

    public abstract class ClassLoader : Object
    {
        public Class LoadClass(string name)
        {
            return Class.ForName(name);
        }
    }

    internal sealed class AppClassLoader : ClassLoader
    {
        public static readonly AppClassLoader Instance = new AppClassLoader();
    }

    public sealed class JavaSystem : Object
    {
        private static Java.Util.Properties properties;

        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public static long NanoTime()
        {
            return System.Diagnostics.Stopwatch.GetTimestamp() * (1000000000L / System.Diagnostics.Stopwatch.Frequency);
        }

        /// <summary>The system properties of this runtime (those a Java VM defines, from the .NET runtime).</summary>
        public static Java.Util.Properties Properties
        {
            get
            {
                if (properties == null)
                {
                    var p = new Java.Util.Properties();
                    // The VM name and version describe the .NET runtime, where on Android
                    // java.vm.name is "Dalvik"; os.name is "Linux" whatever the host is.
                    p.SetProperty("java.vm.name", System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);
                    p.SetProperty("java.vm.version", System.Environment.Version.ToString());
                    p.SetProperty("os.name", "Linux");
                    p.SetProperty("os.arch", System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant());
                    p.SetProperty("os.version", System.Environment.OSVersion.Version.ToString());
                    p.SetProperty("file.separator", System.IO.Path.DirectorySeparatorChar.ToString());
                    p.SetProperty("line.separator", "\n");
                    p.SetProperty("user.dir", System.IO.Directory.GetCurrentDirectory());
                    p.SetProperty("java.io.tmpdir", System.IO.Path.GetTempPath());
                    p.SetProperty("http.agent", "Dalvik/2.1.0 (Linux; U; Android " + Android.OS.Build.VERSION.Release + "; " + Android.OS.Build.Model + ")");
                    properties = p;
                }

                return properties;
            }
        }

        public static string GetProperty(string name)
        {
            return Properties.GetProperty(name);
        }
    }
}
