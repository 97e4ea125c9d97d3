/*
 * Sets the default delivery address or deletes one, each chosen by deliverID, through one
 * AddressImp that the constructor registers with the base class via SetImpPro. Both calls pass
 * null as the second argument. RequestCallbackFunc turns the request type it is given into the
 * SetDefault or Delete method name.
 */
using com.norvalia.belrivia;
using com.norvalia.common;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 收获地址管理的Model
    /// </summary>
    public class AddressManageModel : ItemModelBase
    {
        AddressImp addressManage;
        public AddressManageModel()
        {
            addressManage = new AddressImp();
            SetImpPro(addressManage);
        }
        /// <summary>
        /// 修改默认地址
        /// </summary>
        /// <param name="deliverID"></param>
        public void SetDefaultAddress(string deliverID)
        {

            addressManage.SetDefaultAddress(deliverID, null);

        }

        /// <summary>
        /// 删除当前地址
        /// </summary>
        /// <param name="deliverID"></param>
        public void DeleteAddress(string deliverID)
        {

            addressManage.DelAddress(deliverID, null);

        }


        /// <summary>
        /// The result code rId is not checked, so a failed request still sets the same method name
        /// as a successful one. Request types other than these two set no name.
        /// </summary>
        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case com.norvalia.communication.BusinessRequestType.SETDEFAULT_ADDRESS_REQ:
                    {
                        SetMethod(RequestMethod.Address_SetDefault_req);

                        break;
                    }
                case com.norvalia.communication.BusinessRequestType.DEL_ADDRESS_REQ:
                    {
                        SetMethod(RequestMethod.Address_Delete_req);

                        break;
                    }

            }
        }
    }
}
