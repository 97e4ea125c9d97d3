/*
 * Sends feedback text with the current session id. When the USERFEEDBACK_REQ response returns, it
 * tags it "USER_FEEDBACK_REQ" whatever the result, the name FeedBackViewModel handles in
 * GetDataCompleted.
 */
using com.norvalia.belrivia;
using LanroVik.ViewModels;

namespace DorviNix.ViewModels
{
    public class UserFeedBackItemModel : ItemModelBase
    {
        public com.norvalia.belrivia.UserFeedBackImp userFeedBackImp;

        public UserFeedBackItemModel()
        {
            userFeedBackImp = new com.norvalia.belrivia.UserFeedBackImp();
            SetImpPro(userFeedBackImp);
        }

        public void FetchData(string content)
        {
            // LoginImp.GetSID supplies the session id at send time.
            userFeedBackImp.DoUserFeedBack(LoginImp.GetSID(), content);
        }
        public override void RequestCallbackFunc(int eId, com.norvalia.common.TbResultCode rId)
        {
            switch (eId)
            {
                case com.norvalia.communication.BusinessRequestType.USERFEEDBACK_REQ:
                    SetMethod("USER_FEEDBACK_REQ");
                    break;
            }

        } 
    }
}
