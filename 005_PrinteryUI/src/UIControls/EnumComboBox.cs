/*
 * Shows the values of an enum in a combo box under their display names. Setting EnumType fills
 * ItemsSource with the enum's values. The item template, built in the constructor, binds each
 * item's text through this control, which acts as its own converter: enum values go to
 * EnumUtils.GetName and anything else passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Torravio.Common;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// Lists the values of EnumType by their display names; SelectedItem is the enum value.
    /// </summary>
    public class EnumComboBox : ComboBox, IValueConverter
    {
        public EnumComboBox()
        {
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            // A binding with no path binds to the item itself, so Convert receives the enum value.
            text.SetBinding(TextBlock.TextProperty, new Binding { Converter = this });
            ItemTemplate = new DataTemplate { VisualTree = text };
        }

        private Type enumType;
        public Type EnumType
        {
            get { return enumType; }
            set
            {
                enumType = value;
                // Enum.GetValues throws for a null type or a type that is not an enum.
                ItemsSource = Enum.GetValues(value);
            }
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum ? EnumUtils.GetName((Enum)value) : value;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TextBlock.Text binds one way by default, so this template's binding does no
            // conversion back.
            throw new NotSupportedException();
        }
    }
}
