/*
 * Wraps the user-info request. The constructor registers the request object with the base class,
 * and FetchData sends it for the nick taken from LoginImp. The callback copies the returned
 * picture URL, nick and buyer level into the bindable item data.
 */
using com.norvalia.belrivia;
using com.norvalia.common;
using System.Windows.Controls;
using System.Windows;

namespace DorviNix.ViewModels
{
    public class UserInfoModel : ItemModelBase
    {
        public com.norvalia.belrivia.UserInfoImp userInfoImp;
        public UserInfoItemData userInfoItemData;
        public UserInfoModel()
        {
            userInfoImp = new com.norvalia.belrivia.UserInfoImp();
            userInfoItemData = new UserInfoItemData();
            this.SetImpPro(userInfoImp);
        }
        public void FetchData()
        {
            userInfoImp.SetNick(LoginImp.GetNick());
            userInfoImp.fetchData(null);
        }
        /// <summary>
        /// Only GET_USERINFO_REQ callbacks are handled; other request ids pass through without
        /// setting a method or touching the item data.
        /// </summary>
        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case com.norvalia.communication.BusinessRequestType.GET_USERINFO_REQ:
                    {
                        // The method name is set before the result is checked, so it is set on
                        // failure too, while the item data is filled only on success with a
                        // non-null item.
                        SetMethod("GET_USER_INFO_REQ");
                        if (rId == TbResultCode.TBR_SUCCESS)
                        {
                            UserInfoItem userinfoItem = userInfoImp.getUserInfo();
                            if (userinfoItem != null)
                            {
                                userInfoItemData.UserPic = userinfoItem.getPicUrl();
                                userInfoItemData.UserName = userinfoItem.Nick;
                                userInfoItemData.UserLevel = userinfoItem.BuyerLevel;
                                userInfoItemData.UserLevelDesc = "买家等级：";
                            }
                        }
                    }
                    break;
            }
        }
    }
}
