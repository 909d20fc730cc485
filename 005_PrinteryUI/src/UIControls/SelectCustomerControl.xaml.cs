/*
 * Text box with a suggestion popup for picking an existing Comrade by name. Each text change
 * queries ComradeBll for up to ten name matches filtered by ComradeType, fills lstList and opens
 * popList, with the first entry preselected. Up and Down cycle through the list while it is open,
 * and Return or a click on an entry's label picks one. SelectCustomer is the single place a choice
 * lands: it sets SelectedCustomer and CustomerName, closes the popup and raises
 * SelectComradeChanged. Typing away from the picked name drops the selection again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Printery.Model;
using Printery.Bll;
using Bll;
namespace Printery.UI.UIControls
{
    public partial class SelectCustomerControl : UserControl
    {
        /// <summary>
        /// Its change callback is empty, so reactions to typing come from txtName_TextChanged, not
        /// from this property.
        /// </summary>
        private static DependencyProperty CustomerNameProperty = null;

        public string CustomerName
        {
            get { return (string)GetValue(CustomerNameProperty); }
            set { SetValue(CustomerNameProperty, value); }
        }

        /// <summary>
        /// Sent as the filter on every search, so a change takes effect from the next keystroke.
        /// </summary>
        private ComradeType _ComradeType;

        public ComradeType ComradeType
        {
            get 
            { 
                return _ComradeType; 
            }
            set 
            { 
                _ComradeType = value; 
            }
        }

        static SelectCustomerControl()
        {

            CustomerNameProperty = DependencyProperty.Register("CustomerName", typeof(string), typeof(SelectCustomerControl),
                                                               new FrameworkPropertyMetadata(new PropertyChangedCallback((d, e) =>
                                                               {
                                                               })));

        }

        private Comrade selectedCustomer=null;
        public SelectCustomerControl()
        {
            this.InitializeComponent();
            this.lstList.Width = Width;
            txtName.DataContext = this;
            
            
        }
        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text set before the control has loaded starts no search.
            if (!IsLoaded)
                return;
            
            try
            {

                if (SelectedCustomer != null)
                {
                    // The text no longer matches the chosen name, so the user is editing: the
                    // selection is dropped, which blanks CustomerName and raises the event with
                    // null. The typed text is then put back, and the caret is moved to its end.
                    if( CustomerName != SelectedCustomer.Name) 
                    {
                        var typedName = CustomerName;
                        SelectCustomer(null);
                        CustomerName = typedName;
                        txtName.SelectionStart = txtName.Text.Length;
                    }
                    
                }
             
                if (!string.IsNullOrEmpty(CustomerName))
                {
                    var bll = new ComradeBll();
                    // At most 10 matches are asked for, using the current text and ComradeType.
                    var result = bll.GetComradeList(10, CustomerName, ComradeType);
                    if (result.Count > 0)
                    {
                        lstList.DataContext = result;
                        // Preselecting the top match lets Return accept it without any arrow key.
                        lstList.SelectedIndex = 0;
                        popList.IsOpen = true;
                        e.Handled = true;
                    }
                    else
                    {
                        popList.IsOpen = false;
                    }
                }
                else
                {
                    popList.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                // Failures only go to debug output, and the popup is closed so no stale match can
                // be picked.
                System.Diagnostics.Debug.WriteLine(ex);
                // Any failure during the search or selection leaves the popup shut.
                popList.IsOpen = false;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualWidth is only known after layout, so the list width is set again here to match
            // the control.
            lstList.Width = this.ActualWidth;
        }

        private void SelectThisSupplier(object sender, MouseButtonEventArgs e)
        {
            // Each entry's Label carries its Comrade in Tag; the popup closes even when Tag holds
            // none.
            var supplier = ((Label)sender).Tag as Comrade;
            if (supplier != null)
            {
                SelectCustomer(supplier);
            }
            popList.IsOpen = false;
        }

        
        public Comrade SelectedCustomer
        {
            get
            {
                return selectedCustomer;
            }
            set
            {
                selectedCustomer = value;
                // The field changes at once, so code reading SelectedCustomer sees the new value
                // immediately. Only the yellow background and the tooltip are deferred to the
                // dispatcher.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (selectedCustomer != null)
                        {
                            txtName.Background = Brushes.Yellow;
                            this.ToolTip = "选择了已存在的客户";
                        }
                        else
                        {
                            txtName.Background = Brushes.White;
                            this.ToolTip = null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }));
            }
        }

        public event EventHandler<SelectUserChangedEventArgs> SelectComradeChanged;

        public class SelectUserChangedEventArgs : RoutedEventArgs
        {
            private Comrade _SelectedComrade;

            public Comrade SelectedComrade
            {
                get { return _SelectedComrade; }
                set { _SelectedComrade = value; }
            }
        }

        private void OnSelectComradeChanged(Comrade c)
        {
            if (SelectComradeChanged != null)
            {
                var args = new SelectUserChangedEventArgs();
                // Handlers get the result of Clone() rather than the stored instance; a null
                // selection is passed on as null.
                args.SelectedComrade = c!=null?(Comrade)c.Clone():null;
                SelectComradeChanged(this, args);
            }
        }

        /// <summary>
        /// SelectedCustomer is set before CustomerName, so a text change caused by the new name
        /// finds it equal to the selection and keeps it.
        /// </summary>
        private void SelectCustomer(Comrade comrade)
        {
            SelectedCustomer = comrade;
            CustomerName = comrade!=null?comrade.Name:"";
            popList.IsOpen = false;
            OnSelectComradeChanged(SelectedCustomer);
        }

        private void txtName_KeyDown(object sender, KeyEventArgs e)
        {
            
        }

        private void txtName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are handled only while the popup shows items; otherwise the box behaves
            // normally.
            if (!popList.IsOpen || lstList.Items.Count == 0)
                return;
            switch (e.Key)
            {
                case Key.Down:
                    // Movement wraps around: with 10 items, Down at index 9 goes to 0, and Up at 0
                    // goes to 9.
                    if (lstList.SelectedIndex < lstList.Items.Count - 1)
                    {
                        lstList.SelectedIndex++;
                    }
                    else
                    {
                        lstList.SelectedIndex = 0;
                    }
                    break;
                case Key.Up:
                    if (lstList.SelectedIndex > 0)
                    {
                        lstList.SelectedIndex--;
                    }
                    else
                    {
                        lstList.SelectedIndex = lstList.Items.Count - 1;
                    }
                    break;
                case Key.Return:
                    {
                        // If nothing is selected, the cast yields null and SelectCustomer clears
                        // the current choice.
                        var model = (Comrade)lstList.SelectedItem;
                        SelectCustomer(model);
                        e.Handled = true;
                    }
                    break;
                case Key.Right:
                    break;
            }
        }    

        /// <summary>
        /// Sends keyboard focus to txtName instead of the control itself.
        /// </summary>
        public void Focus()
        {
            txtName.Focus();
        }
    }
}
