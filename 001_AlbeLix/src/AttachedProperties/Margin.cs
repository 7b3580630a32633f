/*
 * Lets XAML set one side of a FrameworkElement's margin at a time through four attached double
 * properties: MarginLeft, MarginTop, MarginRight and MarginBottom. A change to any of them runs
 * SetMargin. SetMargin reads the element's current Margin and rebuilds it with only the matching
 * side replaced, so each side can be set on its own. The Get methods report 0 for every element.
 */
using System.Windows;

namespace AlbeLix.AttachedProperties
{
    public class Margin
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached(
            nameof(Margin) + "Left", typeof(double), typeof(Margin), new PropertyMetadata(0d, SetMargin));

        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached(
            nameof(Margin) + "Top", typeof(double), typeof(Margin), new PropertyMetadata(0d, SetMargin));

        public static readonly DependencyProperty RightProperty = DependencyProperty.RegisterAttached(
            nameof(Margin) + "Right", typeof(double), typeof(Margin), new PropertyMetadata(0d, SetMargin));

        public static readonly DependencyProperty BottomProperty = DependencyProperty.RegisterAttached(
            nameof(Margin) + "Bottom", typeof(double), typeof(Margin), new PropertyMetadata(0d, SetMargin));

        /// <summary>
        /// WPF calls this only when the attached value actually changes. So setting a side to 0
        /// while that side's attached value is still the default 0 leaves the existing margin
        /// untouched. Elements that are not a FrameworkElement are ignored.
        /// </summary>
        private static void SetMargin(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                double value = (double) e.NewValue;
                string propertyName = e.Property.Name;
                Thickness thickness = element.Margin;
                // Example: Margin is (1,2,3,4) and MarginTop changes to 10. Only the Top
                // comparison matches, which gives (1,10,3,4).
                element.Margin = new Thickness(
                    propertyName.Equals(nameof(Margin) + "Left") ? value : thickness.Left,
                    propertyName.Equals(nameof(Margin) + "Top") ? value : thickness.Top,
                    propertyName.Equals(nameof(Margin) + "Right") ? value : thickness.Right,
                    propertyName.Equals(nameof(Margin) + "Bottom") ? value : thickness.Bottom);
            }
        }

        public static void SetLeft(UIElement element, double value)
        {
            // Writes the left side straight into Margin and keeps the other three. The attached
            // value is not stored, so SetMargin does not run. SetTop, SetRight and SetBottom work
            // the same way.
            if (element is FrameworkElement frameworkElement)
            {
                Thickness thickness = frameworkElement.Margin;
                frameworkElement.Margin = new Thickness(value, thickness.Top, thickness.Right, thickness.Bottom);
            }
        }

        public static double GetLeft(UIElement element)
        {
            return 0d;
        }

        public static void SetTop(UIElement element, double value)
        {
            if (element is FrameworkElement frameworkElement)
            {
                Thickness thickness = frameworkElement.Margin;
                frameworkElement.Margin = new Thickness(thickness.Left, value, thickness.Right, thickness.Bottom);
            }
        }

        public static double GetTop(UIElement element)
        {
            return 0d;
        }

        public static void SetRight(UIElement element, double value)
        {
            if (element is FrameworkElement frameworkElement)
            {
                Thickness thickness = frameworkElement.Margin;
                frameworkElement.Margin = new Thickness(thickness.Left, thickness.Top, value, thickness.Bottom);
            }
        }

        public static double GetRight(UIElement element)
        {
            return 0d;
        }

        public static void SetBottom(UIElement element, double value)
        {
            if (element is FrameworkElement frameworkElement)
            {
                Thickness thickness = frameworkElement.Margin;
                frameworkElement.Margin = new Thickness(thickness.Left, thickness.Top, thickness.Right, value);
            }
        }

        public static double GetBottom(UIElement element)
        {
            return 0d;
        }
    }
}
