/*
 * Defines five attached properties that describe a glyph: its width, height, template, docking
 * side and margin. Each property is reached through the static Get/Set pair that XAML uses for
 * attached properties. The class itself only stores the values and does no layout or drawing. A
 * style or template that reads these properties decides how they are used. Width and height both
 * default to 16.0, the dock defaults to Dock.Left and the margin defaults to zero.
 */
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Extensions
{
    public static class GlyphManager
    {
        /// <summary>
        /// The getter's unboxing cast to double depends on the registered type, because SetValue
        /// rejects values of any other type.
        /// </summary>
        public static readonly DependencyProperty GlyphWidthProperty =
            DependencyProperty.RegisterAttached("GlyphWidth", typeof(double), typeof(GlyphManager), new PropertyMetadata(16.0));

        public static double GetGlyphWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(GlyphWidthProperty);
        }

        public static void SetGlyphWidth(DependencyObject obj, double value)
        {
            obj.SetValue(GlyphWidthProperty, value);
        }

        public static readonly DependencyProperty GlyphHeightProperty =
            DependencyProperty.RegisterAttached("GlyphHeight", typeof(double), typeof(GlyphManager), new PropertyMetadata(16.0));

        public static double GetGlyphHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(GlyphHeightProperty);
        }

        public static void SetGlyphHeight(DependencyObject obj, double value)
        {
            obj.SetValue(GlyphHeightProperty, value);
        }

        /// <summary>
        /// This is typed as object, so a DataTemplate, a Geometry or anything else can be stored
        /// here, and nothing checks the value.
        /// </summary>
        public static readonly DependencyProperty GlyphTemplateProperty =
            DependencyProperty.RegisterAttached("GlyphTemplate", typeof(object), typeof(GlyphManager), new PropertyMetadata(null));

        public static object GetGlyphTemplate(DependencyObject obj)
        {
            return obj.GetValue(GlyphTemplateProperty);
        }

        public static void SetGlyphTemplate(DependencyObject obj, object value)
        {
            obj.SetValue(GlyphTemplateProperty, value);
        }

        // Using a DependencyProperty as the backing store for GlyphDock.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty GlyphDockProperty =
            DependencyProperty.RegisterAttached("GlyphDock", typeof(Dock), typeof(GlyphManager), new PropertyMetadata(Dock.Left));

        public static Dock GetGlyphDock(DependencyObject obj)
        {
            return (Dock)obj.GetValue(GlyphDockProperty);
        }

        public static void SetGlyphDock(DependencyObject obj, Dock value)
        {
            obj.SetValue(GlyphDockProperty, value);
        }

        // Using a DependencyProperty as the backing store for GlyphMargin.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty GlyphMarginProperty =
            DependencyProperty.RegisterAttached("GlyphMargin", typeof(Thickness), typeof(GlyphManager), new PropertyMetadata(new Thickness(0)));

        public static Thickness GetGlyphMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(GlyphMarginProperty);
        }

        public static void SetGlyphMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(GlyphMarginProperty, value);
        }
    }
}
