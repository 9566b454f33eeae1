using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPFCustomControlLibrary.Helpers
{
    public static class ViewportHelper
    {
        /// <summary>
        /// True when the element is shown and lies at least partly inside the viewport of the
        /// ScrollViewer that holds it; false for null.
        /// </summary>
        public static bool IsInViewport(FrameworkElement element)
        {
            if (element == null || !element.IsVisible)
                return false;

            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is ScrollViewer))
                parent = VisualTreeHelper.GetParent(parent);
            if (!(parent is ScrollViewer scrollViewer))
                return false;

            var bounds = element.TransformToAncestor(scrollViewer).TransformBounds(new Rect(element.RenderSize));
            return new Rect(scrollViewer.RenderSize).IntersectsWith(bounds);
        }
    }
}
