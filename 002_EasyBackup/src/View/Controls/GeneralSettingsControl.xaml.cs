/*
 * Only loads the control's XAML content through InitializeComponent and holds no other logic.
 */
using System.Windows.Controls;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaction logic for GeneralSettingsControl.xaml
    /// </summary>
    public partial class GeneralSettingsControl : UserControl
    {
        public GeneralSettingsControl()
        {
            InitializeComponent();
        }
    }
}
