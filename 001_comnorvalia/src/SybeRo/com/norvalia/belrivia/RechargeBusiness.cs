/*
 * Drives a three-step recharge flow over the network: fetching charge categories, looking up a
 * mobile e-card item for an account, and creating an order. Each step has its own ApiRequest built
 * around a RechargeConnHelper for one netType. The object registers itself as observer of all
 * three, so replies come back through AsyncRequestCallback, which routes on reqType to a handler
 * that stores the parsed result in a public field. m_param carries state between steps: the e-card
 * lookup cleans it and fills account, face value, category and area, that lookup's reply handler
 * copies the returned item ID into it, and order creation overwrites account and item ID. The send
 * methods log exceptions and swallow them instead of throwing.
 */
using System;
using System.Collections.Generic;

using SybeRo.com.norvalia.communication.connectorhelper;
using com.norvalia.communication;
using com.norvalia.common;
using com.norvalia.belrivia;
using SybeRo.com.norvalia.belrivia.DataObject;


namespace SybeRo.com.norvalia.belrivia
{
    public class RechargeBusiness : BaseBusiness
    {
        /// <summary>
        /// Request state shared across the three steps; cleaned on each e-card lookup, then written
        /// by the lookup, its reply handler and order creation.
        /// </summary>
        public RechargeParam m_param;
        /// <summary>
        /// Obtained from RechargeRecord.GetInstance(); every order reply appends the account to it.
        /// </summary>
        public RechargeRecord m_record;

        /// <summary>
        /// Latest parsed reply for each request. Each handler sets its field to null before reading
        /// the reply, so a failed or empty reply leaves null rather than the previous value.
        /// </summary>
        public List<RechargeCategoryItem> m_category;
        public RechargeMobileEcardItem m_mobileEcardInfo;
        public RechargeOrderItem m_orderInfo;

        /// <summary>
        /// One request object per step, created once and reused for every send; each send method
        /// sets its parameters again before sending.
        /// </summary>
        public ApiRequest m_getChargeCategoryListReq;
        public ApiRequest m_getEcardInfoReq;
        public ApiRequest m_createOrderReq;

//------------------------------------------------------------------------------------
        public RechargeBusiness()
        {
            m_param = new RechargeParam();
            m_record = RechargeRecord.GetInstance();

            // Each helper gets the netType value that AsyncRequestCallback matches against to
            // choose a handler.
            m_getChargeCategoryListReq = new ApiRequest(new RechargeConnHelper((int)ConnectionManager.netType.GET_CHARGECATEGORYLIST));
            m_getEcardInfoReq = new ApiRequest(new RechargeConnHelper((int)ConnectionManager.netType.ECARD_STOCK));
            m_createOrderReq = new ApiRequest(new RechargeConnHelper((int)ConnectionManager.netType.CREATE_ORDER));


            m_category = new List<RechargeCategoryItem>();
            m_mobileEcardInfo = new RechargeMobileEcardItem();
            m_orderInfo = new RechargeOrderItem();

            // Registering once here means every later send on these requests reports back to this
            // object; the finalizer undoes these three registrations.
            m_getChargeCategoryListReq.registerObserver(this);
            m_getEcardInfoReq.registerObserver(this);
            m_createOrderReq.registerObserver(this);
        }
//------------------------------------------------------------------------------------
        ~RechargeBusiness()
        {
            m_getChargeCategoryListReq.removeObserver(this);
            m_getEcardInfoReq.removeObserver(this);
            m_createOrderReq.removeObserver(this);
        }

        /// <summary>
        /// Sends with no context and no extra parameters; the list arrives later through
        /// requestCallbackHandleGetChargeCategoryList.
        /// </summary>
        public void SendRequest_GetChargeCategoryList()
        {
            try
            {
                m_getChargeCategoryListReq.SendApiRequest(null, (int)ConnectionManager.priority.COMM_REQUEST);
            }
            catch (Exception ex)
            {
                LogMgr.fatal("RechargeBusiness.cs : SendRequest_GetChargeCategoryList() --- S ---");
                LogMgr.fatal("RechargeBusiness.cs : Exception Message: " + ex.Message);
                LogMgr.fatal("RechargeBusiness.cs : Exception StackTrace: " + ex.StackTrace);
                LogMgr.fatal("RechargeBusiness.cs : SendRequest_GetChargeCategoryList() --- E ---");
            }
        }

        /// <summary>
        /// categeryId and areaId default to empty strings, which are still sent as catId and
        /// areaId.
        /// </summary>
        public void SendRequest_GetMobileEcardInfo(string account, string faceVidID, string categeryId = "", string areaId = "")
        {
            try
            {
                m_getEcardInfoReq.setMtopApiParams("account", account);
                m_getEcardInfoReq.setMtopApiParams("faceVid", faceVidID);
                m_getEcardInfoReq.setMtopApiParams("catId", categeryId);
                m_getEcardInfoReq.setMtopApiParams("areaId", areaId);

                // m_param is cleaned before this lookup's four values are stored; m_itemId is
                // filled only later, by the reply handler.
                m_param.clean();
                m_param.m_account = account;
                m_param.m_faceVID = faceVidID;
                m_param.m_categoryID = categeryId;
                m_param.m_areaId = areaId;

                m_getEcardInfoReq.SendApiRequest(null, (int)ConnectionManager.priority.COMM_REQUEST);
            }
            catch (Exception ex)
            {
                LogMgr.fatal("RechargeBusiness.cs : SendRequest_GetMobileEcardInfo() --- S ---");
                LogMgr.fatal("RechargeBusiness.cs : Exception Message: " + ex.Message);
                LogMgr.fatal("RechargeBusiness.cs : Exception StackTrace: " + ex.StackTrace);
                LogMgr.fatal("RechargeBusiness.cs : SendRequest_GetMobileEcardInfo() --- E ---");
            }
        }

