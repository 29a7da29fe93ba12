/*
 * Application class for MixMenu, with an empty constructor.
 */
using System.Windows;

namespace MixMenu
{
    public partial class App : Application
    {
        public App()
        {
        }
    }
}
