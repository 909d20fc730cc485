/*
 * Pairs a print-art tick with its calculator's input control and keeps both in a PrintArtsData,
 * whose Data holds the input's serialized text through a two-way binding. Each user change of
 * either field raises ArtsDataChanged with that data object. Reset and LoadPrintArts set both
 * fields under dataSetting and raise the event once afterwards. ArtsChecked and ArtsUnChecked show
 * and hide the input control.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Printery.Model;
using Printery.UI.Code.Calculate;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// One print art to tick, with its calculator's input control: the print-arts twin of
    /// PostProcessItemControl.
    /// </summary>
    public partial class ArtsItemControl : StackPanel
    {
        public class ArtsDataChangedEventArgs : EventArgs
        {
            public PrintArtsData NewData { get; set; }
        }

        public class PrintArtsData : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public int PrintArtsID { get; set; }

            private bool isChecked = false;
            public bool IsChecked
            {
                get { return isChecked; }
                set
                {
                    // Setting the same value raises nothing, so neither does a repeated tick or an
                    // unchanged input text.
                    if (isChecked != value)
                    {
                        isChecked = value;
                        OnPropertyChanged("IsChecked");
                    }
                }
            }

            private string data = "";
            public string Data
            {
                get { return data; }
                set
                {
                    if (data != value)
                    {
                        data = value;
                        OnPropertyChanged("Data");
                    }
                }
            }

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Set while Reset or LoadPrintArts change the data, which then raise one event.
        /// </summary>
        private bool dataSetting = false;

        public event EventHandler<ArtsDataChangedEventArgs> ArtsDataChanged;

        public PrintArts Arts { get; private set; }

        public PrintArtsData Data { get; private set; }

        private BaseCalculateInputControl InputControl { get; set; }

        public ArtsItemControl(PrintArts arts)
        {
            InitializeComponent();
            Arts = arts;
            Data = new PrintArtsData() { PrintArtsID = arts.PrintArtsID };
            Data.PropertyChanged += (s, e) =>
            {
                if (dataSetting) return;
                // Checking first serializes the input, so the handlers see its current values.
                if (e.PropertyName == "IsChecked" && Data.IsChecked && InputControl != null)
                    InputControl.SerializeData();
                // Any other change, including input edits arriving through the binding, is
                // forwarded as one ArtsDataChanged.
                OnArtsDataChanged();
            };
            topNode.DataContext = this;

            // Picked by the art's Calculator value; when no calculator or input control results,
            // the item is only a tick.
            Calculator calculator = Calculator.CreateCalculator(arts.Calculator);
            InputControl = calculator == null ? null : calculator.CreateInputControl();
            if (InputControl != null)
            {
                // DataContext is this control, so the path Data.Data reaches PrintArtsData.Data.
                InputControl.DataContext = this;
                // Hidden until the art is ticked.
                InputControl.Visibility = Visibility.Collapsed;
                // Two-way: input edits write the serialized text back into Data.Data, which raises
                // ArtsDataChanged, and loaded text flows into the control.
                InputControl.SetBinding(BaseCalculateInputControl.DataProperty, new Binding("Data.Data") { Mode = BindingMode.TwoWay });
                topNode.Children.Add(InputControl);
            }
        }

        public void Reset()
        {
            try
            {
                dataSetting = true;
                Data.IsChecked = false;
                Data.Data = "";
            }
            finally
            {
                dataSetting = false;
            }
            // Raised even when neither value changed, e.g. when resetting an item that is already
            // unticked and empty.
            OnArtsDataChanged();
        }

        public void LoadPrintArts(PartArt partArt)
        {
            try
            {
                dataSetting = true;
                // Under dataSetting the tick does not call SerializeData, so the loaded text
                // reaches the input control through the binding instead of being overwritten by
                // the control's current values.
                Data.Data = partArt.Data;
                Data.IsChecked = true;
            }
            finally
            {
                dataSetting = false;
            }
            OnArtsDataChanged();
        }

        private void OnArtsDataChanged()
        {
            if (ArtsDataChanged != null)
                ArtsDataChanged(this, new ArtsDataChangedEventArgs() { NewData = Data });
        }

        /// <summary>
        /// Without a calculator there is no input control, and the tick shows nothing more.
        /// </summary>
        private void ArtsChecked(object sender, RoutedEventArgs e)
        {
            if (InputControl != null) InputControl.Visibility = Visibility.Visible;
        }

        private void ArtsUnChecked(object sender, RoutedEventArgs e)
        {
            if (InputControl != null) InputControl.Visibility = Visibility.Collapsed;
        }
    }
}
