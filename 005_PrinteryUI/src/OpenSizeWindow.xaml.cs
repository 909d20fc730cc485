/*
 * Lets the user list, add, edit and delete open sizes through one form. The object being edited is
 * kept in the CurrentOpenSize dependency property. Its change callback moves a PropertyChanged
 * handler from the old object to the new one and sets the save button caption from OpenSizeID.
 * Selecting a grid row makes that row's object current, and saving or cancelling replaces it with
 * a fresh Normal-spec object. Each successful save or delete reloads the grid.
 */
namespace Printery.UI
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    using global::Bll;
    using Printery.Bll;
    using Printery.Model;
    using Printery.UI.Code.Statistics;
    using Printery.UI.UIControls;

    /// <summary>
    /// OpenSizeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OpenSizeWindow : BaseWindow
    {
        public OpenSizeWindow()
        {
            InitializeComponent();
        }

        public static DependencyProperty CurrentOpenSizeProperty = null;
        /// <summary>
        /// Holds the handler last attached to the current OpenSize, so the property callback can
        /// detach exactly that delegate from the old value.
        /// </summary>
        private PropertyChangedEventHandler openSizeChanged = null;
        public OpenSize CurrentOpenSize
        {
            get { return (OpenSize)this.GetValue(OpenSizeWindow.CurrentOpenSizeProperty); }
            set { this.SetValue(OpenSizeWindow.CurrentOpenSizeProperty, value); }
        }

        static OpenSizeWindow()
        {
            OpenSizeWindow.CurrentOpenSizeProperty = DependencyProperty.Register(
                "CurrentOpenSize",
                typeof(OpenSize),
                typeof(OpenSizeWindow),
                new PropertyMetadata((DependencyObject d, DependencyPropertyChangedEventArgs e) =>
                {
                    OpenSizeWindow window = (OpenSizeWindow)d;
                    // The old value is null on the first assignment in WindowLoad, so there is
                    // nothing to unsubscribe then.
                    if (e.OldValue != null)
                        ((OpenSize)e.OldValue).PropertyChanged -= window.openSizeChanged;
                    window.OpenSizeChanged();
                }));
        }

        private void WindowLoad(object sender, RoutedEventArgs e)
        {
            // Set before the DataContext so the form's first binding already sees a Normal-spec
            // object with ID 0, which gives the add caption.
            CurrentOpenSize = new OpenSize() { Spec = OpenSizeSpec.Normal };
            grdInfo.DataContext = this;

            BindOpenSizeList();

            CustomerStatistics.AddFunctionUsage(FunctionIDList.OPENSIZE);
        }

        private void OpenSizeChanged()
        {
            if (CurrentOpenSize == null)
            {
                return;
            }

            // Each new CurrentOpenSize gets its own handler, so later edits to that object, such
            // as a change of OpenSizeID, keep the save button caption in step. The handler is
            // removed again when another size becomes current.
            openSizeChanged = (s, e) =>
            {
                // Reads CurrentOpenSize rather than the sender. That matches the sender only while
                // this object is still current, which the detach in the property callback ensures.
                if (CurrentOpenSize.OpenSizeID == 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnSave.Content = " 添 加 ";
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.btnSave.Content = " 修 改 ";
                    }));
                }
            };
            CurrentOpenSize.PropertyChanged += openSizeChanged;

            // Sets the caption once right away, since the handler only reacts to later property
            // changes.
            if (CurrentOpenSize.OpenSizeID == 0)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.btnSave.Content = " 添 加 ";
                }));
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.btnSave.Content = " 修 改 ";
                }));
            }
        }

        /// <summary>
        /// 绑定开度尺寸列表
        /// </summary>
        private void BindOpenSizeList()
        {
            OpenSizeBll bll = BllFactory.GetBll<OpenSizeBll>();
            var list = bll.GetAllOpenSize();
            // Gives the grid an array copy, so later data changes show only after this method runs
            // again.
            this.dgOpenSize.ItemsSource = list.ToArray();
        }

        private void dgOpenSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OpenSize openSize = dgOpenSize.SelectedItem as OpenSize;
            if (openSize == null)
            {
                // An empty selection, for example after the grid is reloaded, leaves a new blank
                // object; unlike the other resets, Spec is not set here.
                this.CurrentOpenSize = new OpenSize();
                return;
            }

            this.CurrentOpenSize = openSize;
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // Each row's delete button carries its OpenSize in Tag; a missing or wrong Tag makes
            // the click do nothing.
            OperateButton btn = (OperateButton)sender;
            OpenSize openSize = btn.Tag as OpenSize;
            if (openSize == null) return;

            bool isDelete = ShowAsk(
                "您真的要删除“" + openSize.FullName + "”吗？",
                "确认删除");

            if (!isDelete)
            {
                return;
            }

            try
            {
                OpenSizeBll bll = BllFactory.GetBll<OpenSizeBll>();
                bll.DeleteOpenSize(openSize.OpenSizeID);
            }
            catch (Exception ex)
            {
                // On failure the grid is not reloaded and the user keeps the current list.
                ShowException(ex, "删除开度尺寸失败");
                return;
            }

            ShowInfo("删除成功", "删除成功");
            BindOpenSizeList();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentOpenSize == null) return;

            string operation = "";
            try
            {
                OpenSizeBll bll = BllFactory.GetBll<OpenSizeBll>();
                // An ID above zero means the object is already stored, so it is updated; zero or
                // less adds it.
                if (CurrentOpenSize.OpenSizeID > 0)
                {
                    bll.UpdateOpenSize(this.CurrentOpenSize);
                    operation = "修改成功";
                }
                else
                {
                    bll.AddOpenSize(this.CurrentOpenSize);
                    operation = "添加成功";
                }

                // Resetting only after a successful call means a failed save keeps the entered
                // values for another try.
                this.CurrentOpenSize = new OpenSize() { Spec = OpenSizeSpec.Normal };
            }
            catch (Exception ex)
            {
                ShowException(ex, "保存失败", "保存失败");
                return;
            }

            ShowInfo(operation, operation);
            BindOpenSizeList();
        }

        private void btnCancell_Click(object sender, RoutedEventArgs e)
        {
            // Cancel drops any edits by replacing the object, and the property callback then
            // switches the caption back to add.
            this.CurrentOpenSize = new OpenSize() { Spec = OpenSizeSpec.Normal };
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // Closes the usage record that WindowLoad opened with AddFunctionUsage.
            CustomerStatistics.FinishCurrentFunctionUsage();
        }
    }
}
