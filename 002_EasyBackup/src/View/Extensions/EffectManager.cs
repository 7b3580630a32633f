/*
 * Declares two attached properties, BorderEffect and ContentEffect, each typed as object with a
 * null default, together with the static Get/Set pair that XAML needs in order to use them. The
 * class only stores these values, and whatever style or template reads them decides how they are
 * applied.
 */
using System.Windows;
using System.Windows.Media.Effects;
namespace EasyBackup.View.Extensions
{
    public static class EffectManager
    {
        /// <summary>
        /// Because the type is object and not Effect, any value can be stored here.
        /// </summary>
        public static readonly DependencyProperty BorderEffectProperty =
            DependencyProperty.RegisterAttached("BorderEffect", typeof(object), typeof(EffectManager), new PropertyMetadata(null));

        public static object GetBorderEffect(DependencyObject obj)
        {
            return obj.GetValue(BorderEffectProperty);
        }

        public static void SetBorderEffect(DependencyObject obj, object value)
        {
            obj.SetValue(BorderEffectProperty, value);
        }

        public static readonly DependencyProperty ContentEffectProperty =
            DependencyProperty.RegisterAttached("ContentEffect", typeof(object), typeof(EffectManager), new PropertyMetadata(null));

        public static object GetContentEffect(DependencyObject obj)
        {
            return obj.GetValue(ContentEffectProperty);
        }

        public static void SetContentEffect(DependencyObject obj, object value)
        {
            obj.SetValue(ContentEffectProperty, value);
        }
    }
}
