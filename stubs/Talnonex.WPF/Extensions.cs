// Stand-in for Talnonex.WPF.Extensions (outside library, not available): the members this program
// calls, written from its callers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Talnonex.WPF.Extensions
{
    /// <summary>
    /// Acts on the binding of a dependency property; a property with no binding is left alone.
    /// </summary>
    public static class FrameworkElementExtensions
    {
        public static UpdateSourceTrigger GetUpdateSourceTrigger(this FrameworkElement element, DependencyProperty dp)
            => element.GetBindingExpression(dp)?.ParentBinding.UpdateSourceTrigger ?? UpdateSourceTrigger.Default;

        public static void UpdateSource(this FrameworkElement element, DependencyProperty dp)
            => element.GetBindingExpression(dp)?.UpdateSource();

        public static void UpdateTarget(this FrameworkElement element, DependencyProperty dp)
            => element.GetBindingExpression(dp)?.UpdateTarget();

        public static void Validation_ClearInvalid(this FrameworkElement element, DependencyProperty dp)
        {
            var expression = element.GetBindingExpression(dp);
            if (expression != null)
                Validation.ClearInvalid(expression);
        }
    }
}
