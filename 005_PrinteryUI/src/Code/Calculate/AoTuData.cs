/*
 * Holds an integer Width and Height, each starting at zero, as an object that bound views can
 * observe. A setter stores a different value and raises PropertyChanged with that property's name.
 */
using System.ComponentModel;

namespace Printery.UI.Code.Calculate
{
	/// <summary>
	/// 奥图
	/// </summary>
	public class AoTuData : INotifyPropertyChanged
	{
		private int width = 0;
		/// <summary>
		/// 宽度
		/// </summary>
		public int Width
		{
			get { return width; }
			set
			{
				// Assigning the current value again is ignored, so repeated writes raise no
				// notification.
				if (width != value)
				{
					width = value;
					OnPropertyChanged("Width");
				}
				
			}
		}

		private int height = 0;
		/// <summary>
		/// 高度
		/// </summary>
		public int Height
		{
			get { return height; }
			set
			{
				if (height != value)
				{
					height = value;
					OnPropertyChanged("Height");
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
}
