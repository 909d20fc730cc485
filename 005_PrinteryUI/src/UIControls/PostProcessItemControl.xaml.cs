/*
 * Shows one post-process option as a check box with an optional calculator-specific input panel,
 * and reports changes to its PostProcessData through PostProcessDataChanged. The PostProcessType
 * constructor builds the input control from the type's Calculator name, binds it two-way to
 * Data.Data and keeps it collapsed until the item is checked. User edits raise the event through
 * the PropertyChanged handler from the parameterless constructor. Reset and LoadPostProcess mute
 * that handler with dataSetting and raise a single event afterwards. Inside a ProcessingWindow,
 * that window's ProcessingChanged notifications are forwarded to visitor input controls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;
using Printery.Configuration;
using Printery.Common;
using Printery.Bll;
using Bll;
using Printery.UI.Code.Calculate;
using Printery.UI.Code;
using log4net;
using System.Windows.Media.Effects;

namespace Printery.UI.UIControls {
	public partial class PostProcessItemControl : StackPanel {
		/// <summary>
		/// NewData is the item's own PostProcessData instance, so handlers see any later changes to
		/// it.
		/// </summary>
		public class PostProcessDataChangedEventArgs : EventArgs {
			private PostProcessData mNewData;
			public PostProcessData NewData { get { return mNewData; } set { mNewData = value; } }
		}

		/// <summary>
		/// 数据是否自动检查，用于代码修改数据时不响应检测
		/// </summary>
		private Boolean dataSetting = false;

		/// <summary>
		/// Raised after a change to IsChecked or Data while not muted, and once after Reset or
		/// after LoadPostProcess with a non-null argument.
		/// </summary>
		public event EventHandler<PostProcessDataChangedEventArgs> PostProcessDataChanged;
		/// <summary>
		/// Only the PostProcessType constructor adds to this list, so it holds at most the one
		/// input control.
		/// </summary>
		private List<IProcessingChangeVisitor> processingVisitors = new List<IProcessingChangeVisitor>();

		/// <summary>
		/// The IsChecked and Data setters notify only on a real change, so setting IsChecked to
		/// true twice gives one notification.
		/// </summary>
		public class PostProcessData : INotifyPropertyChanged {
			private PropertyChangedEventHandler mPropertyChanged;
			#region INotifyPropertyChanged Members

			public event PropertyChangedEventHandler PropertyChanged {
				add { mPropertyChanged += value; }
				remove { mPropertyChanged -= value; }
			}

			private void OnPropertyChanged(String propertyName) {
				if (mPropertyChanged != null) {
					mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}
			#endregion

			private int mPostProcessType;
			/// <summary>
			/// Unlike IsChecked and Data, this property raises no change notification.
			/// </summary>
			public int PostProcessType { get { return mPostProcessType; } set { mPostProcessType = value; } }

			private Boolean isChecked = false;
			public Boolean IsChecked {
				get { return isChecked; }
				set {
					if (isChecked != value) {
						isChecked = value;
						OnPropertyChanged("IsChecked");
					}
				}
			}

			private String data = "";
			public String Data {
				get { return data; }
				set {
					if (data != value) {
						data = value;
						OnPropertyChanged("Data");
					}
				}
			}
		}

		#region 成员变量
		private Model.PostProcessType mPostProcess;
		private PostProcessData mData;
		private BaseCalculateInputControl mInputControl;
		#endregion

		public PostProcessItemControl() {
			InitializeComponent();

			Data = new PostProcessData();
			// dataSetting is checked first, so values set by Reset and LoadPostProcess do not
			// raise an event for each property.
			Data.PropertyChanged += (s, e) => {
				if (dataSetting) {
					return;
				}
				if (PostProcessDataChanged != null) {
					PostProcessData data = (PostProcessData)s;
					// When the item becomes checked, the input control's SerializeData runs before
					// the event is raised.
					if (e.PropertyName == "IsChecked" && data.IsChecked) {
						if (InputControl != null) {
							InputControl.SerializeData();
						}
					}
					PostProcessDataChanged(this, new PostProcessDataChangedEventArgs() { NewData = this.Data });
				}
			};
		}

		#region 公共属性

		public Model.PostProcessType PostProcess {
			get { return mPostProcess; }
			private set { mPostProcess = value; }
		}

		public PostProcessData Data {
			get { return mData; }
			set { mData = value; }
		}

		private BaseCalculateInputControl InputControl {
			get { return mInputControl; }
			set { mInputControl = value; }
		}
		#endregion

		/// <summary>
		/// A null postProcessType gives PostProcessType 0 and no input control.
		/// </summary>
		public PostProcessItemControl(Model.PostProcessType postProcessType)
			: this() {
			PostProcess = postProcessType;

			Data.PostProcessType = PostProcess != null ? PostProcess.PostProcessTypeID : 0;

			// Bindings under topNode resolve against this control, for example its Data and
			// PostProcess properties.
			topNode.DataContext = this;

			// Types without a Calculator name get no input panel, and the check handlers then
			// return without doing anything.
			if (PostProcess != null && !String.IsNullOrEmpty(PostProcess.Calculator)) {
				Calculator calculator = Calculator.CreateCalculator(PostProcess.Calculator);
				InputControl = calculator.CreateInputControl();
				if (InputControl != null) {
					InputControl.PostProcessType = PostProcess;
					// 这里需要设置DataContext，而不是直接写XAML是因为为了编写方便
					InputControl.DataContext = this;
					InputControl.Visibility = Visibility.Collapsed;

					// The path resolves through this control's Data to PostProcessData.Data.
					// Two-way mode writes the panel's edits back, which raises PropertyChanged and
					// so PostProcessDataChanged.
					Binding binding = new Binding("Data.Data");
					binding.Mode = BindingMode.TwoWay;
					InputControl.SetBinding(BaseCalculateInputControl.DataProperty, binding);

					this.topNode.Children.Add(InputControl);

					if (InputControl is IProcessingChangeVisitor) {
						IProcessingChangeVisitor visitorInputControl = (IProcessingChangeVisitor)InputControl;
						processingVisitors.Add(visitorInputControl);
					}
				}
			}
		}

		/// <summary>
		/// The flag is cleared in finally, so an exception from a setter cannot leave later user
		/// changes muted.
		/// </summary>
		public void Reset() {
			try {
				dataSetting = true;
				Data.IsChecked = false;
				Data.Data = "";
			} finally {
				dataSetting = false;
			}
			// One event stands in for the two that the setters would otherwise have raised.
			if (PostProcessDataChanged != null) {
				PostProcessDataChanged(this, new PostProcessDataChangedEventArgs() { NewData = this.Data });
			}
		}

		public void LoadPostProcess(Model.PostProcess postProcess) {
			if (postProcess != null) {
				try {
					dataSetting = true;
					// Because dataSetting is on, setting IsChecked here skips the handler, so
					// SerializeData is not called while a stored post-process is loaded.
					Data.Data = postProcess.Data;
					Data.IsChecked = true;
				} finally {
					dataSetting = false;
				}
				if (PostProcessDataChanged != null) {
					PostProcessDataChanged(this, new PostProcessDataChangedEventArgs() { NewData = this.Data });
				}
			}
		}

		#region 界面代码

		private void ControlLoaded(object sender, RoutedEventArgs e) {
			// 监听ProcessingWindow的事件，为IProcessingChangeVisitor的自动计算提供数据
			ProcessingWindow processWindow = null;
			// Walks logical parents up to the first Window or to the root. The control does
			// nothing when it is detached or when its window is not a ProcessingWindow.
			DependencyObject current = this;
			while (!(current is Window) && current != null) {
				current = LogicalTreeHelper.GetParent(current);
			}
			processWindow = current as ProcessingWindow;
			if (processWindow != null) {
				// Loaded runs again after each unload. The handler equals the one an earlier Loaded
				// added, so removing it first keeps one, and each change is forwarded once.
				EventHandler<ProcessingChangeEventArgs> forward = (ss, ee) => {
					foreach (IProcessingChangeVisitor child in processingVisitors) {
						child.ProcessingChanged(ee.New, ee.PropertyName);
					}
				};
				processWindow.ProcessingChanged -= forward;
				processWindow.ProcessingChanged += forward;
			}
		}

		/// <summary>
		/// Shows the input panel while the item is checked; PostProcessUnChecked collapses it
		/// again.
		/// </summary>
		private void PostProcessChecked(object sender, RoutedEventArgs e) {
			if (InputControl == null) {
				return;
			}
			InputControl.Visibility = Visibility.Visible;
		}

		private void PostProcessUnChecked(object sender, RoutedEventArgs e) {
			if (InputControl == null) {
				return;
			}
			InputControl.Visibility = Visibility.Collapsed;
		}
		#endregion
	}
}
