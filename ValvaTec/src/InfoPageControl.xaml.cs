/*
 * Hosts the info page's XAML and has no logic of its own.
 */
using System.Windows.Controls;

namespace ValvaTec
{
    public partial class InfoPageControl : UserControl
    {
        public InfoPageControl()
        {
            InitializeComponent();
        }
    }
}
