/*
 * Holds bindable seller-assurance data for an auction: a nick, a location, a list of evaluation
 * entries and a flag that selects which image path is shown. Setters raise PropertyChanged only on
 * change, and the flag notifies through its derived path property.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using LanroVik.MVVM;
namespace DorviNix.ViewModels {
    public class AuctionServiceAssuranceItemData: CalleVikNotify {
        private string _nick;
        public string Nick {
            get {
                return _nick;
            }
            set {
                if (_nick != value) {
                    _nick = value;
                    RaisePropertyChanged("Nick");
                }
            }
        }

        private string _location;
        public string Location {
            get {
                return _location;
            }
            set {
                if (_location != value) {
                    _location = value;
                    RaisePropertyChanged("Location");
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection, so bindings see a non-null list before any data is
        /// assigned.
        /// </summary>
        private ObservableCollection<AuctionSellerEvaluateInfo> auctionSellerEvaluateInfoCollection = new ObservableCollection<AuctionSellerEvaluateInfo>();
        public ObservableCollection<AuctionSellerEvaluateInfo> AuctionSellerEvaluateInfoCollection {
            get {
                return auctionSellerEvaluateInfoCollection;
            }
            set {
                if (auctionSellerEvaluateInfoCollection != value) {
                    auctionSellerEvaluateInfoCollection = value;
                    RaisePropertyChanged("AuctionSellerEvaluateInfoCollection");
                }
            }
        }

        private bool _isSevenDaysReturned;
        public bool IsSevenDaysReturned {
            get {
                return _isSevenDaysReturned;
            }
            // Changing the flag raises SevenDaysReturnedPath, not IsSevenDaysReturned. Bindings to
            // the path re-read the image, while bindings to the bool itself receive no change
            // notice.
            set {
                if (_isSevenDaysReturned != value) {
                    _isSevenDaysReturned = value;
                    RaisePropertyChanged("SevenDaysReturnedPath");
                }
            }
        }

        /// <summary>
        /// Computed on each read from the flag: true gives Detail_QTTH.png and false gives
        /// Detail_QTTH2.png.
        /// </summary>
        public string SevenDaysReturnedPath {
            get {
                if (_isSevenDaysReturned) {
                    return "/MisaTo/Images/DetailView/Detail_QTTH.png";
                } else {
                    return "/MisaTo/Images/DetailView/Detail_QTTH2.png";
                }
            }
        }
    }
    /// <summary>
    /// Plain entry with auto-properties and no change notification, so edits made to an entry after
    /// it is bound are not pushed to the view.
    /// </summary>
    public class AuctionSellerEvaluateInfo {
        public string Title { get; set; }
        public double Score { get; set; }
        public string Description { get; set; }
    }
}
