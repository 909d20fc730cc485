/*
 * Shows the first print-plate templet and the first film templet from a bound Templets collection.
 * Whenever Templets is replaced or its contents change, OnTempletsChanged copies each match's id,
 * obverse and reverse amounts and customer flag into one of two TempletShowSelect objects, which
 * serve as DataContexts for two panels. When a type has no match, its object is zeroed instead.
 * Factory is then set from the print plate, else from the film, else to 0. The static Templets
 * callback moves a single collection-changed handler from the old collection to the new one, so
 * only the current collection drives updates.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Printery.Model;
using System.Collections.ObjectModel;

namespace Printery.UI.UIControls
{
	/// <summary>
	/// TempletShowControl.xaml 的交互逻辑
	/// </summary>
	public partial class TempletShowControl : UserControl
	{
		public static DependencyProperty TempletsProperty = null;
		public static DependencyProperty FactoryProperty = null;
		

		static TempletShowControl()
		{
			// The callback runs on every change of Templets. This includes a change to null, which
			// only detaches the old handler; the panels keep their values because
			// OnTempletsChanged returns early.
			TempletsProperty = DependencyProperty.Register("Templets", typeof(ObservableCollection<Templet>), typeof(TempletShowControl),
				new FrameworkPropertyMetadata((d, e) =>
				{
					TempletShowControl control = (TempletShowControl)d;
					// Detaches from the old collection first, so later edits to that collection no
					// longer refresh this control.
					if (e.OldValue != null)
						((ObservableCollection<Templet>)e.OldValue).CollectionChanged -= control.templetsChanged;
					var templetsCollection = (ObservableCollection<Templet>)e.NewValue;
					if (templetsCollection != null)
					{
						// The lambda is stored in a field so that this exact delegate instance can
						// be removed when Templets is replaced.
						control.templetsChanged = (ss, ee) => { control.OnTempletsCollectionChanged(); };
						templetsCollection.CollectionChanged += control.templetsChanged;
					}
					// Refreshes at once, because a newly assigned collection may already contain
					// templets.
					control.OnTempletsChanged();

				}));

			FactoryProperty = DependencyProperty.Register("Factory", typeof(int), typeof
				(TempletShowControl), new FrameworkPropertyMetadata((d, e) =>
				{
					
				}));
		}
		bool isCollectionChanging = false;
		// The handler on the current Templets, removed from it when Templets is replaced.
		System.Collections.Specialized.NotifyCollectionChangedEventHandler templetsChanged = null;

		/// <summary>
		/// Selection state for one templet type. TempletID raises no notification, so only the
		/// amounts and the customer flag update bound elements.
		/// </summary>
		class TempletShowSelect : INotifyPropertyChanged
		{
			private int templetID;
			public int TempletID
			{
				get { return templetID; }
				set { templetID = value; }
			}

			private bool isCustomer = false;
			public bool IsCustomer
			{
				get { return isCustomer; }
				set
				{
					if (isCustomer != value)
					{
						isCustomer = value;
						OnPropertyChanged("IsCustomer");
					}
				}
			}

			private int obverseAmount = 0;
			public int ObverseAmount
			{
				get { return obverseAmount; }
				set
				{
					if (obverseAmount != value)
					{
						obverseAmount = value;
						OnPropertyChanged("ObverseAmount");
					}
				}
			}

			private int reverseAmount = 0;
			public int ReverseAmount
			{
				get { return reverseAmount; }
				set
				{
					if (reverseAmount != value)
					{
						reverseAmount = value;
						OnPropertyChanged("ReverseAmount");
					}
				}
			}

			#region INotifyPropertyChanged 成员

			public event PropertyChangedEventHandler PropertyChanged;

			private void OnPropertyChanged(string propertyName)
			{
				if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
			#endregion
		}
		TempletShowSelect printPlateSelect = null;
		TempletShowSelect filmSelect = null;

		public TempletShowControl()
		{
			InitializeComponent();
			// Bindings under topNode resolve against this control, while the two panels get their
			// own selection objects.
			this.topNode.DataContext = this;

			printPlateSelect = new  TempletShowSelect();
			filmSelect = new TempletShowSelect();

			spType1.DataContext = printPlateSelect;
			spType2.DataContext = filmSelect;
		}
		public ObservableCollection<Templet> Templets
		{
			get { return (ObservableCollection<Templet>)GetValue(TempletsProperty); }
			set { SetValue(TempletsProperty, value); }
		}

		public int Factory
		{
			get { return (int)GetValue(FactoryProperty); }
			set { SetValue(FactoryProperty, value); }
		}
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			
		}

		private void OnTempletsCollectionChanged()
		{
			// Marks that the refresh comes from an edit to the collection rather than from
			// replacing it. The finally block resets the mark even if the refresh throws.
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

		private void OnTempletsChanged()
		{
			if (Templets == null) return;
			// FirstOrDefault takes the first match in collection order, so when there are two
			// print plates, only the earlier one is shown.
			var printPlateItems = Templets.Where(d => d.TempletType == TempletType.PrintPlate);
			var filmItems = Templets.Where(d => d.TempletType == TempletType.Film);
			var printPlate = printPlateItems.FirstOrDefault();
			var film = filmItems.FirstOrDefault();
			if (printPlate != null)
			{
				printPlateSelect.TempletID = printPlate.TempletID;
				printPlateSelect.ObverseAmount = printPlate.ObverseAmount;
				printPlateSelect.ReverseAmount = printPlate.ReverseAmount;
				printPlateSelect.IsCustomer = printPlate.IsCustomer;
			}
			else
			{
				// With no print plate, every field is reset so the panel does not keep showing a
				// templet that was removed.
				printPlateSelect.TempletID = 0;
				printPlateSelect.ObverseAmount = 0;
				printPlateSelect.ReverseAmount = 0;
				printPlateSelect.IsCustomer = false;
			}
			if (film != null)
			{
				filmSelect.TempletID = film.TempletID;
				filmSelect.ObverseAmount = film.ObverseAmount;
				filmSelect.ReverseAmount = film.ReverseAmount;
				filmSelect.IsCustomer = film.IsCustomer;
			}
			else
			{
				filmSelect.TempletID = 0;
				filmSelect.ObverseAmount = 0;
				filmSelect.ReverseAmount = 0;
				filmSelect.IsCustomer = false;
			}

			if (film != null || printPlate != null)
			{
				// The print plate takes priority: a plate with Factory 2 and a film with Factory 5
				// give 2, and a film alone gives 5.
				Factory = printPlate != null ? printPlate.Factory : film.Factory;
			}
			else
			{
				Factory = 0;
			}
		}
	}
}
