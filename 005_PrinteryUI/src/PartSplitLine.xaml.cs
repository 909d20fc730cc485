/*
 * Code-behind for a UserControl with no logic of its own beyond loading its XAML content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace Printery.UI
{
    /// <summary>
    /// Interaction logic for PartSplitLine.xaml
    /// </summary>
    public partial class PartSplitLine : UserControl
    {
        public PartSplitLine()
        {
            this.InitializeComponent();
        }
    }
}
