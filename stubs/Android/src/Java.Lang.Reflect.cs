// Stands in for Mono.Android: Java.Lang.Reflect (fields, methods and constructors of stand-in classes, through
// .NET reflection).

namespace Java.Lang.Reflect
{
    public class AccessibleObject : Java.Lang.Object
    {
        public bool Accessible { get; set; }
    }

    /// <summary>A field of a stand-in class, read and written through .NET reflection.</summary>
    public sealed class Field : AccessibleObject
    {
        private readonly System.Reflection.FieldInfo fieldInfo;

        internal Field(System.Reflection.FieldInfo fieldInfo)
        {
            this.fieldInfo = fieldInfo;
        }

        public string Name
        {
            get { return fieldInfo.Name; }
        }

        public Java.Lang.Object Get(Java.Lang.Object obj)
        {
            Check(obj);
            return Java.Lang.Object.FromManaged(fieldInfo.GetValue(fieldInfo.IsStatic ? null : obj));
        }

        public void Set(Java.Lang.Object obj, Java.Lang.Object value)
        {
            Check(obj);

            // An init-only field is refused even when Accessible is true; Java lets a non-static
            // final field be set after setAccessible(true).
            if (fieldInfo.IsInitOnly)
            {
                throw new IllegalAccessException(fieldInfo.Name);
            }

            object managed = value;

            if (value != null && !fieldInfo.FieldType.IsInstanceOfType(value))
            {
                managed = value.ToManaged();
            }

            fieldInfo.SetValue(fieldInfo.IsStatic ? null : obj, managed);
        }

        private void Check(Java.Lang.Object obj)
        {
            if (!fieldInfo.IsPublic && !Accessible)
            {
                throw new IllegalAccessException(fieldInfo.Name);
            }

            if (!fieldInfo.IsStatic && (obj == null || !fieldInfo.DeclaringType.IsInstanceOfType(obj)))
            {
                throw new IllegalArgumentException("Expected receiver of type " + fieldInfo.DeclaringType.FullName);
            }
        }
    }

    public sealed class Method : AccessibleObject
    {
        private readonly System.Reflection.MethodInfo method;

        internal Method(System.Reflection.MethodInfo method)
        {
            this.method = method;
        }

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];

            for (var i = 0; i < parameters.Length; i++)
            {
                // Missing arguments are passed as null and extra ones are dropped, whereas Java's
                // invoke throws IllegalArgumentException when the count differs.
                var arg = args != null && i < args.Length ? args[i] : null;
                values[i] = arg == null || parameters[i].ParameterType.IsInstanceOfType(arg) ? arg : arg.ToManaged();
            }

            return Java.Lang.Object.FromManaged(method.Invoke(method.IsStatic ? null : obj, values));
        }
    }

    public sealed class Constructor : AccessibleObject
    {
        private readonly System.Reflection.ConstructorInfo constructor;

        internal Constructor(System.Reflection.ConstructorInfo constructor)
        {
            this.constructor = constructor;
        }

        public Java.Lang.Object NewInstance(params Java.Lang.Object[] initargs)
        {
            var parameters = constructor.GetParameters();
            var values = new object[parameters.Length];

            for (var i = 0; i < parameters.Length; i++)
            {
                var arg = initargs != null && i < initargs.Length ? initargs[i] : null;
                values[i] = arg == null || parameters[i].ParameterType.IsInstanceOfType(arg) ? arg : arg.ToManaged();
            }

            return Java.Lang.Object.FromManaged(constructor.Invoke(values));
        }
    }
}
