/*
 * Change-notifying config holding a base fee and an array of prices, raising PropertyChanged only
 * when a setter receives a different value.
 */
using System.ComponentModel;

namespace Printery.UI.Code.Calculate
{
    public class ZheYeConfig : INotifyPropertyChanged
    {
        private decimal baseFee;
        decimal[] prices;
        public decimal BaseFee
        {
            get { return baseFee; }
            set
            {
                if(baseFee!=value)
                {
                    baseFee = value;
                    OnPropertyChanged("BaseFee");
                }
            }
        }

        public decimal[] Prices
        {
            get { return prices; }
            // Arrays compare by reference, so editing elements of the current array or reassigning
            // the same array raises no notification.
            set { if(prices!=value) { prices = value; OnPropertyChanged("Prices"); } }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
