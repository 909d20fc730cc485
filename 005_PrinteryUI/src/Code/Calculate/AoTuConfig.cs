/*
 * Holds two decimal settings, KilloPrice and BaseFee, both starting at zero. A setter raises
 * PropertyChanged with the property's name only when the new value differs from the stored one.
 */
using System.ComponentModel;

namespace Printery.UI.Code.Calculate
{
	//奥图配置类
	public class AoTuConfig : INotifyPropertyChanged
	{
		decimal killoPrice = 0;
		public decimal KilloPrice
		{
			get { return killoPrice; }
			set
			{
				if (killoPrice != value)
				{
					killoPrice = value;

					OnPropertyChanged("KilloPrice");
				}
			}
		}

		decimal baseFee = 0;
		public decimal BaseFee
		{
			get { return baseFee; }
			set
			{
				if (baseFee != value)
				{
					baseFee = value;
					OnPropertyChanged("BaseFee");
				}
			}
		}

		#region INotifyPropertyChanged 成员

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			// Checks for subscribers first, because raising an event with no handlers attached
			// would throw a NullReferenceException.
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
