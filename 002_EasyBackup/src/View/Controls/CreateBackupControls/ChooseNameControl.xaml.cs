/*
 * Code-behind that only builds the control's XAML-defined content through InitializeComponent and
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Controls.CreateBackupControls
{
    /// <summary>
    /// Interaction logic for ChooseNameControl.xaml
    /// </summary>
    public partial class ChooseNameControl : UserControl
    {
        public ChooseNameControl()
        {
            InitializeComponent();
        }
    }
}
