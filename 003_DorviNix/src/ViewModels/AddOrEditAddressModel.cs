/*
 * Lets a page create or edit a delivery address through one AddressImp instance. The constructor
 * hands that instance to the base class with SetImpPro. AddAddress and ModifyAddress pass the
 * ModifyAddressParam on with a null second argument. RequestCallbackFunc later maps the request
 * type to a method name through SetMethod.
 */
using com.norvalia.belrivia;
using com.norvalia.common;
using com.norvalia.communication;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 收获地址管理Model
    /// </summary>
    public class AddOrEditAddressModel : ItemModelBase
    {
        AddressImp addressManage;
        public AddOrEditAddressModel()
        {
            addressManage = new AddressImp();
            SetImpPro(addressManage);
        }
       
        /// <summary>
        /// 添加地址
        /// </summary>
        public void AddAddress(ModifyAddressParam param)
        {

            addressManage.CreateAddress(param, null);

        }

        /// <summary>
        /// 修改地址
        /// </summary>
        public void ModifyAddress(ModifyAddressParam param)
        {

            addressManage.EditAddress(param, null);

        }


        /// <summary>
        /// Only eId picks the method name and rId is never read, so a failed request sets the same
        /// name as a successful one. Any other request type sets no name.
        /// </summary>
        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case BusinessRequestType.CREATE_ADDRESS_REQ:
                    {
                        SetMethod(RequestMethod.Address_Add_req);
                        break;
                    }
                case BusinessRequestType.EDIT_ADDRESS_REQ:
                    {
                        SetMethod(RequestMethod.Address_Modify_req);
                        break;
                    }

            }
        }
    }
}
