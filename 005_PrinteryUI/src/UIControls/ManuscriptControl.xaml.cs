/*
 * Shows every manuscript as a checkable item and keeps the checked items in step with the integer
 * list bound to the Manuscripts dependency property. The constructor loads the manuscripts once,
 * wraps each in a ManuscriptSelect and hooks its PropertyChanged, so ticking or unticking an item
 * adds or removes its id in the current list object itself. In the other direction, assigning a
 * new list to Manuscripts runs ManuscriptsChanged, which sets each item's IsChecked to match it.
 * The list is edited in place, so the caller's own reference sees every change.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Printery.Model;
using Printery.Bll;
using Bll;
using System.ComponentModel;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// ManuscriptControl.xaml 的交互逻辑
    /// </summary>
    public partial class ManuscriptControl : UserControl
    {
        private static DependencyProperty ManuscriptsProperty = null;

        static ManuscriptControl()
        {
            // The callback runs only when Manuscripts is given a different value, so the in-place
            // Add and Remove done by the item handlers never call it back.
            ManuscriptsProperty = DependencyProperty.Register("Manuscripts", typeof(List<int>), typeof(ManuscriptControl), new FrameworkPropertyMetadata((d, e) =>
                {
                    var ctrl = (ManuscriptControl)d;
                    ctrl.ManuscriptsChanged((List<int>)e.NewValue);
                }));
        }

        public ManuscriptControl()
        {
            InitializeComponent();

            // The manuscript list is read once here; manuscripts added later do not appear in this
            // control.
            var manuscriptBll = BllFactory.GetBll<ManuscriptBll>();
            var allManuscripts = manuscriptBll.GetAllManuscript();
            var selects = new List<ManuscriptSelect>();
            foreach (var manuscript in allManuscripts)
            {
                var select = new ManuscriptSelect
                {
                    IsChecked = false,
                    Manuscript = manuscript.ManuscriptID,
                    Name = manuscript.Name
                };
                // Each item's handler writes its checked state back into whatever list Manuscripts
                // holds at that moment.
                select.PropertyChanged += (s, ee) =>
                {
                    if (ee.PropertyName == "IsChecked")
                    {
                        var ms = (ManuscriptSelect)s;
                        if (ms.IsChecked)
                        {
                            // When Manuscripts is null a tick is shown but not recorded, and the
                            // Exists test stops an id from being added twice.
                            if (this.Manuscripts != null && !this.Manuscripts.Exists(d => d == ms.Manuscript))
                            {
                                this.Manuscripts.Add(ms.Manuscript);
                            }
                        }
                        else 
                        {
                            // Removing is done only when the id is present, so unticking an item
                            // the list never held changes nothing.
                            if (this.Manuscripts != null && this.Manuscripts.Exists(d => d == ms.Manuscript))
                            {
                                this.Manuscripts.Remove(select.Manuscript);
                            }
                        }
                    }
                };
                selects.Add(select);
            }
            // ManuscriptsChanged reads the items back from this DataContext, so it must stay this
            // List of ManuscriptSelect.
            lbManuscript.DataContext = selects;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        public List<int> Manuscripts { get { return (List<int>)GetValue(ManuscriptsProperty); } set { SetValue(ManuscriptsProperty, value); } }

        /// <summary>
        /// Row model for one checkable manuscript, pairing its id and name with a checked flag that
        /// the list binds to.
        /// </summary>
        class ManuscriptSelect : INotifyPropertyChanged
        {
            public int Manuscript { get; set; }
            public string Name { get; set; }

            private bool isChecked = false;
            /// <summary>
            /// The setter raises PropertyChanged on every assignment, even when the value is the
            /// same.
            /// </summary>
            public bool IsChecked
            {
                get { return isChecked; }
                set
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(string propertyName)
            {
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Brings each item's checkbox in line with a newly assigned list; a null or empty list
        /// unticks every item.
        /// </summary>
        private void ManuscriptsChanged(List<int> manuscripts)
        {
            var source = lbManuscript.DataContext as List<ManuscriptSelect>;
            // Returns without doing anything when the DataContext is not the item list built in
            // the constructor.
            if (source == null) return;

            foreach (var ms in source)
            {
                if (manuscripts == null || manuscripts.Count==0) 
                {
                    if(ms.IsChecked)
                        ms.IsChecked = false;
                }
                else
                {
                    bool isChecked = manuscripts.Exists(d => ms.Manuscript == d);
                    // The state is compared first because a set always raises PropertyChanged;
                    // after the update the handler finds the list already matching, so it leaves
                    // it unchanged.
                    if (ms.IsChecked != isChecked)
                        ms.IsChecked = isChecked;
                }
            }
        }
    }
}
