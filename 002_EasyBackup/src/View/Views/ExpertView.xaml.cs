using System.Windows.Controls;

namespace EasyBackup.View.Views
{
    /// <summary>
    /// Interaction logic for ExpertView.xaml
    /// </summary>
    public partial class ExpertView : UserControl
    {
        public ExpertView()
        {
            InitializeComponent();
        }
    }
}
