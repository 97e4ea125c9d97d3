/*
 * Holds bindable state for a large-image view: the image list plus a current and a total index,
 * each setter raising PropertyChanged only when the value actually changes.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using LanroVik.MVVM;
namespace DorviNix.ViewModels {
    public class AuctionLargeImageItemData: CalleVikNotify {
        private ObservableCollection<string> _imageCollection;
        /// <summary>
        /// Replacing the collection raises ImageCollection; adding or removing items inside it is
        /// reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> ImageCollection {
            get {
                return _imageCollection;
            }
            set {
                if (_imageCollection != value) {
                    _imageCollection = value;
                    RaisePropertyChanged("ImageCollection");
                }
            }
        }

        /// <summary>
        /// Both indexes start at 1 rather than 0, so before any assignment CurrentIndex and
        /// TotalIndex both read 1.
        /// </summary>
        private int _currentIndex = 1;
        public int CurrentIndex {
            get {
                return _currentIndex;
            }
            set {
                if (_currentIndex != value) {
                    _currentIndex = value;
                    RaisePropertyChanged("CurrentIndex");
                }
            }
        }

        private int _totalIndex = 1;
        public int TotalIndex {
            get {
                return _totalIndex;
            }
            set {
                if (_totalIndex != value) {
                    _totalIndex = value;
                    RaisePropertyChanged("TotalIndex");
                }
            }
        }
    }
}
