/*
 * Code-behind for a user control; its constructor only loads the layout declared in its XAML.
 */
using AbDefault;
using AbGui.Controls;
using EasyBackup.View.Controls;
using System.Windows;
using System.Windows.Controls;

namespace EasyBackup.View.Controls
{
    /// <summary>
    /// Interaktionslogik für PlanSchedule.xaml
    /// </summary>
    public partial class PlanSchedule : UserControl
    {
        public PlanSchedule()
        {
            // Without this call, the controls declared in the XAML would never be created and the
            // control would stay empty.
            InitializeComponent();
        }
    }
}
