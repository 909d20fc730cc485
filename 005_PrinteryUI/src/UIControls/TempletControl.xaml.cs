/*
 * Lets the user edit a list of Templet items through two fixed rows, one for print plates and one
 * for film, each backed by a private TempletSelect. Assigning Templets, or any change to that
 * collection, refills both rows from the first item of each type and sets Factory from those
 * items. Edits in a row flow back through BindChanged, which creates, updates or removes items of
 * that row's type. While a refill runs, isCollectionChanging is true, so the row updates it causes
 * may write into existing items but never add or remove one. A new Factory value is pushed into
 * every item, and the remaining handlers move focus and selection into the amount text boxes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Printery.Bll;
using Printery.Model;
using System.Collections.Specialized;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// TempletControl.xaml 的交互逻辑
    /// </summary>
    public partial class TempletControl : UserControl
    {
        /// <summary>
        /// Registered in the static constructor. Its default is null, and OnTempletsChanged returns
        /// early on null, so the rows get no handlers until a collection is assigned.
        /// </summary>
        public static DependencyProperty TempletsProperty = null;
        /// <summary>
        /// Defaults to 0, the default of int. WPF runs its callback only when the value really
        /// changes, so assigning the current factory again rewrites no items.
        /// </summary>
        public static DependencyProperty FactoryProperty = null;

        public TempletControl()
        {
            InitializeComponent();

            // The factory combo box is filled once, here, from the comrade list of type Factory,
            // and is not reloaded afterwards.
            global::Bll.ComradeBll bll = Printery.Bll.BllFactory.GetBll<global::Bll.ComradeBll>();

            List<Comrade> comradeList = bll.GetComradeList(ComradeType.Factory);
            cbbFactory.ItemsSource = comradeList;

            // The top node binds to the control itself, so its XAML can reach Templets and
            // Factory. The two row panels instead bind to their own TempletSelect.
            topNode.DataContext = this;

            // Both rows are created once and kept for the control's lifetime, so the handlers
            // attached in OnTempletsChanged always target the same two objects.
            printPlateSelect = new TempletSelect();
            filmSelect = new TempletSelect();

            spType1.DataContext = printPlateSelect;
            spType2.DataContext = filmSelect;
        }

        static TempletControl()
        {
            TempletsProperty = DependencyProperty.Register("Templets",
                                                   typeof(ObservableCollection<Templet>),
                                                   typeof(TempletControl),
                                                   new FrameworkPropertyMetadata(
                                                       delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                                                       {
                                                           TempletControl tc = (TempletControl)d;
                                                           // Detaching from the old collection stops it from
                                                           // refilling this control's rows after it has been
                                                           // replaced.
                                                           if (e.OldValue != null)
                                                               ((ObservableCollection<Templet>)e.OldValue).CollectionChanged -= tc.templetsChanged;

                                                           ObservableCollection<Templet> value = (ObservableCollection<Templet>)e.NewValue;
                                                           if (value != null)
                                                           {

                                                               // A new delegate is stored for each assignment, so
                                                               // that exact instance can be removed when Templets
                                                               // changes again.
                                                               tc.templetsChanged = delegate(object ss, NotifyCollectionChangedEventArgs ee)
                                                               {
                                                                   tc.OnTempletsCollectionChanged();
                                                               };
                                                               value.CollectionChanged += tc.templetsChanged;

                                                           }

                                                           // This also runs when the new value is null, but the
                                                           // refill then returns at once and the rows keep what
                                                           // they last showed.
                                                           tc.OnTempletsCollectionChanged();
                                                       }

                                                 ));

            FactoryProperty = DependencyProperty.Register("Factory",
                                                   typeof(int),
                                                   typeof(TempletControl),
                                                   new FrameworkPropertyMetadata(
                                                       delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
                                                       {
                                                           TempletControl tc = (TempletControl)d;
                                                           // e.NewValue is never null here because the property
                                                           // type is int.
                                                           tc.OnFactoryChanged((int)e.NewValue);

                                                       }

                                                 ));
        }

        /// <summary>
        /// True only inside OnTempletsCollectionChanged. BindChanged reads it to avoid adding or
        /// removing items while the rows are being filled from the list.
        /// </summary>
        private bool isCollectionChanging = false;
        // The handler on the current Templets, removed from it when Templets is replaced.
        private NotifyCollectionChangedEventHandler templetsChanged = null;

        private TempletSelect printPlateSelect = null;
        private TempletSelect filmSelect = null;

        /// <summary>
        /// View model for one row of the editor. It holds the selected template, the customer flag
        /// and the front and back amounts.
        /// </summary>
        private class TempletSelect : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            public int TempletID { get; set; }

            /// <summary>
            /// IsCustomer, ObverseAmount and ReverseAmount raise PropertyChanged only when the
            /// value differs, so assigning an equal value during a refill does not reach
            /// BindChanged.
            /// </summary>
            private bool isCustomer = false;
            public bool IsCustomer
            {
                get
                {
                    return isCustomer;
                }
                set
                {
                    if (isCustomer != value)
                    {
                        isCustomer = value;
                        this.OnPropertyChanged("IsCustomer");
                    }
                }
            }


            private int obverseAmount = 0;
            public int ObverseAmount
            {
                get
                {
                    return obverseAmount;
                }
                set
                {
                    if (obverseAmount != value)
                    {
                        obverseAmount = value;
                        this.OnPropertyChanged("ObverseAmount");
                    }
                }
            }

            private int reverseAmount = 0;
            public int ReverseAmount
            {
                get
                {
                    return reverseAmount;
                }
                set
                {
                    if (reverseAmount != value)
                    {
                        reverseAmount = value;
                        this.OnPropertyChanged("ReverseAmount");
                    }
                }
            }

            private void OnPropertyChanged(string propertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }


        /// <summary>
        /// Applies one changed row field to the list. While either amount is positive, the first
        /// item of the row's type is updated, or created and added if none exists. Otherwise every
        /// item of that type is removed. It does nothing while Templets is null.
        /// </summary>
        private void BindChanged(TempletType templetType, string propertyName)
        {
            if (this.Templets == null)
                return;


            if (templetType == TempletType.PrintPlate)
            {
                // A row counts as used only while at least one amount is above zero. Zero or
                // negative amounts on both sides take the removal branch.
                if (printPlateSelect.ObverseAmount > 0 || printPlateSelect.ReverseAmount > 0)
                {
                    var selects = Templets.Where(d => d.TempletType == TempletType.PrintPlate);

                    // Only the first item of this type is edited. Any further print plate items
                    // stay as they are.
                    Templet templet = selects.FirstOrDefault();

                    bool isExist = (templet != null);

                    if (templet == null)
                    {
                        templet = new Templet();
                        templet.Factory = Factory;
                        templet.TempletType = TempletType.PrintPlate;
                        templet.IsCustomer = printPlateSelect.IsCustomer;
                    }

                    // Only the field named by the change is copied. An item created here by typing
                    // a front quantity of 3 has ObverseAmount 3 and the row's customer flag, and its
                    // other fields keep their Templet defaults until edited.
                    switch (propertyName)
                    {
                        case "TempletID":
                            templet.TempletID = printPlateSelect.TempletID;
                            break;
                        case "ObverseAmount":
                            templet.ObverseAmount = printPlateSelect.ObverseAmount;
                            break;
                        case "ReverseAmount":
                            templet.ReverseAmount = printPlateSelect.ReverseAmount;
                            break;
                        case "IsCustomer":
                            templet.IsCustomer = printPlateSelect.IsCustomer;
                            break;
                    }

                    // Add raises CollectionChanged, which refills both rows from the list. Any row
                    // value not yet copied into the new item, such as an earlier chosen TempletID,
                    // is then overwritten by the item's value.
                    if (!isExist && !isCollectionChanging)
                        Templets.Add(templet);
                }
                else
                {
                    if (!isCollectionChanging)
                    {
                        // Stepping i back after RemoveAt keeps adjacent matches from being
                        // skipped. For [Plate A, Film B, Plate C], A is removed at index 0, B is
                        // then checked at index 0 and kept, and C is removed at index 1. Each
                        // removal triggers its own refill.
                        for (int i = 0; i < Templets.Count; i++)
                        {
                            if (Templets[i].TempletType == TempletType.PrintPlate)
                            {
                                Templets.RemoveAt(i--);
                            }
                        }
                    }
                }
            }
            else if (templetType == TempletType.Film)
            {
                // Same steps as the print plate branch, using filmSelect and TempletType.Film.
                if (filmSelect.ObverseAmount > 0 || filmSelect.ReverseAmount > 0)
                {
                    var selects = Templets.Where(d => d.TempletType == TempletType.Film);

                    Templet templet = selects.FirstOrDefault();

                    bool isExist = (templet != null);

                    if (templet == null)
                    {
                        templet = new Templet();
                        templet.Factory = Factory;
                        templet.TempletType = TempletType.Film;
                        templet.IsCustomer = filmSelect.IsCustomer;
                    }

                    switch (propertyName)
                    {
                        case "TempletID":
                            templet.TempletID = filmSelect.TempletID;
                            break;
                        case "ObverseAmount":
                            templet.ObverseAmount = filmSelect.ObverseAmount;
                            break;
                        case "ReverseAmount":
                            templet.ReverseAmount = filmSelect.ReverseAmount;
                            break;
                        case "IsCustomer":
                            templet.IsCustomer = filmSelect.IsCustomer;
                            break;
                    }

                    if (!isExist && !isCollectionChanging)
                        Templets.Add(templet);
                }
                else
                {
                    // Removes every film item, not just the first, when both film amounts are zero
                    // or less.
                    if (!isCollectionChanging)
                    {
                        for (int i = 0; i < Templets.Count; i++)
                        {
                            if (Templets[i].TempletType == TempletType.Film)
                            {
                                Templets.RemoveAt(i--);
                            }
                        }
                    }
                }
            }

        }

        public ObservableCollection<Templet> Templets
        {
            get
            {
                return (ObservableCollection<Templet>)this.GetValue(TempletsProperty);
            }
            set
            {
                this.SetValue(TempletsProperty, value);
            }
        }

        public int Factory
        {
            get
            {
                return (int)this.GetValue(FactoryProperty);
            }
            set
            {
                this.SetValue(FactoryProperty, value);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The finally block clears the flag even if the refill throws, so later row edits can
        /// still add or remove items. A refill nested inside a BindChanged removal also ends with
        /// the flag back at false, which is the value BindChanged had on entry.
        /// </summary>
        private void OnTempletsCollectionChanged()
        {
            isCollectionChanging = true;

            try
            {
                OnTempletsChanged();
            }
            finally
            {
                isCollectionChanging = false;
            }
        }

        /// <summary>
        /// Copies the first print plate item and the first film item into their rows, then attaches
        /// the row handlers and sets Factory. It must run inside OnTempletsCollectionChanged,
        /// because once handlers exist each assignment below reaches BindChanged.
        /// </summary>
        private void OnTempletsChanged()
        {
            if (this.Templets == null)
                return;

            var printPlates = Templets.Where(d => d.TempletType == TempletType.PrintPlate);
            var films = Templets.Where(d => d.TempletType == TempletType.Film);

            Templet printPlateTemplet = printPlates.FirstOrDefault();
            Templet filmTemplet = films.FirstOrDefault();

            if (printPlateTemplet != null)
            {
                printPlateSelect.TempletID = printPlateTemplet.TempletID;
                printPlateSelect.ObverseAmount = printPlateTemplet.ObverseAmount;
                printPlateSelect.ReverseAmount = printPlateTemplet.ReverseAmount;
                printPlateSelect.IsCustomer = printPlateTemplet.IsCustomer;
            }
            else
            {
                // With no item of this type the row is reset to empty. Its zero amounts would send
                // BindChanged to the removal branch, which the flag skips.
                printPlateSelect.TempletID = 0;
                printPlateSelect.ObverseAmount = 0;
                printPlateSelect.ReverseAmount = 0;
                printPlateSelect.IsCustomer = false;
            }

            if (filmTemplet != null)
            {
                filmSelect.TempletID = filmTemplet.TempletID;
                filmSelect.ObverseAmount = filmTemplet.ObverseAmount;
                filmSelect.ReverseAmount = filmTemplet.ReverseAmount;
                filmSelect.IsCustomer = filmTemplet.IsCustomer;
            }
            else
            {
                filmSelect.TempletID = 0;
                filmSelect.ObverseAmount = 0;
                filmSelect.ReverseAmount = 0;
                filmSelect.IsCustomer = false;
            }

            // Edits made in either row flow back into the list through BindChanged. Each handler
            // equals the one an earlier refill added, so removing it first keeps one per row.
            PropertyChangedEventHandler printPlateChanged = delegate(object d, PropertyChangedEventArgs e)
            {
                BindChanged(TempletType.PrintPlate, e.PropertyName);
            };
            printPlateSelect.PropertyChanged -= printPlateChanged;
            printPlateSelect.PropertyChanged += printPlateChanged;

            PropertyChangedEventHandler filmChanged = delegate(object d, PropertyChangedEventArgs e)
            {
                BindChanged(TempletType.Film, e.PropertyName);
            };
            filmSelect.PropertyChanged -= filmChanged;
            filmSelect.PropertyChanged += filmChanged;

            // The print plate item's factory wins. With plate factory 5 and film factory 7,
            // Factory becomes 5 and OnFactoryChanged then rewrites the film item to 5 as well.
            if (printPlateTemplet != null || filmTemplet != null)
            {
                this.Factory = printPlateTemplet != null ? printPlateTemplet.Factory : filmTemplet.Factory;
            }
            else
            {
                // An empty list resets Factory to 0. If it was already 0, no callback runs.
                this.Factory = 0;
            }
        }

        /// <summary>
        /// Writes the new factory into every item of either type, including the change made by the
        /// refill itself. A null Templets leaves nothing to update.
        /// </summary>
        private void OnFactoryChanged(int factory)
        {
            if (this.Templets != null)
            {
                foreach (var templet in Templets)
                {
                    templet.Factory = factory;
                }
            }
        }

        /// <summary>
        /// When a checkbox is ticked, searches its logical parent and that parent's descendants for
        /// a node named txtAmount. It then focuses that box and selects its text so a quantity can
        /// be typed straight away.
        /// </summary>
        private void TempletChecked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)sender;

            DependencyObject parent = LogicalTreeHelper.GetParent(chk);

            TextBox txt = LogicalTreeHelper.FindLogicalNode(parent, "txtAmount") as TextBox;

            if (txt != null)
            {
                txt.Focus();
                txt.SelectAll();
            }
        }

        /// <summary>
        /// Selects the whole text and marks the event handled so it does not travel on to parent
        /// elements.
        /// </summary>
        private void TextSelectAll(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox txt = (TextBox)sender;

                txt.SelectAll();

                e.Handled = true;
            }

        }

        /// <summary>
        /// Marking the preview event handled keeps the TextBox from processing the click itself, so
        /// no caret is placed at the click point. The box is focused directly instead.
        /// </summary>
        private void TextPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                {
                    e.Handled = true;
                    TextBox txt = (TextBox)sender;

                    txt.Focus();
                }
            }
        }
    }
}
