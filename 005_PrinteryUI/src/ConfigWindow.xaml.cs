/*
 * Edits local application settings and two shared ratio values kept through EnvironmentBll. The
 * constructor fills the check boxes and text boxes from Config and from the environment store, and
 * shows the ratio rows only to users with the SystemConfig permission. Saving parses each numeric
 * field in turn and stops at the first that fails. It then writes Config, and writes the ratios
 * only when the permission was found. Loaded and Closing mark the start and end of the window's
 * use in the usage statistics.
 */
using System;
using Printery.Configuration;
using System.ComponentModel;
using Printery.UI.Code.Statistics;
using Printery.Bll;
using Printery.Common;
using Bll.System;

namespace Printery.UI {
    public partial class ConfigWindow : BaseWindow {
		/// <summary>
		/// Set once in the constructor. btnSave_Click reads it to decide whether the environment
		/// ratios are written, so what is saved matches what the constructor showed.
		/// </summary>
		private Boolean hasConfigPermission = false;
		public ConfigWindow() {
			InitializeComponent();

			// The ratio fields appear only with SystemConfig; the XAML disables them otherwise.
			if (AppContext.HasPermission(Model.System.Permissions.SystemConfig)) {
				hasConfigPermission = true;
			}

			chkAutoRound.IsChecked = Config.AutoRoundLessFive;
			chkOpenFeePanel.IsChecked = Config.OpenFeePanel;

			chkAutoWaste.IsChecked = Config.AutoWaste;
			txtDefaultWaste.Text = Config.DefaultWasteRatio.ToString();
			txtMinWaste.Text = Config.MinWaste.ToString();

			EnvironmentBll envBll = BllFactory.GetBll<EnvironmentBll>();

			// Both ratios are read even without permission, so the hidden text boxes still hold
			// integer text when btnSave_Click parses them.
			txtDefaultMaterialRatio.Text = envBll.GetEnvironmentInt(EnvironmentKeys.DEFAULT_MATERIAL_RATIO).ToString();
			txtDefaultFeeRatio.Text = envBll.GetEnvironmentInt(EnvironmentKeys.DEFAULT_FEE_RATIO).ToString();

			if (hasConfigPermission) {
				txtDefaultMaterialRatio.IsEnabled = true;
				txtDefaultFeeRatio.IsEnabled = true;
			} else {
				// Setting the grid rows to zero height hides the ratio fields entirely rather than
				// leaving them visible but disabled.
				rowMaterialRatio.Height = new System.Windows.GridLength(0.0);
				rowFeeRatio.Height = new System.Windows.GridLength(0.0);
			}
		}

		/// <summary>
		/// Each field is parsed in its own try block, so the first bad field shows a message, then
		/// focuses and selects that box and returns before anything is saved.
		/// </summary>
		private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e) {
			int defaultMaterialRatio = 0;
			int defaultFeeRatio = 0;
			int defaultWaste = 100;
			int minWaste = 0;

			try {
				defaultMaterialRatio = int.Parse(txtDefaultMaterialRatio.Text);
			} catch (Exception) {
				ShowInfo("请输入正确的默认材料费用系数。", "输入不正确");
				txtDefaultMaterialRatio.Focus();
				txtDefaultMaterialRatio.SelectAll();
				return;
			}

			try {
				defaultFeeRatio = int.Parse(txtDefaultFeeRatio.Text);
			} catch (Exception) {
				ShowInfo("请输入正确的默认费用系数。", "输入不正确");
				txtDefaultFeeRatio.Focus();
				txtDefaultFeeRatio.SelectAll();
				return;
			}

			try {
				defaultWaste = int.Parse(txtDefaultWaste.Text);
			} catch (Exception) {
				ShowInfo("请输入正确的默认放数百分比。", "输入不正确");
				txtDefaultWaste.Focus();
				txtDefaultWaste.SelectAll();
				return;
			}
			// A negative percentage is rejected only while automatic waste is on; with it off, a
			// value such as -5 is saved unchanged.
			if (chkAutoWaste.IsChecked == true && defaultWaste < 0) {
				ShowInfo("默认放数百分比必须大于等于0%。", "输入不正确");
				txtDefaultWaste.Focus();
				txtDefaultWaste.SelectAll();
				return;
			}

			try {
				minWaste = int.Parse(txtMinWaste.Text);
			} catch (Exception) {
				ShowInfo("请输入正确的最少放数。", "输入不正确");
				txtMinWaste.Focus();
				txtMinWaste.SelectAll();
				return;
			}

			// If this fails, the window stays open and the environment ratios are not written.
			try {
				Config.AutoRoundLessFive = (Boolean)chkAutoRound.IsChecked;
				Config.OpenFeePanel = (Boolean)chkOpenFeePanel.IsChecked;

				Config.AutoWaste = (Boolean)chkAutoWaste.IsChecked;
				Config.DefaultWasteRatio = defaultWaste;
				Config.MinWaste = minWaste;

				Config.Save();
			} catch (Exception ex) {
				ShowException(ex, "保存配置信息错误");
				return;
			}

			// The two environment writes are separate: if the fee ratio fails, the material ratio
			// already written stays stored and the window stays open.
			if (hasConfigPermission) {
				EnvironmentBll envBll = BllFactory.GetBll<EnvironmentBll>();
				try {
					envBll.SetEnvironmentValue(EnvironmentKeys.DEFAULT_MATERIAL_RATIO, defaultMaterialRatio);
				} catch (Exception ex) {
					ShowException(ex, "保存默认材料费用系数失败", "保存失败");
					return;
				}

				try {
					envBll.SetEnvironmentValue(EnvironmentKeys.DEFAULT_FEE_RATIO, defaultFeeRatio);
				} catch (Exception ex) {
					ShowException(ex, "保存默认费用系数失败", "保存失败");
					return;
				}

				Config.Save();
			}

			// Reached only when every save above succeeded.
			Close();
		}

		private void btnCancell_Click(object sender, System.Windows.RoutedEventArgs e) {
			Close();
		}

		/// <summary>
		/// Pairs with WindowClosing, which finishes the usage record started here.
		/// </summary>
		private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e) {
			CustomerStatistics.AddFunctionUsage(FunctionIDList.SYSTEM_CONFIG);
		}

		private void WindowClosing(object sender, CancelEventArgs e) {
			CustomerStatistics.FinishCurrentFunctionUsage();
		}
    }
}
