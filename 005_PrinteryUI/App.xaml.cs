using System.Windows;

namespace Printery.UI
{
    public partial class App : Application
    {
    }
}
