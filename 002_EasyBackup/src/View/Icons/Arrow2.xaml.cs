/*
 * Code-behind for an arrow icon whose direction is chosen by the PointLeft dependency property,
 * and Angle maps PointLeft to 180 when it is true and to 0 otherwise.
 */
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Icons
{
    /// <summary>
    /// Interaktionslogik für Arrow2.xaml
    /// </summary>
    public partial class Arrow2 : UserControl
    {
        public bool PointLeft
        {
            get { return (bool)GetValue(PointLeftProperty); }
            set { SetValue(PointLeftProperty, value); }
        }

        public static readonly DependencyProperty PointLeftProperty =
            DependencyProperty.Register("PointLeft", typeof(bool), typeof(Arrow2), new PropertyMetadata(false));
        public Arrow2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Angle has no setter and is recomputed from PointLeft on every read.
        /// </summary>
        public int Angle
        {
            get
            {
                return PointLeft ? 180 : 0;
            }
        }
    }
}
