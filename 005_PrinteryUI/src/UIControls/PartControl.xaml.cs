/*
 * A user control for editing one Part. The constructor fills the material, open size and machine
 * combo boxes. Setting the Part property attaches a PropertyChanged handler to the new part, which
 * reacts to property names: it toggles the back-print panels, narrows open sizes to the material's
 * spec, copies width and height from the open size, and updates the sum label, the print remark
 * and the waste figures. The handler is kept in partChanged so the static callback can detach it
 * from the old part before PartChanged builds a new one. CalculateWaste writes JustAmount and
 * WasteAmount. Key handlers on the two combo boxes turn digits typed in quick succession into a
 * search that selects an item by writing to the Part.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Printery.Model;
using Bll;
using Printery.Bll;
using Printery.Common;
using Printery.Configuration;
using System.Diagnostics;
using Printery.UI.Code.Calculate;
using Printery.UI.Code;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// Interaction logic for PartControl.xaml
    /// </summary>
    public partial class PartControl : UserControl
    {
        #region DependencyPropertyHandler

        /// <summary>
        /// 零件
        /// </summary>
        public Part Part
        {
            get { return (Part)GetValue(PartProperty); }
            set { SetValue(PartProperty, value); }
        }
        private static DependencyProperty PartProperty = null;

        /// <summary>
        /// 废纸比例
        /// </summary>
        public int WasteRatio
        {
            get { return (int)GetValue(WasteRatioProperty); }
            set { SetValue(WasteRatioProperty, value); }
        }
        private static DependencyProperty WasteRatioProperty = null;

        #endregion

        #region staticConstructor
        /// <summary>
        /// Registers both dependency properties; each callback only forwards to an instance method
        /// on the control that changed.
        /// </summary>
        static PartControl()
        {
            // static constructor
            // 实例化各依赖属性

            PartProperty = DependencyProperty.Register("Part", typeof(Part), typeof(PartControl), new FrameworkPropertyMetadata(
                (d, e) =>
                {
                    PartControl control = (PartControl)d;
                    // The old part's handler must come off before PartChanged replaces partChanged
                    // with a new lambda; otherwise the old part would keep driving this control's
                    // UI.
                    if (e.OldValue != null)
                        ((Part)e.OldValue).PropertyChanged -= control.partChanged;
                    control.PartChanged();
                }));

            // No default is given, so WasteRatio starts at 0 until the constructor assigns
            // Config.DefaultWasteRatio.
            WasteRatioProperty = DependencyProperty.Register("WasteRatio", typeof(int), typeof(PartControl), new FrameworkPropertyMetadata(
                (d, e) =>
                {
                    PartControl control = (PartControl)d;
                    control.WasteRatioChanged();
                }
                ));
        }
        #endregion

        /// <summary>
        /// Buffer of typed keys for the open size search and the time of the last key; a gap of
        /// more than one second starts a new search.
        /// </summary>
        StringBuilder openSizeSearchKeys = new StringBuilder();
        DateTime openSizeSearchLastTime = DateTime.MinValue;

        /// <summary>
        /// The same pair for the material search, matched against each material's GM.
        /// </summary>
        StringBuilder materialSearchKeys = new StringBuilder();
        DateTime materialSearchLastTime = DateTime.MinValue;

        // The handler on the current Part, removed from it when Part is replaced.
        System.ComponentModel.PropertyChangedEventHandler partChanged = null;

        public PartControl()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control, so they reach Part and
            // WasteRatio.
            topBorder.DataContext = this;

            MaterialBll materialBll = BllFactory.GetBll<MaterialBll>();
            OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();

            var materials = materialBll.GetMaterialList("", null, MaterialType.Paper);
            // Only Special-spec materials with zero stock are dropped. Other specs stay even at zero
            // stock.
            materials.RemoveAll(m => m.Spec == OpenSizeSpec.Special && m.Stock == 0);
            cbMaterial.ItemsSource = materials;
            // Passing a null spec lists every open size at first; PartChanged and the Material
            // branch later narrow the list to the chosen material's spec.
            cbOpenSize.ItemsSource = openSizeBll.GetOpenSizeList(null);

            PrintMachineBll pmbll = BllFactory.GetBll<PrintMachineBll>();
            cbbMachine.ItemsSource = pmbll.GetAllPrintMachine();

            // This runs WasteRatioChanged, but Part is still null here, so CalculateWaste returns
            // at its first guard.
            WasteRatio = Config.DefaultWasteRatio;
        }

        #region DeleteSelf
        
        /// <summary>
        /// 删除零件按钮事件
        /// </summary>
        public event EventHandler DeleteSelf;

        /// <summary>
        /// 删除零件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteClick(object sender, RoutedEventArgs e)
        {
            // The event is raised only when something has subscribed; removing the control is left
            // to the subscriber.
            if (DeleteSelf != null)
            {
                DeleteSelf(this, new EventArgs());
            }
        }

        #endregion

        #region 单个零件私有事件

        /// <summary>
        /// lblAmount在文本更改时，
        /// 这样做存在的问题是，当给part.Amount赋值时，会引发两次通知事件
        /// 一次是赋值，另一次是强制更改属性窗中的显示，可以优化
        /// lb是lable的简称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Amount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The label shows Part.Amount rather than the TextBox text, and is blank when there is
            // no part.
            lblAmount.Content = Part == null ? "" : Part.Amount.ToString();
        }

        /// <summary>
        /// PartChanged会在Part发生更改时，再内部实现的绑定，触发PartPropertyChanged 
        /// </summary>
        private void PartChanged()
        {
            // With no part, no handler is attached and the panels keep their current state.
            if (Part == null) return;

            // 初始化零件颜色，必须
            if (Part.PartColor == null) Part.PartColor = new PartColor { M = true, C = true, K = true, Y = true };

            // A new lambda is built for each part. The PrintMode, IsSameOfBack, Material and
            // OpenSize branches exclude one another, but the later blocks are separate ifs, so an
            // OpenSize notification also reaches the remark and waste blocks.
            partChanged = (s, e) =>
            {

                #region 印刷方式
                if (e.PropertyName == "PrintMode")
                {
                    if (Part.PrintMode == PrintMode.FaceBack)
                    {
                        chkIsSameOfBack.Visibility = Visibility.Visible;
                        // Switching to face-and-back resets IsSameOfBack to true and wipes the
                        // back settings. If the part raises a notification for this, the
                        // IsSameOfBack branch also runs and hides the back grid.
                        Part.IsSameOfBack = true;

                        // 清空背面颜色和印艺
                        ClearBack();
                    }
                    else
                    {
                        // Any other print mode hides both the same-as-front checkbox and the back
                        // grid.
                        chkIsSameOfBack.Visibility = Visibility.Hidden;
                        grdBackPrint.Visibility = Visibility.Hidden;

                        // 清空背面颜色和印艺
                        ClearBack();
                    }

                }
                #endregion

                #region 背面印刷
                else if (e.PropertyName == "IsSameOfBack")
                {
                    if (Part.IsSameOfBack == false)
                    {
                        // FaceToBack copies colours only into an existing BackPartColor, and
                        // ClearBack leaves it null, so one is created first.
                        if (Part.BackPartColor == null) Part.BackPartColor = new PartColor();

                        // 做对加双面特色工艺
                        FaceToBack();

                        grdBackPrint.Visibility = Visibility.Visible;
                    }
                    else if (Part.IsSameOfBack == true)
                    {
                        // Going back to same-as-front discards the separate back colours and arts.
                        ClearBack();

                        grdBackPrint.Visibility = Visibility.Hidden;
                    }
                }
                #endregion

                #region 材料更改时改开度
                else if (e.PropertyName == "Material")
                {
                    MaterialBll materialBll = BllFactory.GetBll<MaterialBll>();
                    OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();

                    // Only the list is narrowed; Part.OpenSize is left alone, so an open size
                    // chosen earlier may no longer be among the items.
                    Material material = materialBll.GetMaterial(Part.Material);
                    if (material != null)
                    {
                        cbOpenSize.ItemsSource = openSizeBll.GetOpenSizeList(material.Spec);
                    }


                }
                #endregion

                #region 开度更改时改开宽/幅高、废纸、印刷净数
                else if (e.PropertyName == "OpenSize")
                {
                    OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();
                    // An unknown id leaves Width and Height as they were.
                    OpenSize openSize = openSizeBll.GetOpenSize(Part.OpenSize);
                    if (openSize != null)
                    {
                        Part.Width = openSize.Width;
                        Part.Height = openSize.Height;
                    }

                }
                #endregion

                #region 数量
                if (e.PropertyName == "Amount" || e.PropertyName == "Multiple")
                {
                    // For example, Amount 45 and Multiple 2 show 90.
                    var sum = Part.Amount * Part.Multiple;
                    lbSumAmount.Content = sum.ToString();
                }
                #endregion

                #region 印刷备注
                if (e.PropertyName == "Amount" || e.PropertyName == "OpenSize" || e.PropertyName == "Multiple")
                {
                    OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();
                    OpenSize openSize = openSizeBll.GetOpenSize(Part.OpenSize);
                    if (openSize != null)
                    {
                        // Multiple triggers this block but does not enter the text. For example,
                        // Amount 45 and Papers 1000 give "每手印刷45000张".
                        Part.PrintRemark = string.Format("每手印刷{0}张", Part.Amount * openSize.Papers);
                    }
                }
                #endregion

                #region 废纸计算

                /*
                    实印净数(手)和废纸(手)计算公式：
                    废数计算：废数=实印净数*废数比/废数基数 
                    实印数=实印净数+废数 
                    实印张=实印数*每手张数 
                    含废数计算：实数为手数，废数为张数： 
                    含废实印净数（手)=实印净数，如果废数不是每手张数的整数，那实数加1。 
                    含废废数（张）=含废实印净数（手）*每手张数-实印净数，将小数后面的数全部舍去。 
                    含废实印数（手）=含废实印净数+含废废数，如果废数不是每手张数的整数，那实数加1。 
                    印纸合计（张）= 含废实印数*每手张数 
                    有废数的印刷单参考格式： 
                       规格型号    材料名称         实印手数      废纸（张）    每手张数      实印张数 
                    210*275     250镜光铜版纸       44/1+45       440/5        1000          45000 
                    210*275     250镜光铜版纸       14/1+15       490/98       1000          15000 
                    210*275     250镜光铜版纸       58/1+59       930/10       1000          59000 
                    210*275     250镜光铜版纸       2/1+3         960/48       1000          3000 
                    210*275     250镜光铜版纸       118/1+119     2770/14      1000          119000*/

                // 废纸系数：
                // 1. W为印纸数除以净数为实际废纸张数，例如：实印2000张，卷筒纸固定开数为4，那其净数为500



                if (Config.AutoWaste)
                {
                    // Only these two names trigger a recalculation. JustAmount and WasteAmount,
                    // which CalculateWaste writes, do not, so the handler does not loop.
                    if (e.PropertyName == "OpenSize" || e.PropertyName == "PrintPapers")
                    {
                        CalculateWaste();
                    }
                }
                #endregion
            };
            // Existing values raise no notifications, so the code below repeats the handler's
            // PrintMode, sum and Material steps for the part's current state.
            Part.PropertyChanged += partChanged;

            if (Part.PrintMode == PrintMode.FaceBack)
            {
                chkIsSameOfBack.Visibility = Visibility.Visible;

                // A part that already has separate back settings keeps them; FaceToBack is not run
                // on load.
                if (Part.IsSameOfBack == false)
                {
                    grdBackPrint.Visibility = Visibility.Visible;
                }
                else if (Part.IsSameOfBack == true)
                {
                    // 清空背面颜色和印艺
                    ClearBack();

                    grdBackPrint.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                chkIsSameOfBack.Visibility = Visibility.Hidden;
                grdBackPrint.Visibility = Visibility.Hidden;

                // 清空背面颜色和印艺
                ClearBack();
            }

            // 计算数量
            var sum = Part.Amount * Part.Multiple;
            // Same sum as in the handler, for the loaded values.
            lbSumAmount.Content = sum.ToString();

            MaterialBll materialBll = BllFactory.GetBll<MaterialBll>();
            OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();

            // Narrows the open size list to the loaded material's spec, as the Material branch
            // does.
            Material material = materialBll.GetMaterial(Part.Material);
            if (material != null)
            {
                cbOpenSize.ItemsSource = openSizeBll.GetOpenSizeList(material.Spec);
            }
        }

        /// <summary>
        /// 废纸比例改变，重新计算废纸
        /// </summary>
        private void WasteRatioChanged()
        {
            // This runs whether or not Config.AutoWaste is set.
            CalculateWaste();
        }
        
        /// <summary>
        /// 计算废纸
        /// </summary>
        private void CalculateWaste()
        {
            if (Part == null) return; // 如果part不存在
            if (Part.OpenSize == 0) return; // 如果没有开度没法计算废纸
            // Guards: no part, no open size or no positive sheet count leaves JustAmount and
            // WasteAmount unchanged.
            if (Part.PrintPapers <= 0) return; // 如果印刷数量异常

            OpenSizeBll openSizeBll = BllFactory.GetBll<OpenSizeBll>();
            OpenSize openSize = openSizeBll.GetOpenSize(Part.OpenSize);
            if (openSize == null) return;

            int waste;
            // 计算废纸数量
            waste = Part.PrintPapers * WasteRatio / 100;

            // 检查废纸是否够少
            if (waste < Config.MinWaste) waste = Config.MinWaste;
            // 计算总的印刷纸张
            int tpaper = Part.PrintPapers + waste;
            // 计算总的印刷手数
            int thand = tpaper % openSize.Papers > 0 ? tpaper / openSize.Papers + 1 : tpaper / openSize.Papers;
            // 计算印刷净数手数
            int jhand = Part.PrintPapers % openSize.Papers > 0 ? Part.PrintPapers / openSize.Papers + 1 : Part.PrintPapers / openSize.Papers;
            // 计算印刷废纸手数

            /*
             废纸计算公式为：Part.PrintPapers * WasteRatio / 100，这里得到的废纸已经是印刷手数计算规则下的废纸
             */
            int supplement = thand - jhand;
            // 更新Part
            Part.JustAmount = jhand;
            // WasteAmount is counted in hands, the extra hands needed for the waste sheets, not in
            // sheets.
            Part.WasteAmount = supplement;
        }
        
        /// <summary>
        /// 清空背面颜色和印艺
        /// </summary>
        private void ClearBack()
        {
            Part.BackIsOtherColor = false;
            Part.BackPrintArts.Clear();
            // BackPartColor becomes null, which is why the IsSameOfBack branch creates a new one
            // before calling FaceToBack.
            Part.BackPartColor = null;
        }

        /// <summary>
        /// 将正印同样的颜色和印艺复制到后印
        /// </summary>
        private void FaceToBack()
        {
            Part.BackIsOtherColor = Part.IsOtherColor;

            // 拷贝双面印刷工艺到背面
            Part.BackPrintArts.Clear();
                        
            PrintArtsBll bll = BllFactory.GetBll<PrintArtsBll>();
            // Only arts whose PrintArts record has IsDouble set are copied. Arts with no record
            // are skipped, and each copy is a clone marked IsBack so the front list is not
            // changed.
            foreach (PartArt art in Part.PrintArts)
            {
                PrintArts a = bll.GetPrintArts(art.Art);

                if (a != null && a.IsDouble)
                {
                    PartArt newArt = (PartArt)art.Clone();
                    newArt.IsBack = true;
                    Part.BackPrintArts.Add(newArt);
                }
            }

            // 拷贝颜色
            if (Part.PartColor != null && Part.BackPartColor != null)
            {
                // Each colour field is copied one by one into the existing back PartColor; no
                // shared instance is assigned.
                Part.BackPartColor.C = Part.PartColor.C;
                Part.BackPartColor.M = Part.PartColor.M;
                Part.BackPartColor.K = Part.PartColor.K;
                Part.BackPartColor.Y = Part.PartColor.Y;

                Part.BackPartColor.HasSpecial = Part.PartColor.HasSpecial;
                Part.BackPartColor.Special = Part.PartColor.Special;
                Part.BackPartColor.Gold = Part.PartColor.Gold;
                Part.BackPartColor.Argent = Part.PartColor.Argent;
                Part.BackPartColor.HasGoldSpecial = Part.PartColor.HasGoldSpecial;
                Part.BackPartColor.GoldSpecial = Part.PartColor.GoldSpecial;
            }
        }

        /// <summary>
        /// 响应开度下拉框按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenSizeKeyDown(object sender, KeyEventArgs e)
        {
            // Keys typed more than one second after the last one start a new search.
            if (DateTime.Now > openSizeSearchLastTime.AddSeconds(1)) openSizeSearchKeys.Clear();
            openSizeSearchLastTime = DateTime.Now;

            bool carryon = false;

            switch (e.Key)
            {
                case Key.Z:
                    // Z and D restart the buffer with a spec letter: Z selects Normal and D
                    // selects Big. Digits that follow give the sheets per hand to match.
                    openSizeSearchKeys.Clear().Append('Z');
                    carryon = true;
                    break;
                case Key.D:
                    openSizeSearchKeys.Clear().Append('D');
                    carryon = true;
                    break;

                #region 数字

                case Key.D0:
                case Key.NumPad0:
                    openSizeSearchKeys.Append('0');
                    carryon = true;
                    break;
                case Key.NumPad1:
                case Key.D1:
                    openSizeSearchKeys.Append('1');
                    carryon = true;
                    break;
                case Key.NumPad2:
                case Key.D2:
                    openSizeSearchKeys.Append('2');
                    carryon = true;
                    break;
                case Key.NumPad3:
                case Key.D3:
                    openSizeSearchKeys.Append('3');
                    carryon = true;
                    break;
                case Key.NumPad4:
                case Key.D4:
                    openSizeSearchKeys.Append('4');
                    carryon = true;
                    break;
                case Key.NumPad5:
                case Key.D5:
                    openSizeSearchKeys.Append('5');
                    carryon = true;
                    break;
                case Key.NumPad6:
                case Key.D6:
                    openSizeSearchKeys.Append('6');
                    carryon = true;
                    break;
                case Key.NumPad7:
                case Key.D7:
                    openSizeSearchKeys.Append('7');
                    carryon = true;
                    break;
                case Key.NumPad8:
                case Key.D8:
                    openSizeSearchKeys.Append('8');
                    carryon = true;
                    break;
                case Key.NumPad9:
                case Key.D9:
                    openSizeSearchKeys.Append('9');
                    carryon = true;
                    break;
                // These keys and the default case leave carryon false, so no search runs, although
                // the timestamp above was still updated.
                case Key.A:
                    break;
                case Key.B:
                    break;
                case Key.C:
                    break;
                case Key.LWin:
                    break;
                case Key.RWin:
                    break;
                case Key.Apps:
                    break;
                case Key.Sleep:
                    break;
                #endregion
                default:
                    break;
            }

            if (carryon && openSizeSearchKeys.Length > 0)
            {
                OpenSizeSpec? openSpec = null;
                if (openSizeSearchKeys[0] == 'Z')
                {
                    openSpec = OpenSizeSpec.Normal;
                }
                else if (openSizeSearchKeys[0] == 'D')
                {
                    openSpec = OpenSizeSpec.Big;
                }

                int n = 0;
                try
                {
                    // The leading letter is removed before parsing. A lone "Z", or a number too
                    // large for int, fails to parse and leaves n at 0, which means match the first
                    // item of the spec. For example, "Z16" selects the first Normal open size with
                    // Papers 16, and "8" selects the first open size of any spec with Papers 8.
                    n = int.Parse(openSizeSearchKeys.ToString().TrimStart('Z').TrimStart('D'));
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("错误的开度搜索值" + ex.ToString());
                }

                // The search covers the current items, which may already be narrowed to the
                // material's spec.
                foreach (OpenSize openSize in cbOpenSize.Items)
                {
                    bool isFinded = false;

                    if (openSpec != null)
                    {
                        if (openSize.Spec == openSpec.Value) isFinded = true;
                    }
                    else
                    {
                        isFinded = true;
                    }

                    if (isFinded)
                    {
                        if (n > 0)
                        {
                            if (openSize.Papers == n)
                            {
                                // Writing Part.OpenSize runs the handler's OpenSize branches:
                                // width and height, the remark and, with AutoWaste set, the waste
                                // figures.
                                Part.OpenSize = openSize.OpenSizeID;
                                break;
                            }
                        }
                        else
                        {
                            Part.OpenSize = openSize.OpenSizeID;

                            break; 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 响应材料下拉框按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaterialKeyDown(object sender, KeyEventArgs e)
        {
            // Same one-second rule as the open size search. Only digits are taken here.
            if (DateTime.Now > materialSearchLastTime.AddSeconds(1)) materialSearchKeys.Clear();
            materialSearchLastTime = DateTime.Now;

            bool carryon = false;

            switch (e.Key)
            {
                #region 数字

                case Key.D0:
                case Key.NumPad0:
                    materialSearchKeys.Append('0');
                    carryon = true;
                    break;
                case Key.NumPad1:
                case Key.D1:
                    materialSearchKeys.Append('1');
                    carryon = true;
                    break;
                case Key.NumPad2:
                case Key.D2:
                    materialSearchKeys.Append('2');
                    carryon = true;
                    break;
                case Key.NumPad3:
                case Key.D3:
                    materialSearchKeys.Append('3');
                    carryon = true;
                    break;
                case Key.NumPad4:
                case Key.D4:
                    materialSearchKeys.Append('4');
                    carryon = true;
                    break;
                case Key.NumPad5:
                case Key.D5:
                    materialSearchKeys.Append('5');
                    carryon = true;
                    break;
                case Key.NumPad6:
                case Key.D6:
                    materialSearchKeys.Append('6');
                    carryon = true;
                    break;
                case Key.NumPad7:
                case Key.D7:
                    materialSearchKeys.Append('7');
                    carryon = true;
                    break;
                case Key.NumPad8:
                case Key.D8:
                    materialSearchKeys.Append('8');
                    carryon = true;
                    break;
                case Key.NumPad9:
                case Key.D9:
                    materialSearchKeys.Append('9');
                    carryon = true;
                    break;
                #endregion
                default:
                    break;
            }

            if (carryon && materialSearchKeys.Length > 0)
            {
                // Prefix match on the GM text. For example, typing 2 and then 5 within a second
                // gives "25", which selects the first material whose GM starts with 25, such as
                // 250.
                string prefix = materialSearchKeys.ToString();

                foreach (Material m in cbMaterial.Items)
                {
                    if (m.GM.ToString().StartsWith(prefix))
                    {
                        // Writing Part.Material runs the handler's Material branch, which narrows
                        // the open size list.
                        Part.Material = m.MaterialID;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 文本框选中全部文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextSelectAll(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox textBox = (TextBox)sender;
                textBox.SelectAll();
                // Marking the event handled stops it from routing further once the text is
                // selected.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 鼠标在文本框中点击会自动全选，此处PreviewMouseDown是一个较早的事件，在选择全之前做处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox)
            {
                // Handling the event stops the TextBox's own mouse processing, which would place
                // the caret and undo a select-all done on focus; the box is focused explicitly
                // instead. A click on an already focused box therefore does not move the caret.
                e.Handled = true;
                TextBox textBox = (TextBox)sender;
                textBox.Focus();
            }
        }
        #endregion

        /// <summary>
        /// 打印数量鼠标移入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintPaperMouseEnter(object sender, MouseEventArgs e)
        {
            if (Config.AutoWaste)
            {
                // The waste popup appears only when waste is calculated automatically.
                popWaste.IsOpen = true;
            }
        }

        /// <summary>
        /// 打印数量获取焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintPaperGotFocus(object sender, RoutedEventArgs e)
        {
            // The popup closes as soon as the box is focused for editing, and then the text is
            // selected.
            popWaste.IsOpen = false;

            TextSelectAll(sender, e);
        }
    }
}
