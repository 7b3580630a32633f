/*
 * Arrow user control whose PointLeft flag, false by default, drives a computed Angle of 180 when
 * true and 0 otherwise, for the markup to rotate the arrow.
 */
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Icons
{
    /// <summary>
    /// Interaction logic for Arrow.xaml
    /// </summary>
    public partial class Arrow : UserControl
    {
        /// <summary>
        /// Registering PointLeft as a dependency property lets markup bind or style it, and the
        /// false default leaves Angle at 0 unless it is set.
        /// </summary>
        public static readonly DependencyProperty PointLeftProperty = DependencyProperty.Register(
                                                                                                  "PointLeft",
                                                                                                  typeof(bool),
                                                                                                  typeof(Arrow),
                                                                                                  new PropertyMetadata(false));

        public Arrow()
        {
            InitializeComponent();
        }

        public bool PointLeft
        {
            get => (bool)GetValue(PointLeftProperty);
            set => SetValue(PointLeftProperty, value);
        }

        public int Angle => PointLeft ? 180 : 0;
    }
}
