/*
 * Provides a save button with a drop-down menu of four save actions. Pressing the border opens its
 * context menu and enables each item from one of four boolean dependency properties. Each menu
 * item's handler raises a matching public event, so the host window reacts to events rather than
 * to the menu itself. The control is its own DataContext, and popSelection is given the same one
 * on load, so XAML bindings inside it resolve to these properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// MultipleButton.xaml 的交互逻辑
    /// </summary>
    public partial class MultipleButton : UserControl
    {
        public MultipleButton()
        {
            InitializeComponent();
            // A locally set DataContext stops an outer one from being inherited, so bindings in
            // this control's XAML see only the control itself.
            DataContext = this;
        }
            #region 依赖属性
        //可保存
        public static DependencyProperty CanSaveOrderProperty = DependencyProperty.Register("CanSaveOrder", typeof(bool), typeof(MultipleButton), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Together with CanSaveOrder above, the two plain save actions default to false and the
        /// two save-as actions default to true, so a fresh control offers only save-as until the
        /// host turns saving on.
        /// </summary>
        public static DependencyProperty CanSaveTempletProperty = DependencyProperty.Register("CanSaveTemplet", typeof(bool), typeof(MultipleButton), new FrameworkPropertyMetadata(false));
        public static DependencyProperty CanSaveAsOrderProperty = DependencyProperty.Register("CanSaveAsOrder", typeof(bool), typeof(MultipleButton), new FrameworkPropertyMetadata(true));
        public static DependencyProperty CanSaveAsTempletProperty = DependencyProperty.Register("CanSaveAsTemplet", typeof(bool), typeof(MultipleButton), new FrameworkPropertyMetadata(true));

        public bool CanSaveOrder
        {
            get { return (bool)GetValue(CanSaveOrderProperty); }
            set { SetValue(CanSaveOrderProperty, value); }
        }
        public bool CanSaveTemplet
        {
            get { return (bool)GetValue(CanSaveTempletProperty); }
            set { SetValue(CanSaveTempletProperty, value); }
        }
        public bool CanSaveAsOrder
        {
            get { return (bool)GetValue(CanSaveAsOrderProperty); }
            set { SetValue(CanSaveAsOrderProperty, value); }
        }
        public bool CanSaveAsTemplet
        {
            get { return (bool)GetValue(CanSaveAsTempletProperty); }
            set { SetValue(CanSaveAsTempletProperty, value); }
        }
        #endregion
        // 根据条件启用菜单项
        private void SelectMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Enabled state is copied at open time, so a later change to a Can* flag shows
            // only on the next press.
            menSaveOrder.IsEnabled = CanSaveOrder;
            menSaveAsOrder.IsEnabled = CanSaveAsOrder;
            menSaveTemplate.IsEnabled = CanSaveTemplet;
            menSaveAsTemplate.IsEnabled = CanSaveAsTemplet;
            // The menu is opened from code on the press, so it appears without a right-click.
            border.ContextMenu.IsOpen = true;
        }  
        /// <summary>
        /// Every event passes the control as sender and a new RoutedEventArgs rather than the menu
        /// item's arguments, so handlers cannot tell which element was clicked except by which
        /// event fired.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Click;
        public event EventHandler<RoutedEventArgs> SaveAsTemplet;
        public event EventHandler<RoutedEventArgs> SaveAsOrder;
        public event EventHandler<RoutedEventArgs> SaveTemplet;
        public event EventHandler<RoutedEventArgs> SaveOrder;
        private void SaveClick(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click is ignored without any error.
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }
        private void SaveAsTempletClick(object sender, RoutedEventArgs e)
        {
            if (SaveAsTemplet != null)
                SaveAsTemplet(this, new RoutedEventArgs());
        }
        private void SaveAsOrderClick(object sender, RoutedEventArgs e)
        {
            if (SaveAsOrder != null)
                SaveAsOrder(this, new RoutedEventArgs());
        }
        private void SaveTempletClick(object sender, RoutedEventArgs e)
        {
            if (SaveTemplet != null)
                SaveTemplet(this, new RoutedEventArgs());
        }
        private void SaveOrderClick(object sender, RoutedEventArgs e)
        {
            if (SaveOrder != null)
                SaveOrder(this, new RoutedEventArgs());
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // This assignment is repeated on every Loaded event, so popSelection keeps the control
            // as its DataContext even after being removed and re-added.
            popSelection.DataContext = this;
        }
    }
}
