using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using WPFUserControlLibrary.Properties;

namespace WPFUserControlLibrary.Tests
{
    /// <summary>
    /// Mono reads every attribute of an assembly when a ResourceManager is made for it, and cannot
    /// load ThemeInfoAttribute (PresentationFramework). Under Mono the Resources class is handed a
    /// manager over the same embedded resources that skips that step.
    /// </summary>
    internal static class MonoResources
    {
        public static void Install()
        {
            var field = typeof(Resources).GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic);
            if (Type.GetType("Mono.Runtime") != null && field.GetValue(null) == null)
                field.SetValue(null, new EmbeddedResources());
        }

        private class EmbeddedResources : ResourceManager
        {
            private readonly ResourceSet resources = new ResourceSet(
                typeof(Resources).Assembly.GetManifestResourceStream("WPFUserControlLibrary.Properties.Resources.resources"));

            public override string GetString(string name, CultureInfo culture) => resources.GetString(name);
        }
    }
}
