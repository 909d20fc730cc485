/*
 * Shows every print art as a selectable item and keeps those items in step with the bound Arts
 * collection of PartArt entries. On Loaded it builds one PopupExpander per art group that has
 * arts, plus top-level items for ungrouped arts. It wires each item's ArtsDataChanged to
 * PartArtInputChanged, which adds, updates or removes the matching PartArt. In the other
 * direction, replacing Arts or changing its contents calls PartArtsChanged, which refreshes every
 * item from the collection. The shared updating flag stops either direction from re-entering the
 * other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Bll;
using Printery.Bll;
using Printery.Model;

namespace Printery.UI.UIControls
{
    public partial class ArtsControl : UserControl
    {
        private static DependencyProperty ArtsProperty = null;

        static ArtsControl()
        {
            // For each new Arts value, the callback detaches the stored handler from the old
            // collection, refreshes all items, then attaches a fresh handler to the new
            // collection. Exceptions from refreshes triggered by collection changes are written to
            // Debug output and swallowed, so they never reach the code that modified the
            // collection.
            ArtsProperty = DependencyProperty.Register(
                "Arts",
                typeof(ObservableCollection<PartArt>),
                typeof(ArtsControl),
                new FrameworkPropertyMetadata(
                    new PropertyChangedCallback((d, e) =>
                    {
                        ArtsControl uc = (ArtsControl)d;
                        if (e.OldValue != null)
                            ((ObservableCollection<PartArt>)e.OldValue).CollectionChanged -= uc.artsChanged;
                        uc.PartArtsChanged();

                        ObservableCollection<PartArt> newArts = (ObservableCollection<PartArt>)e.NewValue;
                        if (newArts != null)
                        {
                            uc.artsChanged = (ss, ee) =>
                            {
                                try
                                {
                                    uc.PartArtsChanged();
                                }
                                catch (Exception ex)
                                {
                                    Debug.WriteLine(ex);
                                }
                            };
                            newArts.CollectionChanged += uc.artsChanged;
                        }
                    })
                )
            );
        }

        // The handler on the current Arts, removed from it when Arts is replaced.
        private System.Collections.Specialized.NotifyCollectionChangedEventHandler artsChanged = null;

        private bool isBack = false;
        /// <summary>
        /// Read only in UserControl_Loaded, so it must be set before the control loads to affect
        /// which arts are listed. When true, GetPrintArtsList receives true; otherwise it receives
        /// null.
        /// </summary>
        public bool IsBack
        {
            get
            {
                return isBack;
            }
            set
            {
                isBack = value;
            }
        }

        public ObservableCollection<PartArt> Arts
        {
            get
            {
                return (ObservableCollection<PartArt>)GetValue(ArtsProperty);
            }
            set
            {
                SetValue(ArtsProperty, value);
            }
        }

        public ArtsControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PrintArtsBll artBll = BllFactory.GetBll<PrintArtsBll>();
            PrintArtsGroupBll groupBll = BllFactory.GetBll<PrintArtsGroupBll>();
            // Cleared first, so loading again does not add every art a second time.
            spArts.Children.Clear();

            List<PrintArtsGroup> groups = groupBll.GetAllArtGroup();

            List<PrintArts> allArts = artBll.GetPrintArtsList(IsBack ? true as bool? : null);

            foreach (PrintArtsGroup group in groups)
            {
                // Groups without arts get no expander, and arts whose Group is neither 0 nor a
                // loaded group's ID are not shown at all.
                List<PrintArts> arts = allArts.FindAll(a => a.Group == group.PrintArtsGroupID);
                if (arts != null && arts.Count > 0)
                {
                    PopupExpander pe = new PopupExpander();
                    pe.Header = group.Name;
                    pe.Width = 150;
                    pe.Margin = new Thickness(5, 0, 5, 0);

                    spArts.Children.Add(pe);

                    foreach (PrintArts art in arts)
                    {
                        ArtsItemControl artControl = new ArtsItemControl(art);
                        artControl.ArtsDataChanged += (ss, ee) =>
                        {
                            PartArtInputChanged(ee.NewData);
                        };
                        pe.Children.Add(artControl);
                        // Sets the new item's initial state from Arts, which may already hold
                        // entries when the control loads.
                        RefreshItem(artControl);
                    }
                }
            }

            // Group 0 marks ungrouped arts, which go directly into spArts instead of into an
            // expander.
            foreach (PrintArts art in allArts)
            {
                if (art.Group == 0)
                {
                    ArtsItemControl artControl = new ArtsItemControl(art);
                    artControl.MinWidth = 150;
                    artControl.Margin = new Thickness(5, 0, 5, 0);
                    artControl.ArtsDataChanged += (ss, ee) =>
                    {
                        PartArtInputChanged(ee.NewData);
                    };
                    spArts.Children.Add(artControl);
                    RefreshItem(artControl);
                }
            }
        }

        /// <summary>
        /// Reentrancy guard shared by both sync directions. Without it, Arts.Add or RemoveAt below
        /// would raise CollectionChanged and run PartArtsChanged, which would refresh items in the
        /// middle of an edit.
        /// </summary>
        bool updating = false;
        public void PartArtInputChanged(ArtsItemControl.PrintArtsData data)
        {
            if (updating) return;
            try
            {
                updating = true;

                // This early return still runs the finally block, so updating is reset.
                if (Arts == null)
                    return;
                if (data.IsChecked)
                {
                    // Checking an item reuses an existing entry for the art and only replaces its
                    // Data, so this path never adds a second entry for the same art.
                    PartArt part = Arts.Where(d => d.Art == data.PrintArtsID).FirstOrDefault();
                    if (part == null)
                    {
                        part = new PartArt();
                        part.Art = data.PrintArtsID;
                        Arts.Add(part);
                    }

                    part.Data = data.Data;
                }
                else
                {
                    // Unchecking removes every entry for the art. The i-- keeps the index on the
                    // element that shifted into the removed slot, so adjacent duplicates are all
                    // removed.
                    for (int i = 0;i<Arts.Count;i++)
                    {
                        if (Arts[i].Art == data.PrintArtsID)
                        {
                            Arts.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }
            finally
            {
                updating = false;
            }
        }

        public void PartArtsChanged()
        {
            if (updating) return;
            try
            {
                updating = true;

                //更新界面

                foreach (UIElement item in spArts.Children)
                {
                    if (item is PopupExpander)
                    {
                        PopupExpander pe = (PopupExpander)item;
                        // The direct cast holds because Loaded only puts ArtsItemControl instances
                        // into expanders.
                        foreach (var spItem in pe.Children)
                        {
                            ArtsItemControl artControl = (ArtsItemControl)spItem;
                            RefreshItem(artControl);
                        }
                    }
                    else if(item is ArtsItemControl)
                    {
                        ArtsItemControl artControl = (ArtsItemControl)item;
                        RefreshItem(artControl);
                    }
                }
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>
        /// Items with no matching PartArt are reset, which includes every item when Arts is null.
        /// Otherwise the first matching entry is loaded into the item.
        /// </summary>
        private void RefreshItem(ArtsItemControl artControl)
        {
            PartArt part = null;
            if (Arts != null)
            {
                part = Arts.Where(d => d.Art == artControl.Arts.PrintArtsID).FirstOrDefault();
            }

            if (part == null)
            {
                artControl.Reset();
            }
            else
            {
                artControl.LoadPrintArts(part);
            }
        }
    }
}
