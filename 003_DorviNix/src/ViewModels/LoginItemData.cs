/*
 * Bindable login state: a flag for whether a check code is needed and the image for that code.
 * Each property notifies under its own name, and only when its value really changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
	public class LoginItemData:CalleVikNotify
	{
        private bool _isNeedCode;
        public bool IsNeedCode
        {
            get { return _isNeedCode; }
            set {
                // The guard means that setting the same flag twice raises one event at most, so
                // bound views update only when the flag flips.
                if (_isNeedCode != value)
                {
                    _isNeedCode = value;
                    RaisePropertyChanged("IsNeedCode");
                }
            } 
        }
        private string _checkCodeImage;
        public string CheckCodeImage
        {
            get { return _checkCodeImage; }
            set
            {
                if (_checkCodeImage != value)
                {
                    _checkCodeImage = value;
                    RaisePropertyChanged("CheckCodeImage");
                }

            }
        }
    }
}
