/*
 * Displays a ProcessingStatus as a label. When the Status dependency property changes, the
 * registered callback calls StatusChanged. StatusChanged sets the text from EnumUtils.GetName and
 * picks a foreground brush for the status.
 */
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
            // WPF runs this callback only when the effective value changes. Setting Status to its
            // current or default value therefore leaves Content and Foreground as they are, and a
            // new control shows no text until Status first differs from the default.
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
            // The text is set before the switch and apart from it, so it updates for every status,
            // even those that keep the earlier colour.
            this.Content = EnumUtils.GetName(Status);

            switch (Status)
            {
                case ProcessingStatus.Created:
                    this.Foreground = Brushes.Blue;
                    break;
                case ProcessingStatus.Processed:
                    this.Foreground = Brushes.Red;
                    break;
                case ProcessingStatus.Accepted:
                    this.Foreground = Brushes.Black;
                    break;
                case ProcessingStatus.Producing:
                    this.Foreground = Brushes.Green;
                    break;
                // Unlisted values and Other leave Foreground untouched, so the previous status's
                // colour remains.
                default:
                case ProcessingStatus.Other:
                    break;
            }
        }
    }
}
