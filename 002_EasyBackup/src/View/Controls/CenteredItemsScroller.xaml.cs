/*
 * Shows a vertical list inside a fixed-height window and shifts the list by its top margin so the
 * item at SelectedIndex sits in the middle, under a selector border. CalculateControl measures the
 * tallest item container once the inner list is loaded, sizes the control to DisplayedItems rows
 * and calls MoveItems to reposition. Changes to ItemsSource, TextStyle or DisplayedItems rerun
 * that calculation, while SelectedIndex changes only call MoveItems. The mouse wheel, clicks on
 * items and the up and down arrows all change the selection through ChangeSelectionByIndex. The
 * row height in _itemsHeight is shared by measuring, recolouring and positioning.
 */
using EasyBackup.View.Extensions;
using EasyBackup.Helpers;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for CenteredItemsScroller.xaml
    /// </summary>
    public partial class CenteredItemsScroller : UserControl
    {
        /// <summary>
        /// Tallest item container height seen so far, in whole pixels; it only ever grows, so rows
        /// that later shrink keep the old height. While it is zero, MoveItems places the list's top
        /// at Height / 2.
        /// </summary>
        private int _itemsHeight = 0;
        /// <summary>
        /// The default of 25 applies only until CalculateControl or SetForeground writes the
        /// measured row height here.
        /// </summary>
        public static readonly DependencyProperty SelectorHeightProperty = DependencyProperty.Register("SelectorHeight", 
            typeof(int), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(25));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", 
            typeof(IEnumerable), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(null, OnItemsSourceChanged));

        /// <summary>
        /// Changing this only repositions the list through MoveItems; it does not update
        /// SelectedItem, which only ChangeSelectionByIndex writes.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", 
            typeof(int), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(0, OnSelectedIndexChanged));

        /// <summary>
        /// There is no change callback, so assigning SelectedItem from outside neither selects nor
        /// moves anything.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", 
            typeof(object), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(null));

        public static readonly DependencyProperty SelectorBackgroundProperty = DependencyProperty.Register("SelectorBackground", 
            typeof(Brush), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(Brushes.AliceBlue));

        public static readonly DependencyProperty SelectorBorderBrushProperty = DependencyProperty.Register("SelectorBorderBrush", 
            typeof(Brush), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(Brushes.CornflowerBlue));

        public static readonly DependencyProperty SelectorBorderThicknessProperty = DependencyProperty.Register("SelectorBorderThickness", 
            typeof(Thickness), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(new Thickness(1)));

        public static readonly DependencyProperty SelectorForegroundProperty = DependencyProperty.Register("SelectorForeground", 
            typeof(Brush), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register("TextStyle", 
            typeof(Style), 
            typeof(CenteredItemsScroller), 
            new PropertyMetadata(null, OnTextStyleChanged));

        /// <summary>
        /// CalculateControl multiplies this by the row height to set Height, e.g. 5 rows of 25 px
        /// with no padding give 125.
        /// </summary>
        public static readonly DependencyProperty DisplayedItemsProperty = DependencyProperty.Register("DisplayedItems",
            typeof(int),
            typeof(CenteredItemsScroller),
            new PropertyMetadata(5, OnDisplayedItemsChanged));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius",
            typeof(CornerRadius),
            typeof(CenteredItemsScroller),
            new PropertyMetadata(new CornerRadius(0)));

        public int SelectorHeight
        {
            get { return (int)GetValue(SelectorHeightProperty); }
            set { SetValue(SelectorHeightProperty, value); }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public Brush SelectorBackground
        {
            get { return (Brush)GetValue(SelectorBackgroundProperty); }
            set { SetValue(SelectorBackgroundProperty, value); }
        }

        public Brush SelectorBorderBrush
        {
            get { return (Brush)GetValue(SelectorBorderBrushProperty); }
            set { SetValue(SelectorBorderBrushProperty, value); }
        }

        public Thickness SelectorBorderThickness
        {
            get { return (Thickness)GetValue(SelectorBorderThicknessProperty); }
            set { SetValue(SelectorBorderThicknessProperty, value); }
        }

        public Brush SelectorForeground
        {
            get { return (Brush)GetValue(SelectorForegroundProperty); }
            set { SetValue(SelectorForegroundProperty, value); }
        }

        public Style TextStyle
        {
            get { return (Style)GetValue(TextStyleProperty); }
            set { SetValue(TextStyleProperty, value); }
        }

        public int DisplayedItems
        {
            get { return (int)GetValue(DisplayedItemsProperty); }
            set { SetValue(DisplayedItemsProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public CenteredItemsScroller()
        {
            InitializeComponent();
            // Containers and their ActualHeight only exist once the inner list has loaded, so the
            // first measurement waits for this event; earlier calls are skipped by the IsLoaded
            // checks.
            PART_List.Loaded += OnLoaded;
        }

        #region DependencyPropertyChanged

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CenteredItemsScroller;
            control.CalculateControl();
        }

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CenteredItemsScroller;
            control.MoveItems();
        }
        
        private static void OnTextStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CenteredItemsScroller;
            control.CalculateControl();
        }

        private static void OnDisplayedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as CenteredItemsScroller;
            control.CalculateControl();
        }

        #endregion

        #region MouseHandling

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            // Converts the wheel delta into whole lines, rounding toward zero and reversing the
            // sign so rolling down moves to later items: at 120 per line, -120 gives offset 1, 240
            // gives -2 and -60 gives 0.
            var offset = e.Delta < 0 ? -(int)System.Math.Ceiling((double)e.Delta / Mouse.MouseWheelDeltaForOneLine) : -(int)System.Math.Floor((double)e.Delta / Mouse.MouseWheelDeltaForOneLine);
            ChangeSelectionByOffset(offset);
            // Marking the event handled stops ancestors' ordinary wheel handlers from also
            // reacting to the same turn.
            e.Handled = true;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        #endregion

        #region ControlLogic

        private void ChangeSelectionByOffset(int offset)
        {
            var index = SelectedIndex + offset;
            // MathHelper.Clamp is given the bounds 0 and Count - 1; with an empty list the upper
            // bound is -1, but ChangeSelectionByIndex then returns without selecting.
            index = MathHelper.Clamp(index, 0, PART_List.Items.Count - 1);

            ChangeSelectionByIndex(index);
        }

        private void ChangeSelectionByIndex(int index)
        {
            // Guards the Items indexer below; on an empty list nothing changes, SelectedIndex
            // included.
            if (PART_List.Items.Count == 0) return;

            // Setting SelectedIndex first runs OnSelectedIndexChanged, which moves the list,
            // before SelectedItem is read at the new index.
            SelectedIndex = index;
            SelectedItem = PART_List.Items[SelectedIndex];
        }

        /// <summary>
        /// Recolours the visual descendants of each item container, SelectorForeground for the
        /// selected index and the control's own Foreground for the rest, and raises _itemsHeight
        /// and SelectorHeight when a taller container appears.
        /// </summary>
        private void SetForeground()
        {
            if (PART_List.IsLoaded && PART_List.Items != null && PART_List.Items.Count > 0)
            {   
                for (int i = 0; i < PART_List.Items.Count; i++)
                {
                    var container = (FrameworkElement)PART_List.ItemContainerGenerator.ContainerFromIndex(i);

                    var children = GetAllChildren(container);

                    if (i == SelectedIndex)
                    {
                        SetForegroundOnControls(children, SelectorForeground);
                    }
                    else
                    {
                        SetForegroundOnControls(children, Foreground);
                    }

                    // Same growth rule as CalculateControl, so rows that grow after layout still
                    // size the selector; Height is not recalculated here.
                    if ((int)container.ActualHeight > _itemsHeight)
                    {
                        _itemsHeight = (int)container.ActualHeight;
                        SelectorHeight = _itemsHeight;
                    }
                }
            }
        }

        private void SetForegroundOnControls(List<object> elements, Brush foreground)
        {
            foreach(var element in elements)
            {
                SetForegroundOnControl(element, foreground);
            }
        }

        private void SetForegroundOnControl(object element, Brush foreground)
        {
            if(element != null)
            {
                // TextBlock is not a Control in WPF, so it needs its own branch; other elements
                // such as panels are left untouched.
                if(element is Control)
                {
                    (element as Control).Foreground = foreground;
                }
                else if (element is TextBlock)
                {
                    (element as TextBlock).Foreground = foreground;
                }
            }
        }

        private void MoveItems()
        {
            if (PART_List.IsLoaded && PART_List.Items != null && PART_List.Items.Count > 0)
            {
                // Puts the selected row's centre at half the control's height. Example: Height
                // 125, row 25, index 3 gives 62.5 - 75 - 12 = -24.5, so that row spans 50.5 to
                // 75.5. _itemsHeight / 2 is integer division, so odd row heights round down.
                var top = ((Height / 2) - (_itemsHeight * SelectedIndex) - (_itemsHeight / 2));
                PART_List.Margin = new Thickness(0, top, 0, 0);
            }
        }

        #endregion

        #region CalculationLogic

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CalculateControl();
        }

        /// <summary>
        /// Measures containers, sizes the control, stretches the selector and root over the side
        /// padding, then recentres; it does nothing until the list is loaded and non-empty.
        /// </summary>
        private void CalculateControl()
        {
            if (PART_List.IsLoaded && PART_List.Items != null && PART_List.Items.Count > 0)
            {
                for (int i = 0; i < PART_List.Items.Count; i++)
                {
                    // ContainerFromIndex returns null for items whose container has not been
                    // generated yet, and those are skipped.
                    var container = (ContentPresenter)PART_List.ItemContainerGenerator.ContainerFromIndex(i);

                    if(container != null)
                    {
                        if ((int)container.ActualHeight > _itemsHeight)
                        {
                            _itemsHeight = (int)container.ActualHeight;
                        }
                    }
                }

                // Height covers exactly DisplayedItems rows plus vertical padding, e.g. 25 * 5 + 4
                // + 4 = 133.
                Height = (_itemsHeight * DisplayedItems) + Padding.Top + Padding.Bottom;
                SelectorHeight = _itemsHeight;


                // Negative side margins equal to the padding make the selector border and root
                // reach over the left and right padding.
                PART_SelectorBorder.Margin = new Thickness(-Padding.Left, 0, -Padding.Right, 0);
                PART_Root.Margin = new Thickness(-Padding.Left, 0, -Padding.Right, 0);

                MoveItems();   
            }
        }

        /// <summary>
        /// Walks the visual tree depth-first, each parent before its descendants, keeping only
        /// UIElements but recursing into every child so elements below other nodes are still found.
        /// </summary>
        private List<object> GetAllChildren(DependencyObject parent)
        {
            var children = new List<object>();

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is UIElement)
                {
                    children.Add(child);
                }

                children.AddRange(GetAllChildren(child));
            }

            return children;
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Recolours on each layout update, so the highlight follows the selection without the
        /// selection code touching colours.
        /// </summary>
        private void TextBlock_LayoutUpdated(object sender, System.EventArgs e)
        {
            SetForeground();
        }

        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var sendingTextBlock = (TextBlock)sender;
            // Maps the clicked text back to its item through its DataContext; IndexOf gives -1
            // when that item is not in the list.
            var index = PART_List.Items.IndexOf(sendingTextBlock.DataContext);

            if (SelectedIndex == index)
            {
                // Clicking the row that is already selected flips the ToggleButton that
                // XamlTreeHelper.TryFindParent returns: true becomes false, false becomes true,
                // and null stays null.
                var toggleButton = XamlTreeHelper.TryFindParent<System.Windows.Controls.Primitives.ToggleButton>(this);

                if(toggleButton != null)
                {
                    toggleButton.IsChecked = toggleButton.IsChecked?.Equals(false);
                }               
            }
            else
            {
                ChangeSelectionByIndex(index);
                CalculateControl();
            }

            e.Handled = true;
        }

        private void Control_MouseEnter(object sender, MouseEventArgs e)
        {
            var control = sender as CenteredItemsScroller;

            if (control != null)
            {
                // The arrows appear on hover and become Hidden rather than Collapsed on leave, so
                // they keep their layout space and the content does not shift.
                MoveUp.Visibility = Visibility.Visible;
                MoveDown.Visibility = Visibility.Visible;
            }
        }

        private void Control_MouseLeave(object sender, MouseEventArgs e)
        {
            var control = sender as CenteredItemsScroller;

            if (control != null)
            {
                MoveUp.Visibility = Visibility.Hidden;
                MoveDown.Visibility = Visibility.Hidden;
            }
        }

        private void MoveUp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Stops at the first item instead of wrapping.
            var index = SelectedIndex == 0 ? 0 : SelectedIndex - 1;
            ChangeSelectionByIndex(index);
            CalculateControl();
        }

        private void MoveDown_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Stays on the last item instead of wrapping; on an empty list the computed index is
            // 1, but ChangeSelectionByIndex ignores it.
            var index = PART_List.Items.Count == (SelectedIndex + 1) ? SelectedIndex : SelectedIndex + 1;
            ChangeSelectionByIndex(index);
            CalculateControl();
        }

        #endregion
    }
}
