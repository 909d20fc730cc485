/*
 * Cycles advert images with two-second fades on the container canvas. LoadPics replaces the shown
 * images with transparent Image elements stacked at the canvas origin and fades in the first.
 * ControlLoaded starts one background thread that calls ChangeImage after each wait, fading the
 * current image out and the next one in. Both paths queue their work through
 * Dispatcher.BeginInvoke, so Images, CurrentIndex and CurrentImage are only touched on the UI
 * thread. When Href is set, clicking an image passes it to Process.Start.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Printery.UI.UIControls
{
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
        public int Interval { get; set; }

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

            // The work is only queued, so the call returns before the images change and may be
            // made from any thread.
            this.Dispatcher.BeginInvoke(new System.Action(() => 
            {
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

                // Read when the queued work runs; before the container is laid out both are 0,
                // giving zero-size images.
                double w = this.container.ActualWidth;
                double h = this.container.ActualHeight;


                if (pics != null)
                {
                    foreach (string pic in pics)
                    {
                        // Starts at opacity 0, so it stays hidden until ShowCurrentImage fades it
                        // in.
                        System.Windows.Controls.Image img = new System.Windows.Controls.Image { Width = w, Height = h, Opacity = 0 };
                        img.Source = ReadBitmapImage(pic);
                        // Only images loaded while Href is set get a click handler, but the click
                        // reads Href again, so a later change of Href opens the new address.
                        if (!string.IsNullOrEmpty(this.Href))
                        {
                            img.MouseDown += (ss, ee) =>
                            {
                                try
                                {
                                    // Any failure to start it is swallowed, so the click then does
                                    // nothing.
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
                    // With a null or empty array nothing is shown and CurrentImage stays null.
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
            // The whole file is read first, so the bitmap decodes from memory and the file is not
            // held open.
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
                        // Waits at least 5 seconds between changes: an Interval of 0 or 3 gives
                        // 5000 ms, and 10 gives 10000 ms. The wait is in finally, so it happens
                        // even when ChangeImage throws.
                        System.Threading.Thread.Sleep(Math.Max(this.Interval, 5) * 1000);
                    }
                }
            }));
            // A background thread, so this endless loop does not keep the process alive on exit.
            thread.IsBackground = true;
            this.thread.Start();
        }

        /// <summary>
        /// Only queues the change; an exception from the queued work surfaces on the dispatcher,
        /// not in the thread's catch.
        /// </summary>
        private void ChangeImage()
        {

            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (this.CurrentImage != null)
                {
                    // Fades the current image from its present opacity to 0 over two seconds.
                    System.Windows.Media.Animation.DoubleAnimation dab = new System.Windows.Media.Animation.DoubleAnimation(0.0, System.TimeSpan.FromSeconds(2));
                    this.CurrentImage.BeginAnimation(System.Windows.Controls.Control.OpacityProperty, dab);
                }
                
                System.Windows.Controls.Image image = null;
                if (this.Images != null && this.Images.Count > 0)
                {
                    int index = this.CurrentIndex + 1;
                    // Wraps past the end: with three images, index 2 becomes 3, which exceeds 2,
                    // so it becomes 0.
                    index = index > this.Images.Count - 1 ? 0 : index;
                    image = this.Images[index];
                    // With a single image the fade-in replaces the fade-out just started on it, so
                    // the image stays visible.
                    ShowCurrentImage(image);
                    this.CurrentIndex = index;
                }
            }));
        }
        private void ShowCurrentImage(System.Windows.Controls.Image img)
        {
            // Runs alongside the previous image's fade-out, so the two cross-fade.
            System.Windows.Media.Animation.DoubleAnimation da = new System.Windows.Media.Animation.DoubleAnimation(1, System.TimeSpan.FromSeconds(2));
            img.BeginAnimation(System.Windows.Controls.Control.OpacityProperty, da);

            this.CurrentImage = img;
        }

    }
}
