/*
 * Bindable pair of an address id and its description text for an auction address entry.
 */
using LanroVik.MVVM;
namespace DorviNix.ViewModels
{
    public class AuctionAddressItemData : CalleVikNotify
    {
        string _addressId;
        string _addressDesc;
        public string AddressId
        {
            get
            {
                return _addressId;
            }
            set
            {
                if (_addressId != value)
                {
                    _addressId = value;
                }
            }
        }

        public string AddressDesc
        {
            get
            {
                return _addressDesc;
            }
            set
            {
                // String != compares contents, so assigning an equal description raises no
                // PropertyChanged.
                if (_addressDesc != value)
                {
                    _addressDesc = value;
                    RaisePropertyChanged(() => AddressDesc);
                }
            }
        }
    }
}
