using System.Windows.Controls;

namespace EasyBackup.View.Icons
{
    /// <summary>
    /// Interaction logic for AddIcon.xaml
    /// </summary>
    public partial class AddIcon : UserControl
    {
        public AddIcon()
        {
            InitializeComponent();
        }
    }
}
