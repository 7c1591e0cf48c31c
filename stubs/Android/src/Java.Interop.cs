// Stands in for Mono.Android: Java.Interop ([Export]).
using System;

namespace Java.Interop
{
    /// <summary>Marks a managed method to be exported to Java under a name.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}
