using System.Windows;

namespace Printery.Common.Validation
{
    public static class ValidateRuleHelper
    {
        /// <summary>
        /// True when the element or any element below it in the logical tree has a binding
        /// validation error.
        /// </summary>
        public static bool GetHasError(DependencyObject d)
        {
            if (System.Windows.Controls.Validation.GetHasError(d))
                return true;
            foreach (object child in LogicalTreeHelper.GetChildren(d))
            {
                if (child is DependencyObject && GetHasError((DependencyObject)child))
                    return true;
            }
            return false;
        }
    }
}
