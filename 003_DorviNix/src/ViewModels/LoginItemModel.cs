/*
 * Sends a login through a LoginImp and updates a LoginItemData with check-code state when
 * RequestCallbackFunc is called. SetItemData has to be called before a result comes back, because
 * the callback writes to itemData with no null check. LOGIN_REQ and GET_APPTOKEN are both reported
 * under the Login_req method name.
 */
using LanroVik.MVVM;
using com.norvalia.belrivia;

using com.norvalia.common;
using UIExtensionMethods;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// 登陆Model
    /// </summary>
    public class LoginItemModel : ItemModelBase
    {
        LoginImp loginImp;
        LoginItemData itemData;
        public LoginItemModel()
        {
            this.loginImp = new LoginImp();
            this.SetImpPro(loginImp);
        }

        /// <summary>
        /// Returns this, so creating the model and assigning the data can be chained in one
        /// expression.
        /// </summary>
        public LoginItemModel SetItemData(LoginItemData itemData)
        {
            this.itemData = itemData;
            return this;
        }


        public void StartLogin(string username, string password, string checkcode, bool isremeber)
        {
            // The four values go to LoginImp.Login unchanged, including an empty check code.
            this.loginImp.Login(username, password, checkcode, isremeber);
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case com.norvalia.communication.BusinessRequestType.LOGIN_REQ:
                    {
                        SetMethod(RequestMethod.Login_req);
                        // When the server asks for a check code or reports a wrong one, the view
                        // is switched to show the code image. This happens only if LoginImp holds
                        // a picture URL. Other result codes leave itemData as it is, and
                        // IsNeedCode is never set back to false here.
                        if (rId == TbResultCode.TBR_LOGIN_NEED_CHECKCODE)
                        {
                            if (string.IsNullOrEmpty(this.loginImp.picurl) == false)
                            {
                                this.itemData.IsNeedCode = true;
                                this.itemData.CheckCodeImage = this.loginImp.picurl;
                            }
                        }
                        else if (rId == TbResultCode.TBR_LOGIN_CHECKCODE_ERROR)
                        {
                            if (string.IsNullOrEmpty(this.loginImp.picurl) == false)
                            {
                                this.itemData.IsNeedCode = true;
                                this.itemData.CheckCodeImage = this.loginImp.picurl;
                            }
                        }
                        
                        break;
                    }
                case com.norvalia.communication.BusinessRequestType.GET_APPTOKEN:
                    {
                        // A token request gets the same method name and the same check-code
                        // handling as a login, so the view reacts to both in the same way.
                        SetMethod(RequestMethod.Login_req);
                        if (rId == TbResultCode.TBR_LOGIN_NEED_CHECKCODE)
                        {
                            if (string.IsNullOrEmpty(this.loginImp.picurl) == false)
                            {
                                this.itemData.IsNeedCode = true;
                                this.itemData.CheckCodeImage = this.loginImp.picurl;
                            }
                        }
                        else if (rId == TbResultCode.TBR_LOGIN_CHECKCODE_ERROR)
                        {
                            if (string.IsNullOrEmpty(this.loginImp.picurl) == false)
                            {
                                this.itemData.IsNeedCode = true;
                                this.itemData.CheckCodeImage = this.loginImp.picurl;
                            }

                        }

                        break;
                    }

            }
        }

    }
}
