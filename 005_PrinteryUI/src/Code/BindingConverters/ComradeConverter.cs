/*
 * Converts an integer id to a Comrade record by querying the business layer, and a Comrade back to
 * its id.
 */
using System;
using System.Windows.Data;
using Printery.Model;
using Printery.Bll;

namespace Printery.UI.Code.BindingConverters
{
    [ValueConversion(typeof(int), typeof(Comrade))]
    public class ComradeConverter : System.Windows.Data.IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var bll = BllFactory.GetBll<global::Bll.ComradeBll>();
            // Unboxes directly, so a null or non-int value throws.
            return bll.GetComrade((int)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var comrade = value as Comrade;
            // Anything that is not a Comrade, including null, maps back to id 0.
            return comrade!=null?comrade.ComradeID:0;
        }

        #endregion
    }
}
