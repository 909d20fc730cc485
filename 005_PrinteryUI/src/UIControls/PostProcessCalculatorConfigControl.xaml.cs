using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Data;
using Printery.Model;
using Printery.UI.Code.Calculate;
using Printery.Bll;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// PostProcessCalculatorConfigControl.xaml 的交互逻辑
    /// </summary>
    public partial class PostProcessCalculatorConfigControl : UserControl
    {
        #region Property/Private Field

        /// <summary>
        /// 关联机印后加工
        /// </summary>
        public PostProcessType PostProcessType { get; private set; }

        #region Config

        public static DependencyProperty ConfigProperty = null;

        public Printery.Model.PostProcessCalculate Config
        {
            get { return (Printery.Model.PostProcessCalculate)GetValue(ConfigProperty); }
            set { SetValue(ConfigProperty, value); }
        }

        static PostProcessCalculatorConfigControl()
        {
            ConfigProperty = DependencyProperty.Register("Config", typeof(Printery.Model.PostProcessCalculate),
                typeof(PostProcessCalculatorConfigControl), new FrameworkPropertyMetadata(new PropertyChangedCallback((d, e) =>
                {
                    // Any new Config value refreshes the delete button and status label.
                    PostProcessCalculatorConfigControl ctrl = (PostProcessCalculatorConfigControl)d;
                    ctrl.OnConfigChanged();
                })));
        }

        #endregion Config

        #region Save Event

        public class PostProcessConfigEventArgs : EventArgs
        {
            public PostProcessCalculate Config { get; set; }
        }

        public event EventHandler<PostProcessConfigEventArgs> Save;

        public event EventHandler<PostProcessConfigEventArgs> Delete;

        #endregion Save Event

        private BaseCalculateConfigControl configControl = null;

        #endregion Property/Private Field

        #region Ctor Init Load

        public PostProcessCalculatorConfigControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 机印后加工任意计算器
        /// </summary>
        public PostProcessCalculatorConfigControl(PostProcessType postProcessType)
            : this()
        {
            this.PostProcessType = postProcessType;
            this.topNode.DataContext = this;

            if (postProcessType != null && !string.IsNullOrEmpty(postProcessType.Calculator))
            {
                Calculator calc = Calculator.CreateCalculator(postProcessType.Calculator);
                this.configControl = calc.CreateConfigControl();
                if (this.configControl != null)
                {
                    // Binds the inner control to this control's Config.Config through the
                    // DataContext set below. Two-way, so edits flow back into the model.
                    this.configControl.SetBinding(BaseCalculateConfigControl.ConfigProperty, new Binding("Config.Config") { Mode = BindingMode.TwoWay });
                
                    this.configControl.DataContext = this;
                    this.configControl.SaveConfig += (s, e) =>
                    {
                        if (this.Config != null && this.Save != null)
                        {
                            // Stamps the process type id before raising Save; the id is 0 when
                            // there is no PostProcessType. Save is raised only when Config is set
                            // and a handler is attached.
                            this.Config.PostProcessType = this.PostProcessType == null ? 0 : this.PostProcessType.PostProcessTypeID;
                            this.Save(this, new PostProcessConfigEventArgs { Config = this.Config });
                            // Refreshes the delete button and status, since the Save handler may
                            // have assigned an ID.
                            this.OnConfigChanged();
                        }
                    };
                    this.spConfig.Children.Add(this.configControl);
                }
            }
        }

        #endregion Ctor Init Load


        #region Event Handler
        private void OnConfigChanged()
        {
            // An ID above 0 marks a stored record. Only stored records can be deleted; otherwise
            // the status shows "(未设)".
            if (this.Config != null && this.Config.PostProcessCalculateID >0)
            {
                this.btnDelete.IsEnabled = true;
                this.lblStatus.Content = "";
            }
            else
            {
                this.btnDelete.IsEnabled = false;
                this.lblStatus.Content = "(未设)";
            }
        }

        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            if (this.Config != null && this.Config.PostProcessCalculateID > 0 && this.Delete != null)
            {
                this.Delete(this, new PostProcessConfigEventArgs { Config = this.Config });
            }
        }

        #endregion Event Handler
    }

    /// <summary>
    /// PartFeeControl.xaml 的交互逻辑
    /// </summary>
    public partial class PartFeeControl : UserControl
    {
        public PartFeeControl()
        {
            InitializeComponent();
        }

        private void TextSelectAll(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = (TextBox)sender;
                textBox.SelectAll();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handling the mouse-down stops the click from placing the caret, which would otherwise
        /// undo the SelectAll done on focus.
        /// </summary>
        private void TextPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                e.Handled = true;
                TextBox textBox = (TextBox)sender;
                textBox.Focus();
            }
        }
    }

    /// <summary>
    /// AdvertControl.xaml 的交互逻辑
    /// </summary>
    public partial class AdvertControl : UserControl
    {
        private System.Threading.Thread thread = null;

        public AdvertControl()
        {
            InitializeComponent();
        }


       

        /// <summary>
        /// 点击广告位,打开的网页
        /// </summary>
        public string Href { get; set; }

        /// <summary>
        /// 广告切换的时间间隔
        /// </summary>
        public int Interavl { get; set; }

        /// <summary>
        /// 显示当前图片的下表
        /// </summary>
        public int CurrentIndex { get; private set; }

        /// <summary>
        /// 当前显示的图片
        /// </summary>
        public System.Windows.Controls.Image CurrentImage { get; private set; }

        /// <summary>
        /// 所以显示的图片
        /// </summary>
        private List<System.Windows.Controls.Image> Images
        {
            get;
            set;
        }


        public void LoadPics(string[] pics)
        {

            // Posted to the dispatcher, so the work runs after this call returns. The container
            // size is read at that moment; if it is not laid out yet, the images get zero size.
            this.Dispatcher.BeginInvoke(new System.Action(() => 
            {
                // Removes the previous set from the canvas before a reload, so repeated calls do
                // not pile up images.
                if (this.Images != null)
                {
                    foreach (System.Windows.Controls.Image img in this.Images)
                    {
                        this.container.Children.Remove(img);
                    }
                    this.Images.Clear();
                    this.CurrentImage = null;
                }

                if (this.Images == null)
                    this.Images = new List<System.Windows.Controls.Image>();

                double w = this.container.ActualWidth;
                double h = this.container.ActualHeight;


                if (pics != null)
                {
                    foreach (string pic in pics)
                    {
                        // Images start transparent and are stacked at the canvas origin, so only
                        // the faded-in one is visible.
                        System.Windows.Controls.Image img = new System.Windows.Controls.Image { Width = w, Height = h, Opacity = 0 };
                        img.Source = ReadBitmapImage(pic);
                        // The click handler is attached only if Href is non-empty when the
                        // pictures are loaded, so set Href before calling LoadPics.
                        if (!string.IsNullOrEmpty(this.Href))
                        {
                            img.MouseDown += (ss, ee) =>
                            {
                                try
                                {
                                    System.Diagnostics.Process.Start(this.Href);
                                }
                                catch (Exception)
                                {

                                }
                            };
                        }
                        Canvas.SetLeft(img, 0);
                        Canvas.SetTop(img, 0);
                        this.container.Children.Add(img);
                        this.Images.Add(img);

                    }
                    // The first picture shows immediately, so the first timer tick moves to index
                    // 1.
                    if (this.Images.Count > 0)
                    {
                        System.Windows.Controls.Image img = this.Images[0];
                        ShowCurrentImage(img);
                        this.CurrentIndex = 0;
                    }
                }
            }));
        }

        private System.Windows.Media.Imaging.BitmapImage ReadBitmapImage(string path)
        {
            // The whole file is read into memory, so the image does not keep the file open.
            byte[] buffer = System.IO.File.ReadAllBytes(path);
            System.Windows.Media.Imaging.BitmapImage image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.StreamSource = new System.IO.MemoryStream(buffer);
            image.EndInit();
            return image;
        }

        private void ControlLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded runs again after each unload; the one thread started first keeps running.
            if (this.thread != null)
                return;
            this.thread = new System.Threading.Thread(new System.Threading.ThreadStart(() => 
            {
                while (true)
                {
                    try
                    {
                        ChangeImage();
                    }
                    catch (Exception ex)
                    {
                    }
                    finally
                    {
                        // Waits at least 5 seconds between changes: an Interavl of 0 or 3 gives
                        // 5000 ms, and 10 gives 10000 ms. The wait is in finally, so it happens
                        // even when ChangeImage throws.
                        System.Threading.Thread.Sleep(Math.Max(this.Interavl, 5) * 1000);
                    }
                }
            }));
            // A background thread does not keep the process alive after the windows close.
            thread.IsBackground = true;
            this.thread.Start();
        }

        private void ChangeImage()
        {

            // Called from the worker thread, so all reads of Images and every animation are posted
            // to the UI dispatcher.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Crossfade: the current image fades out over 2 seconds while the next fades in.
                // With one picture, both animations target the same image, and the later fade-in
                // replaces the fade-out, so it stays visible.
                if (this.CurrentImage != null)
                {
                    System.Windows.Media.Animation.DoubleAnimation dab = new System.Windows.Media.Animation.DoubleAnimation(0.0, System.TimeSpan.FromSeconds(2));
                    this.CurrentImage.BeginAnimation(System.Windows.Controls.Control.OpacityProperty, dab);
                }
                
                System.Windows.Controls.Image image = null;
                if (this.Images != null && this.Images.Count > 0)
                {
                    int index = this.CurrentIndex + 1;
                    // Wraps to the first image. With 3 images, index 2 becomes 3 and then 0.
                    index = index > this.Images.Count - 1 ? 0 : index;
                    image = this.Images[index];
                    ShowCurrentImage(image);
                    this.CurrentIndex = index;
                }
            }));
        }
        private void ShowCurrentImage(System.Windows.Controls.Image img)
        {
            System.Windows.Media.Animation.DoubleAnimation da = new System.Windows.Media.Animation.DoubleAnimation(1, System.TimeSpan.FromSeconds(2));
            img.BeginAnimation(System.Windows.Controls.Control.OpacityProperty, da);

            this.CurrentImage = img;
        }

    }
}
