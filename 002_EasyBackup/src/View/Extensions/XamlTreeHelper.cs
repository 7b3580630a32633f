using System.Windows;
using System.Windows.Media;

namespace EasyBackup.View.Extensions
{
    public static class XamlTreeHelper
    {
        /// <summary>
        /// The nearest parent of the given type, following the visual tree and, where it ends
        /// (as inside a Popup), the logical tree.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = child is Visual ? VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
            if (parent == null)
            {
                return null;
            }
            return parent as T ?? TryFindParent<T>(parent);
        }
    }
}
