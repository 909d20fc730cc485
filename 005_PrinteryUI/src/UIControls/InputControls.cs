/*
 * WPF input controls built in code rather than in XAML. DecimalInputControl builds a check box, a
 * caption and a text box and ties them together with bindings. Value is clamped and rounded in a
 * coerce callback, so typed text, arrow-key steps and bound values all pass through one rule.
 * IntegerInputControl only changes the rounding to zero digits. PaperInputControl pairs a label
 * with a text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// A caption and a number box. Value stays within Minimum and Maximum, rounded to
    /// DecimalDigits; the Up and Down keys step it by Increment. With CheckBoxed a check box
    /// before the caption (IsChecked) switches the box on and off.
    /// </summary>
    public class DecimalInputControl : UserControl
    {
        /// <summary>
        /// The coerce callback runs on every set, whether from a binding, the text box or the arrow
        /// keys, so Value is always within range and rounded.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(decimal), typeof(DecimalInputControl),
            new FrameworkPropertyMetadata(0m, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, null, (d, v) => ((DecimalInputControl)d).Coerce((decimal)v)));
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(DecimalInputControl));
        public static readonly DependencyProperty CheckBoxedProperty = DependencyProperty.Register("CheckBoxed", typeof(bool), typeof(DecimalInputControl));
        /// <summary>
        /// IsChecked defaults to true, so the text box is enabled when CheckBoxed is false and the
        /// check box is hidden.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(DecimalInputControl),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly CheckBox checkBox = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox textBox = new TextBox { MinWidth = 50 };

        public DecimalInputControl()
        {
            TextBlock caption = new TextBlock { Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center };
            caption.SetBinding(TextBlock.TextProperty, new Binding("Caption") { Source = this });
            checkBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked") { Source = this, Mode = BindingMode.TwoWay });
            checkBox.SetBinding(VisibilityProperty, new Binding("CheckBoxed") { Source = this, Converter = new BooleanToVisibilityConverter() });
            // The text box's enabled state follows the check box, which is bound two way to
            // IsChecked, so clearing IsChecked in code also disables the box.
            textBox.SetBinding(IsEnabledProperty, new Binding("IsChecked") { Source = checkBox });
            textBox.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = this });
            textBox.PreviewKeyDown += (s, e) =>
            {
                // The step goes through the Value setter and so through Coerce. With Maximum 10
                // and Increment 1, Value 9.5 becomes 10.5 and is clamped to 10. The key is not
                // marked handled.
                if (e.Key == Key.Up) Value += Increment;
                else if (e.Key == Key.Down) Value -= Increment;
            };
            // A DockPanel fills its last child into the remaining space, so the text box takes
            // whatever width the check box and caption leave.
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(checkBox, Dock.Left);
            DockPanel.SetDock(caption, Dock.Left);
            panel.Children.Add(checkBox);
            panel.Children.Add(caption);
            panel.Children.Add(textBox);
            Content = panel;
        }

        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public bool CheckBoxed
        {
            get { return (bool)GetValue(CheckBoxedProperty); }
            set { SetValue(CheckBoxedProperty, value); }
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// These are plain properties, not dependency properties. Changing one does not re-coerce
        /// the current Value; the new limits apply only on the next set.
        /// </summary>
        public decimal Maximum { get; set; } = decimal.MaxValue;
        public decimal Minimum { get; set; }
        public decimal Increment { get; set; } = 1;
        public int DecimalDigits { get; set; } = 2;

        private decimal Coerce(decimal value)
        {
            // The value is clamped first and rounded second. With Minimum 0, Maximum 100 and two
            // digits, 123.456 becomes 100 and 3.14159 becomes 3.14. Math.Round on decimals rounds
            // halves to even, so 2.345 becomes 2.34.
            return Math.Round(Math.Min(Maximum, Math.Max(Minimum, value)), DecimalDigits);
        }
    }

    /// <summary>
    /// A DecimalInputControl for whole numbers.
    /// </summary>
    public class IntegerInputControl : DecimalInputControl
    {
        public IntegerInputControl()
        {
            // Value stays a decimal; only the rounding changes. For example, 2.5 coerces to 2 and
            // 3.5 to 4.
            DecimalDigits = 0;
        }
    }

    /// <summary>
    /// A caption and a box for the kind of paper.
    /// </summary>
    public class PaperInputControl : UserControl
    {
        private readonly Label caption = new Label();

        public PaperInputControl()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(caption);
            panel.Children.Add(new TextBox { MinWidth = 80 });
            Content = panel;
        }

        /// <summary>
        /// Caption writes straight to the label's content and is not a dependency property, so it
        /// cannot be the target of a binding.
        /// </summary>
        public string Caption
        {
            get { return (string)caption.Content; }
            set { caption.Content = value; }
        }
    }
}
