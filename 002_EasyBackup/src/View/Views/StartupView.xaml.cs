/*
 * Startup view whose constructor only loads its XAML-defined content.
 */
using AbDefault;
using EasyBackup.Model.Enums;
using System.Windows.Controls;
using AlbeLix.Helper;
using AbNotification.Enums;
using EasyBackup.View.Controls;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for StartupView.xaml
    /// </summary>
    public partial class StartupView : UserControl
    {
        public StartupView()
        {
            InitializeComponent();
        }
    }
}
