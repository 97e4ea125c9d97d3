/*
 * Fetches the user's delivery addresses through AddressImp and writes one of them into an
 * AuctionAddressItemData. Callers set the target with SetItemData, optionally set an address id
 * with SetParams, and then call FetchData. The reply arrives in RequestCallbackFunc, which
 * replaces the local copy of the list and picks an address: the requested one if an id was given,
 * otherwise the default one, and the first one when neither is found. It writes that address's id
 * and a space-joined description into the item data. CheckExistsAddressById and the string
 * overload of GetAddressDesc search the copy kept from the last successful reply.
 */
using com.norvalia.common;
using com.norvalia.belrivia;
using System.Collections.Generic;
using System.Linq;
using LanroVik.MVVM.Contracts;
using DorviNix.ViewModels;

namespace DorviNix.ViewModels
{
    public class AuctionAddressItemModel : ItemModelBase
    {
        /// <summary>
        /// This is empty until a successful reply arrives, so before FetchData completes the
        /// lookups return false or null.
        /// </summary>
        List<AddressListItem> addressSourceList = new List<AddressListItem>();
        AddressImp addressImp;
        AuctionAddressItemData itemData;
        /// <summary>
        /// Null means the default address is wanted. A non-null id that matches nothing falls back
        /// to the first address, not to the default one.
        /// </summary>
        string requestAddressId;
        public AuctionAddressItemModel()
        {
            addressImp = new AddressImp();
            SetImpPro(addressImp);
        }
        /// <summary>
        /// Returns this so the call can be chained with SetParams and FetchData. itemData must be
        /// set before a reply arrives, because the callback writes to it directly.
        /// </summary>
        public AuctionAddressItemModel SetItemData(AuctionAddressItemData itemData)
        {
            this.itemData = itemData;
            return this;
        }

        public AuctionAddressItemModel SetParams(string requestAddressId = null)
        {
            this.requestAddressId = requestAddressId;
            return this;
        }


        /// <summary>
        /// Matches DeliverId by string equality. An empty list, or one not yet loaded, gives false.
        /// </summary>
        public bool CheckExistsAddressById(string addressId)
        {
            if (addressSourceList != null && addressSourceList.Count != 0)
            {
                AddressListItem addressItem = addressSourceList.Where(w => w.DeliverId == addressId).FirstOrDefault();
                if (addressItem != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void FetchData()
        {
            addressImp.FetchData(0, null);
        }
        public override void RequestCallbackFunc(int eId, com.norvalia.common.TbResultCode rId)
        {
            switch (eId)
            {
                case com.norvalia.communication.BusinessRequestType.GET_ADDRESSLIST_REQ:
                    {
                        // The method name is set for every reply of this type, failed ones
                        // included, before the result code is checked.
                        this.SetMethod("AUCTION_ADDRESS_REQ");
                        if (rId == TbResultCode.RESULT_SUCCESS)
                        {
                            // Clearing first means each successful reply replaces the list rather
                            // than adding to it.
                            this.addressSourceList.Clear();
                            foreach (var item in addressImp.GetSourceList())
                            {
                                AddressListItem addressListItem = item as AddressListItem;
                                this.addressSourceList.Add(addressListItem);
                            }
                            if (requestAddressId == null)
                            {
                                var crtIsDefaultAddressItem = addressImp.GetDefaultAddress();
                                // If there is no default address and the list is empty, itemData
                                // keeps whatever values it already had.
                                if (crtIsDefaultAddressItem != null)
                                {
                                    //设置该Model的默认地址信息
                                    itemData.AddressId = crtIsDefaultAddressItem.DeliverId;
                                    itemData.AddressDesc = GetAddressDesc(crtIsDefaultAddressItem);
                                }
                                else
                                {
                                    //当传入参数值不存在，则更改为获取集合的第一个地址信息
                                    if (this.addressSourceList.Count > 0)
                                    {
                                        itemData.AddressId = this.addressSourceList[0].DeliverId;
                                        itemData.AddressDesc = GetAddressDesc(this.addressSourceList[0]);
                                    }
                                }
                            }
                            else
                            {
                                //根据传入的address id查找对象，默认设置当前显示第一个地址
                                var crtIsDefaultAddressItem = this.addressSourceList.Where(w => w.DeliverId == requestAddressId).FirstOrDefault();
                                // Example: the requested id is "B" and the loaded ids are "A" and
                                // "C". The lookup yields null, so "A" is written into itemData.
                                if (crtIsDefaultAddressItem == null && this.addressSourceList.Count > 0)
                                {
                                    crtIsDefaultAddressItem = this.addressSourceList[0];
                                }
                                if (crtIsDefaultAddressItem != null)
                                {
                                    itemData.AddressId = crtIsDefaultAddressItem.DeliverId;
                                    itemData.AddressDesc = GetAddressDesc(crtIsDefaultAddressItem);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        //根据传入的addressId返回第一个地址信息
        public string GetAddressDesc(string addressId)
        {
            string sb = null;
            var crtIsDefaultAddressItem = this.addressSourceList.Where(w => w.DeliverId == addressId).FirstOrDefault();
            if (crtIsDefaultAddressItem != null)
            {
                // Each field is followed by one space, so the result ends with a trailing space. A
                // null field adds only its separator, because string concatenation treats null as
                // empty.
                sb = crtIsDefaultAddressItem.FullName + " " +
                    crtIsDefaultAddressItem.Province + " " +
                    crtIsDefaultAddressItem.City + " " +
                    crtIsDefaultAddressItem.Area + " " +
                    crtIsDefaultAddressItem.AddressDetail + " ";
            }
            return sb;
        }

        /// <summary>
        /// Unlike the id overload, this one does not search the list. It needs a non-null item.
        /// </summary>
        public string GetAddressDesc(AddressListItem addressListItem)
        {
            string sb = addressListItem.FullName + " " +
                addressListItem.Province + " " +
                addressListItem.City + " " +
                addressListItem.Area + " " +
                addressListItem.AddressDetail + " ";
            return sb;
        }
    }
}
