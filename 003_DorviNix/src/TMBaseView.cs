using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using LanroVik.Navigation;
using Microsoft.Phone.Shell;
using LanroVik.Controls;
using LanroVik.ViewModels;

namespace DorviNix
{
    /// <summary>
    /// 基本View
    /// Detail,Filter等从此继承
    /// </summary>
    public class TMBaseView : LanroVik.Navigation.CalleVikPage
    {
        /// <summary>
        /// Adds nothing to CalleVikPage. Behaviour shared by Detail, Filter and other pages goes
        /// here.
        /// </summary>
        public TMBaseView()
            : base()
        {
        }
    }
}
