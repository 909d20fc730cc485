/*
 * Shows an employee's name in a label for the employee number held in the Comrade dependency
 * property. Each change of that number runs a change callback that looks the record up through
 * ComradeBll and writes its Name into Content. Nothing runs while the value stays at its default
 * of 0, so Content is left as the XAML sets it.
 */
using System.Windows;
using System.Windows.Controls;
using Printery.Bll;
using Printery.Model;
using Bll;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// ComradeNameControl.xaml 的交互逻辑
    /// </summary>
    public partial class ComradeNameControl : System.Windows.Controls.Label
    {
        
        static DependencyProperty ComradeProperty = null;
        /// <summary>
        /// 员工编号
        /// </summary>
        public int Comrade
        {
            get { return (int)GetValue(ComradeProperty); }
            set { SetValue(ComradeProperty, value); }
        }
        static ComradeNameControl()
        {
            // The callback runs only when the effective value changes, so setting the same number
            // again does not repeat the lookup.
            ComradeProperty = DependencyProperty.Register("Comrade", typeof(int), typeof(ComradeNameControl), new FrameworkPropertyMetadata((d, e) =>
            {
                ComradeNameControl control = (ComradeNameControl)d;
                control.ComradeChanged();
            }));
             
        }
       
        
        
        public ComradeNameControl()
        {
            InitializeComponent();
        }

        private void Comrade_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        
        private void ComradeChanged()
        {

            ComradeBll comradebll = BllFactory.GetBll<ComradeBll>();
            Comrade comrade = comradebll.GetComrade(Comrade);
            // An unknown number clears the label instead of keeping the previous name.
            Content = comrade != null ? comrade.Name : "";
            
        }
    }
}
