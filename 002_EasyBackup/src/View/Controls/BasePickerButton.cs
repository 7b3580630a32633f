/*
 * Abstract toggle button base for pickers whose template holds a popup named PART_Popup. Applying
 * the template finds the popup and hooks its Opened event, and each opening attaches a mouse wheel
 * handler. A wheel turn while the pointer is not directly over the popup closes it and detaches
 * that handler. Subclasses get property change notification through SetProperty and
 * RaisePropertyChanged, which pass this control's PropertyChanged event to a shared helper.
 */
#nullable disable

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using EasyBackup.Helpers;

namespace EasyBackup.View.Controls
{
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    public abstract class BasePickerButton : ToggleButton, INotifyPropertyChanged
    {
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius",
            typeof(CornerRadius), typeof(BasePickerButton), new PropertyMetadata(new CornerRadius(0)));

        public static readonly DependencyProperty DisplayedItemsProperty =
            DependencyProperty.Register("DisplayedItems", typeof(int), typeof(BasePickerButton),
                new PropertyMetadata(7));

        protected Popup _popup;

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public int DisplayedItems
        {
            get => (int)GetValue(DisplayedItemsProperty);
            set => SetValue(DisplayedItemsProperty, value);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must contain a Popup under this name; otherwise _popup is null and the
            // next line throws.
            _popup = GetTemplateChild("PART_Popup") as Popup;

            _popup.Opened += PART_Popup_Opened;
        }

        private void PART_Popup_Opened(object sender, System.EventArgs e)
        {
            // Wheel handling is attached only while the popup is open, once however often it opens.
            MouseWheel -= OnMouseWheel;
            MouseWheel += OnMouseWheel;
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Runs the control's own wheel handling before deciding whether to close the popup.
            base.OnMouseWheel(e);
            if (!_popup.IsMouseDirectlyOver)
            {
                MouseWheel -= OnMouseWheel;
                _popup.IsOpen = false;
            }
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Returns the helper's result so the caller can tell whether the stored value changed;
            // the property name defaults to the calling member.
            return NotifyPropertyChangedHelper.SetProperty(this, PropertyChanged, ref storage, value, propertyName);
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            NotifyPropertyChangedHelper.RaisePropertyChanged(this, PropertyChanged, propertyName);
        }
    }
}
