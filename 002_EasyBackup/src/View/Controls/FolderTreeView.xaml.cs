using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EasyBackup.ViewModel.ViewModels;
using AbLanguage.Model;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for FolderTreeView.xaml
    /// </summary>
    public partial class FolderTreeView
    {
        public FolderTreeView()
        {
            InitializeComponent();

            //make sure scroll events get sent to the parent
            PreviewMouseWheel += OnMouseWheel;
        }

        #region DependencyProperties

        public static readonly DependencyProperty FoldersProperty = DependencyProperty.Register(
            "Folders",
            typeof(ObservableCollection<FolderItemViewModel>),
            typeof(FolderTreeView),
            new PropertyMetadata(default(ObservableCollection<FolderItemViewModel>)));

        public ObservableCollection<FolderItemViewModel> Folders
        {
            get => (ObservableCollection<FolderItemViewModel>)GetValue(FoldersProperty);
            set => SetValue(FoldersProperty, value);
        }

        //It is necessary to have another property that contains all folders listed by the user, not visible in the UI
        //This other list has to be used to determine which folders were selected by the user
        //Just pass this ObservableCollection to this user control when initializing Folders property
        public static readonly DependencyProperty PredefinedUncheckedFoldersProperty = DependencyProperty.Register(
            "PredefinedUncheckedFolders",
            typeof(ObservableCollection<string>),
            typeof(FolderTreeView),
            new PropertyMetadata(default(ObservableCollection<string>)));

        public ObservableCollection<string> PredefinedUncheckedFolders
        {
            get => (ObservableCollection<string>)GetValue(PredefinedUncheckedFoldersProperty);
            set => SetValue(PredefinedUncheckedFoldersProperty, value);
        }

        #endregion

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Handled == false)
            {
                e.Handled = true;
                MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {RoutedEvent = MouseWheelEvent, Source = sender};
                if (((Control) sender).Parent is UIElement parent)
                {
                    parent.RaiseEvent(eventArg);
                }
            }
        }

        // need to specially catch these for make them click-able
        // as apparently Hyperlink/FormattedTextBlock blocks the official "MouseLeftButtonDown" events
        // https://stackoverflow.com/questions/8140184/make-a-text-block-hyperlink-clickable
        // "Hyperlink will block the LeftMouseDown event from being raised, you'll need to register a handler with MouseLeftButtonDown and pass true for handledEventsToo for this to work"
        // https://stackoverflow.com/a/37118930
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject);

            if (treeViewItem is null)
                return;

            // collapse/expand tree item on mouse click
            treeViewItem.IsExpanded = !treeViewItem.IsExpanded;

            e.Handled = true;
        }

        static T VisualUpwardSearch<T>(DependencyObject source) where T : DependencyObject
        {
            while (source != null && !(source is T))
                source = VisualTreeHelper.GetParent(source);

            return source as T;
        }

    }
}
