/*
 * A Freezable carrying one object in the Data dependency property; an instance placed in resources
 * can take a binding and hand its value to elements that cannot reach the source themselves.
 */
using System.Windows;

namespace EasyBackup.Helpers
{
    public class BindingProxy : Freezable
    {
        /// <summary>
        /// Freezable requires this override to create new instances when it clones.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get => GetValue(DataProperty);
            set => SetValue(DataProperty, value);
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register(nameof(Data), typeof(object), typeof(BindingProxy));
    }
}
