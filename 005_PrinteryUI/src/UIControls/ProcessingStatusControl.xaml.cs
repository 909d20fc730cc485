using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Printery.Model;
using Torravio.Common;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// ProcessingStatusControl.xaml 的交互逻辑
    /// </summary>
    public partial class ProcessingStatusControl : Label
    {
        private static DependencyProperty StatusProperty = null;

        static ProcessingStatusControl()
        {
            // The callback runs only when Status actually changes, so a control left at the enum's
            // default value never gets its text or colour set.
            StatusProperty = DependencyProperty.Register("Status", typeof(ProcessingStatus), typeof(ProcessingStatusControl), new FrameworkPropertyMetadata(new PropertyChangedCallback((d, e) =>
            {
                ProcessingStatusControl c = (ProcessingStatusControl)d;
                c.StatusChanged();
            })));

        }

        public ProcessingStatusControl()
        {
            this.InitializeComponent();
        }

        public ProcessingStatus Status
        {
            get { return (ProcessingStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        private void StatusChanged()
        {
            this.Content = EnumUtils.GetName(Status);

            switch (Status)
            {
                case ProcessingStatus.下单:
                    this.Foreground = Brushes.Blue;
                    break;
                case ProcessingStatus.制作完成:
                    this.Foreground = Brushes.Red;
                    break;
                case ProcessingStatus.已接单:
                    this.Foreground = Brushes.Black;
                    break;
                case ProcessingStatus.制作中:
                    this.Foreground = Brushes.Green;
                    break;
                // Unlisted values and 其他 leave Foreground untouched, so the previous status's
                // colour remains.
                default:
                case ProcessingStatus.其他:
                    break;
            }
        }
    }
}
