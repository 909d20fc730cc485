using System.Windows.Controls;

namespace Printery.UI.UIControls
{
    /// <summary>
    /// The button of a row's operation (e.g. delete) in a list; MaterialWindow tells its clicks
    /// from clicks on the row.
    /// </summary>
    public class OperateButton : Button
    {
    }

    /// <summary>
    /// A small button that carries its item in Tag.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
