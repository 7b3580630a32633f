/*
 * Code-behind for the hard drive and lock icon, whose constructor only loads its XAML.
 */
using System.Windows.Controls;

namespace EasyBackup.View.Icons
{
    /// <summary>
    /// Interaktionslogik für HardDriveAndLock.xaml
    /// </summary>
    public partial class HardDriveAndLock : UserControl
    {
        public HardDriveAndLock()
        {
            InitializeComponent();
        }
    }
}
