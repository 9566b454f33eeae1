// Stand-in for Talnonex.WPF.CustomAttributes (outside library, not available): the members this
// program calls, written from its callers.
using System;
using System.ComponentModel;
using System.Reflection;

namespace Talnonex.WPF.CustomAttributes
{
    /// <summary>
    /// Description read from the static string property resourceName of resourceType, such as a
    /// designer-generated Resources class.
    /// </summary>
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private readonly string resourceName;
        private readonly Type resourceType;

        public LocalizedDescriptionAttribute(string resourceName, Type resourceType)
        {
            this.resourceName = resourceName;
            this.resourceType = resourceType;
        }

        public override string Description
            => resourceType.GetProperty(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                   ?.GetValue(null) as string ?? resourceName;
    }
}
