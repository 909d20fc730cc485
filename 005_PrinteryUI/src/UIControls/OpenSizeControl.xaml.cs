/*
 * Shows the full name of an open-size record in a label, looked up by its integer id. Setting
 * OpenSize fires the change callback registered in the static constructor, which asks OpenSizeBll
 * for the record and writes its FullName to Content, or an empty string when the id is not
 * positive or no record comes back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Printery.Model;
using Printery.Bll;
using Bll;

namespace Printery.UI.UIControls
{
    public partial class OpenSizeControl : Label
    {
        public static DependencyProperty OpenSizeProperty = null;
        

        static OpenSizeControl()
        {
            // No default value is given, so OpenSize starts at 0, and the callback runs only on a
            // real change; a control never assigned keeps its initial Content.
            OpenSizeProperty = DependencyProperty.Register("OpenSize", typeof(int), typeof(OpenSizeControl),
               new FrameworkPropertyMetadata(new PropertyChangedCallback((d, e) =>
               {
                   var os = (OpenSizeControl)d;
                   os.OpenSizeChanged();
               })));
            
        }

        public OpenSizeControl()
        {
            InitializeComponent();
            
        }

        public int OpenSize
        {
            get { return (int)GetValue(OpenSizeProperty); }
            set { SetValue(OpenSizeProperty, value); }
        }

        private void OpenSizeChanged()
        {
            if (OpenSize > 0)
            {
                var bll = BllFactory.GetBll<OpenSizeBll>();
                var model = bll.GetOpenSize(OpenSize);
                Content = model != null ? model.FullName : "";
            }
            else
            {
                Content = "";
            }
        }
    }
}