        /// <summary>
        /// phoneNumber goes out under the key "account". Unlike the lookup, m_param is not cleaned
        /// here, so fields such as face value and area from the previous lookup stay in place.
        /// </summary>
        public void SendRequest_CreateOrder(string sid, string phoneNumber, string itemID)
        {
            try
            {
                m_createOrderReq.setMtopApiParams("account", phoneNumber);
                m_createOrderReq.setMtopApiParams("sid", sid);
                m_createOrderReq.setMtopApiParams("itemId", itemID);

                m_param.m_account = phoneNumber;
                m_param.m_itemId = itemID;

                m_createOrderReq.SendApiRequest(null,(int)ConnectionManager.priority.COMM_REQUEST);
            }
            catch (Exception ex)
            {
                LogMgr.fatal("RechargeBusiness.cs : SendRequest_CreateOrder() --- S ---");
                LogMgr.fatal("RechargeBusiness.cs : Exception Message: " + ex.Message);
                LogMgr.fatal("RechargeBusiness.cs : Exception StackTrace: " + ex.StackTrace);
                LogMgr.fatal("RechargeBusiness.cs : SendRequest_CreateOrder() --- E ---");
            }
        }

        /// <summary>
        /// Routes on reqType. The three known netTypes go to their handler, and any other value is
        /// ignored. The base class is then called with the same arguments, so base observers see
        /// the reply after this class has stored its data. If a handler throws, the base call is
        /// skipped and the exception is only logged.
        /// </summary>
        public override void AsyncRequestCallback(int reqType, TbResultCode result, string description, object context, Dictionary<String, Object> actionResult)
        {
            try
            {
                switch (reqType)
                {
                    case (int)ConnectionManager.netType.GET_CHARGECATEGORYLIST:
                        {
                            requestCallbackHandleGetChargeCategoryList(result, description, context, actionResult);
                        }
                        break;

                    case (int)ConnectionManager.netType.ECARD_STOCK:
                        {
                            requestCallbackHandleGetMobileEcadeItemInfo(result, description, context, actionResult);
                        }
                        break;

                    case (int)ConnectionManager.netType.CREATE_ORDER:
                        {
                            requestCallbackHandleCreateOrder(result, description, context, actionResult);
                        }
                        break;

                    default:
                        break;
                }

                base.AsyncRequestCallback(reqType, result, description, context, actionResult);
            }
            catch (Exception ex)
            {
                LogMgr.fatal("RechargeBusiness.cs : AsyncRequestCallback() --- S ---");
                LogMgr.fatal("RechargeBusiness.cs : Exception Message: " + ex.Message);
                LogMgr.fatal("RechargeBusiness.cs : Exception StackTrace: " + ex.StackTrace);
                LogMgr.fatal("RechargeBusiness.cs : AsyncRequestCallback() --- E ---");
            }
        }

        /// <summary>
        /// Success is read from the errCode entry of actionResult, not from the result argument.
        /// m_category stays null unless errCode is RESULT_OK and resultData holds a
        /// List&lt;RechargeCategoryItem&gt;.
        /// </summary>
        private void requestCallbackHandleGetChargeCategoryList(TbResultCode result, string description, object context, System.Collections.Generic.Dictionary<String, Object> actionResult)
        {
            m_category = null;

            if (actionResult.ContainsKey("errCode"))
            {
                TbResultCode errcode = (TbResultCode)actionResult["errCode"];
                if (errcode == TbResultCode.RESULT_OK)
                {
                    if (actionResult.ContainsKey("resultData"))
                    {
                        m_category = actionResult["resultData"] as List<RechargeCategoryItem>;
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same errCode check as the category handler. When resultData is a
        /// RechargeMobileEcardItem, its m_itemID is copied into m_param.m_itemId; a null or wrongly
        /// typed resultData leaves m_param untouched.
        /// </summary>
        private void requestCallbackHandleGetMobileEcadeItemInfo(TbResultCode result, string description, object context, System.Collections.Generic.Dictionary<String, Object> actionResult)
        {
            m_mobileEcardInfo = null;

            if (actionResult.ContainsKey("errCode"))
            {
                TbResultCode errcode = (TbResultCode)actionResult["errCode"];
                if (errcode == TbResultCode.RESULT_OK)
                {
                    if (actionResult.ContainsKey("resultData"))
                    {
                        m_mobileEcardInfo = actionResult["resultData"] as RechargeMobileEcardItem;

                        if (m_mobileEcardInfo != null)
                        {
                            m_param.m_itemId = m_mobileEcardInfo.m_itemID;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// m_orderInfo stays null unless errCode is RESULT_OK and resultData holds a
        /// RechargeOrderItem. The account is appended to m_record whatever the outcome, including
        /// failed replies.
        /// </summary>
        private void requestCallbackHandleCreateOrder(TbResultCode result, string description, object context, System.Collections.Generic.Dictionary<String, Object> actionResult)
        {
            m_orderInfo = null;

            if (actionResult.ContainsKey("errCode"))
            {
                TbResultCode errcode = (TbResultCode)actionResult["errCode"];
                if (errcode == TbResultCode.RESULT_OK)
                {
                    if (actionResult.ContainsKey("resultData"))
                    {
                        m_orderInfo = actionResult["resultData"] as RechargeOrderItem;
                    }
                }
            }

            // m_param.m_account is the phoneNumber last passed to SendRequest_CreateOrder, unless
            // an e-card lookup sent after it replaced the value before this reply arrived.
            m_record.Append(m_param.m_account);
        }
    }
}
