/*
 * Material maintenance window: a grid of materials filtered by name and type, and an edit form
 * bound through the window to the CurrentMaterial dependency property. Selecting a row,
 * cancelling, saving or deleting replaces CurrentMaterial; its change callback detaches the
 * handler from the previous object and calls CurrentMaterialChanged, which sets the save button's
 * state and caption, attaches a fresh PropertyChanged handler, and lays the form out for the
 * material's spec and type. That handler keeps the layout and ProcessPrice in step while the user
 * edits. BindMaterial reloads the grid and reads the fixed-price setting that decides whether
 * stored materials may have their price edited.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Bll;
using Printery.Bll;
using Printery.Model;
using Printery.UI.Code.Statistics;
using Printery.Configuration;
using Bll.System;
using System.ComponentModel;
using Printery.Model.System;

namespace Printery.UI
{
    /// <summary>
    /// Interaction logic for MaterialWindow.xaml
    /// </summary>
    public partial class MaterialWindow : Printery.UI.BaseWindow
    {
        /// <summary>
        /// Assigned once by the static constructor; the change callback receives the window as d.
        /// </summary>
        public static DependencyProperty CurrentMaterialProperty = null;
        static MaterialWindow()
        {
            CurrentMaterialProperty = DependencyProperty.Register("CurrentMaterial", typeof(Material), typeof(MaterialWindow), new FrameworkPropertyMetadata((d, e) =>
            {
                MaterialWindow w = (MaterialWindow)d;
                // Detaching from the old object stops a material that is no longer shown from
                // driving this form. OldValue is null on the first assignment, so nothing is
                // detached then.
                if (e.OldValue != null)
                    ((Material)e.OldValue).PropertyChanged -= w.materialChanged;
                w.CurrentMaterialChanged();
            }));
        }
        /// <summary>
        /// Cached by BindMaterial and read by CurrentMaterialChanged, so it reflects the setting as
        /// of the latest BindMaterial call.
        /// </summary>
        bool isFixedPrice = false;
        /// <summary>
        /// Holds the handler last attached, so the property callback can detach exactly that
        /// delegate from the outgoing material.
        /// </summary>
        PropertyChangedEventHandler materialChanged = null;
        public MaterialWindow()
        {
            InitializeComponent();
            MaterialBll mb = Printery.Bll.BllFactory.GetBll<MaterialBll>();
            List<Material> lstMaterial = mb.GetMaterialList("", null, null);
            lstMaterial.Insert(0, null);
            ComradeBll cb = Printery.Bll.BllFactory.GetBll<ComradeBll>();
            List<Comrade> lstComrade = cb.GetComradeList(ComradeType.Supplier);
            lstComrade.Insert(0, null);
            // This assignment runs the change callback before BindMaterial has read the
            // fixed-price setting; a new material has ID 0, so its price box is enabled either
            // way.
            CurrentMaterial = new Material();
            // With the window as DataContext, the form's bindings resolve through CurrentMaterial
            // and follow each replacement.
            grdInfo.DataContext = this;
            BindMaterial();
        }

        /// <summary>
        /// Called on every keystroke in the name box, on every type change, and after a save or
        /// delete. It also sets txtPrice.IsEnabled from the setting, or on for a new material.
        /// </summary>
        private void BindMaterial()
        {
            string search = txtQueryName.Text;
            MaterialType? type = null;
            // With no type selected, null is passed as the type argument.
            if (cbbQueryType.SelectedItem != null)
            {
                type = (MaterialType?)cbbQueryType.SelectedItem;
            }
            EnvironmentBll eb = Printery.Bll.BllFactory.GetBll<EnvironmentBll>();
            MaterialBll mb = Printery.Bll.BllFactory.GetBll<MaterialBll>();
            List<Material> lstMaterial = mb.GetMaterialList(search, null, type);
            dgMaterial.DataContext = lstMaterial;
            isFixedPrice = eb.GetEnvironmentBool(EnvironmentKeys.FIXED_MATERIAL_PRICE);
            // The price box is editable when the fixed-price setting is on, or when the current
            // material has not been stored yet (ID 0).
            txtPrice.IsEnabled = isFixedPrice || (CurrentMaterial != null && CurrentMaterial.MaterialID == 0);
        }

        public Material CurrentMaterial
        {
            get { return (Material)GetValue(CurrentMaterialProperty); }
            set { SetValue(CurrentMaterialProperty, value); }
        }

        private void CurrentMaterialChanged()
        {
            // CurrentMaterial becomes null when the grid selection is cleared; save is then
            // disabled and the form layout is left as it was.
            if (CurrentMaterial == null)
            {
                btnSave.IsEnabled = false;
            }
            else
            {
                btnSave.IsEnabled = true;
                // ID 0 means the material is not stored yet: its price is always editable and the
                // button adds; a stored material's price is editable only under the fixed-price
                // setting and the button updates.
                if (CurrentMaterial.MaterialID == 0)
                {
                    txtPrice.IsEnabled = true;
                    btnSave.Content = " 添 加 ";
                }
                else
                {
                    txtPrice.IsEnabled = isFixedPrice;
                    btnSave.Content = " 修 改 ";
                }
                // A new handler is attached to the material object each time it becomes current,
                // and removed from it when another material becomes current.
                materialChanged = (ss, ee) =>
                {
                    // ss is the material raising the event while writes go to CurrentMaterial;
                    // they are the same object because the handler is removed when another
                    // material becomes current.
                    Material m = ss as Material;
                    // ProcessPrice is recomputed from TPrice and GM, overwriting any price typed
                    // in. The arithmetic runs in double. Example: TPrice 5000, GM 100, not
                    // Big: 5000 / 2327 * 100 / 500 ≈ 0.4297; with Big: 5000 / 1884.3 * 100
                    // / 500 ≈ 0.5307.
                    if (ee.PropertyName == "Spec" || ee.PropertyName == "GM" || ee.PropertyName=="TPrice")
                    {
                        if (m.Spec == OpenSizeSpec.Big)
                        {
                            CurrentMaterial.ProcessPrice = (decimal)((double)m.TPrice / 1884.3 * m.GM / 500);
                        }
                        else
                        {
                            CurrentMaterial.ProcessPrice = (decimal)((double)m.TPrice / 2327 * m.GM/500);
                        }
                    }
                    // For a Special spec the size panel replaces the gram-weight panel and the
                    // label changes to match.
                    if (ee.PropertyName == "Spec")
                    {
                        if (m.Spec == OpenSizeSpec.Special)
                        {
                            spSize.Visibility = System.Windows.Visibility.Visible;
                            spGM.Visibility = System.Windows.Visibility.Collapsed;
                            lbSpecName.Content = "尺寸";
                        }
                        else
                        {
                            spSize.Visibility = System.Windows.Visibility.Collapsed;
                            spGM.Visibility = System.Windows.Visibility.Visible;
                            lbSpecName.Content = "克重";
                        }
                    }
                    else if (ee.PropertyName == "Type")
                    {
                        // Choosing Paper shows the price, ton-price, spec and size rows at 27px and
                        // sets the unit to 张. Other types collapse those rows to height 0.
                        if (m.Type == MaterialType.Paper)
                        {
                            rowPrice.Height = new GridLength(27);
                            rowTPrice.Height = new GridLength(27);
                            rowSpec.Height = new GridLength(27);
                            rowSize.Height = new GridLength(27);
                            CurrentMaterial.Unit = "张";
                        }
                        else
                        {
                            rowPrice.Height = new GridLength(0);
                            rowTPrice.Height = new GridLength(0);
                            rowSpec.Height = new GridLength(0);
                            rowSize.Height = new GridLength(0);
                        }
                    }
                    // After the branches above, the spec panels and paper rows are set again from
                    // CurrentMaterial on every property change, whichever property changed.
                    if (CurrentMaterial.Spec == OpenSizeSpec.Special)
                    {
                        spSize.Visibility = System.Windows.Visibility.Visible;
                        spGM.Visibility = System.Windows.Visibility.Collapsed;
                        lbSpecName.Content = "尺寸";
                    }
                    else
                    {
                        spSize.Visibility = System.Windows.Visibility.Collapsed;
                        spGM.Visibility = System.Windows.Visibility.Visible;
                        lbSpecName.Content = "克重";
                    }
                    if (CurrentMaterial.Type == MaterialType.Paper)
                    {
                        rowPrice.Height = new GridLength(27);
                        rowTPrice.Height = new GridLength(27);
                        rowSpec.Height = new GridLength(27);
                        rowSize.Height = new GridLength(27);
                    }
                    else
                    {
                        rowPrice.Height = new GridLength(0);
                        rowTPrice.Height = new GridLength(0);
                        rowSpec.Height = new GridLength(0);
                        rowSize.Height = new GridLength(0);
                    }
                };
                // The new object raises no event on becoming current, so the same spec and type
                // layout is applied directly here.
                CurrentMaterial.PropertyChanged += materialChanged;
                if (CurrentMaterial.Spec == OpenSizeSpec.Special)
                {
                    spSize.Visibility = System.Windows.Visibility.Visible;
                    spGM.Visibility = System.Windows.Visibility.Collapsed;
                    lbSpecName.Content = "尺寸";
                }
                else
                {
                    spSize.Visibility = System.Windows.Visibility.Collapsed;
                    spGM.Visibility = System.Windows.Visibility.Visible;
                    lbSpecName.Content = "克重";
                }
                if (CurrentMaterial.Type == MaterialType.Paper)
                {
                    rowPrice.Height = new GridLength(27);
                    rowTPrice.Height = new GridLength(27);
                    rowSpec.Height = new GridLength(27);
                    rowSize.Height = new GridLength(27);
                }
                else
                {
                    rowPrice.Height = new GridLength(0);
                    rowTPrice.Height = new GridLength(0);
                    rowSpec.Height = new GridLength(0);
                    rowSize.Height = new GridLength(0);
                }
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentMaterial == null)
                return;
            try
            {
                MaterialBll mb = Printery.Bll.BllFactory.GetBll<MaterialBll>();
                // A positive MaterialID updates the stored material with its price; otherwise the
                // material is added.
                if (CurrentMaterial.MaterialID > 0)
                {
                    mb.UpdateMaterialWithPrice(CurrentMaterial);
                }
                else
                {
                    mb.AddMaterial(CurrentMaterial);
                }
                // After a successful save, the form starts a new Paper material with Normal spec. The
                // list is rebound only on success, because the catch block returns.
                CurrentMaterial = new Material() { Type = MaterialType.Paper, Spec = OpenSizeSpec.Normal };
            }
            catch (Exception ee)
            {
                // On failure CurrentMaterial is kept, so the entered values stay on the form for
                // another attempt.
                ShowException(ee, "保存失败", "保存失败");
                return;
            }
            BindMaterial();
        }

        private void btnCancell_Click(object sender, RoutedEventArgs e)
        {
            // Replacing the material with a blank one discards the edits; the new object has ID 0,
            // so the form switches to add mode.
            CurrentMaterial = new Material();
            
        }

        private void dgMaterial_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection gives null, which disables save.
            Material material = dgMaterial.SelectedItem as Material;
            CurrentMaterial = material;
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // The delete button carries its material in Tag, so the row deleted does not depend on
            // the grid selection.
            Material material = (sender as Control).Tag as Material;
            if (!ShowAsk("您真的要删除" + material.Name + "吗？", "确认删除"))
                return;
            try
            {
                MaterialBll mb = Printery.Bll.BllFactory.GetBll<MaterialBll>();
                mb.DeleteMaterial(material.MaterialID);
            }
            catch (Exception ee)
            {
                ShowException(ee, "删除失败", "删除失败");
                return;
            }
            BindMaterial();
            // After the list reloads, the form is reset to a blank new material.
            CurrentMaterial = new Material();
        }

        private void MaterialListPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Mouse-downs from an OperateButton are marked handled in the tunneling phase, before
            // the list reacts to them.
            if (e.Source is UIControls.OperateButton)
                e.Handled = true;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Without the Materials permission the window closes at once and no function usage is
            // recorded.
            if (!CheckPermission(Permissions.Materials))
            {
                Close();
                return;
            }
            // Usage recorded here is finished in WindowClosing.
            CustomerStatistics.AddFunctionUsage(FunctionIDList.MATERIAL_MANAGE);
        }

        private void QueryTextChanged(object sender, TextChangedEventArgs e)
        {
            BindMaterial();
        }

        private void TypeSelectChanged(object sender, SelectionChangedEventArgs e)
        {
            BindMaterial();
        }

        private void UnitTextClick(object sender, MouseButtonEventArgs e)
        {
            if (CurrentMaterial == null)
                return;
            Label label = (Label)sender;
            // The clicked label's text becomes the unit; content that is not a string sets Unit to
            // null.
            CurrentMaterial.Unit = label.Content as string;
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            CustomerStatistics.FinishCurrentFunctionUsage();
        }
    }
}
