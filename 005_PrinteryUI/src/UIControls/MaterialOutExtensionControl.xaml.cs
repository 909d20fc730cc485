/*
 * A label that tells which part, and which processing that part belongs to, a material issue is
 * for. Setting the Part dependency property looks the part up and then its processing, writes a
 * sentence naming them, and shows the label. It hides the label when no part can be found.
 */
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using Printery.Bll;
using Bll;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// MaterialOutExtensionControl.xaml 的交互逻辑
    /// </summary>
    public partial class MaterialOutExtensionControl : System.Windows.Controls.Label
    {
        private static DependencyProperty PartProperty = null;

        static MaterialOutExtensionControl()
        {
            // Any change of Part rebuilds the text, but the default of 0 raises no change, so the
            // label keeps its XAML state until Part is set.
            PartProperty = DependencyProperty.Register("Part", typeof(int), typeof(MaterialOutExtensionControl), new FrameworkPropertyMetadata((d, e) =>
            {
                MaterialOutExtensionControl control = (MaterialOutExtensionControl)d;
                control.OnPartChanged();
            }));
        }

        public MaterialOutExtensionControl()
        {
            InitializeComponent();
        }

        public int Part { get { return (int)GetValue(PartProperty); } set { SetValue(PartProperty, value); } }

        private void OnPartChanged()
        {
            var partBll = BllFactory.GetBll<PartBll>();
            Part part=null;
            // An id of zero or less is not looked up, which leaves part null and hides the label.
            if (Part > 0)
            {
                part = partBll.GetPart(Part);
            }

            if (part != null)
            {
                var processingBll = BllFactory.GetBll<ProcessingBll>();
                var processing = processingBll.GetProcessing(part.Processing);
                string content = null;
                // When the part's processing is not found, the sentence names only the part.
                if (processing != null) 
                {
                    content = string.Format("用于“{0}”的部件“{1}”。", processing.Name, part.Name);
                }
                else 
                {
                    content = string.Format("用于部件“{0}”。", part.Name);
                }

                this.Content = content;
                this.Visibility = Visibility.Visible;
            }
            else 
            {
                this.Content = "";
                // Collapsed rather than hidden, so the label takes no space in the layout.
                this.Visibility = Visibility.Collapsed;
            }
        }

    }
}
