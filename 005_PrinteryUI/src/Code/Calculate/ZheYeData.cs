/*
 * Change-notifying data object with a single Times count; the setter raises PropertyChanged for
 * Times only when the new value differs, so repeated equal assignments stay silent.
 */
using System.ComponentModel;

namespace Printery.UI.Code.Calculate
{
    public class ZheYeData:INotifyPropertyChanged
    {
        int times;
        public int Times
        {
            get { return times; }
            set
            {
                if(times!=value)
                {
                    times = value;
                    OnPropertyChanged("Times");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
