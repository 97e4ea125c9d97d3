/*
 * Holds five string fields that describe a recharge. SetPrevKey stores a field-by-field snapshot
 * as PrevParam, and IsEqual compares another instance on those same fields.
 */
using com.norvalia.belrivia;
using System;
using System.Windows;
using com.norvalia.common;

namespace SybeRo.com.norvalia.belrivia
{
    public class RechargeParam: BaseParam
    {
        public string m_account = "";
        public string m_faceVID = "";
        public string m_categoryID = "";
        public string m_areaId = "";
        public string m_itemId = "";

        public RechargeParam()
        {
        }
        /// <summary>
        /// Copies only the five recharge fields, so nothing held by BaseParam is copied here.
        /// </summary>
        public RechargeParam(RechargeParam param)
        {
            m_account = param.m_account;
            m_faceVID = param.m_faceVID;
            m_categoryID = param.m_categoryID;
            m_areaId = param.m_areaId;
            m_itemId = param.m_itemId;
        }

        override public void SetPrevKey()
        {
            // A separate copy keeps the snapshot unchanged when this object's fields are edited
            // later.
            this.PrevParam = new RechargeParam(this);
        }
        override public Boolean IsEqual(BaseParam param)
        {
            RechargeParam fparam = param as RechargeParam;
            // A null argument or another BaseParam type gives false, and string comparison is
            // case-sensitive, so "A" and "a" differ.
            return ((fparam != null)
                    && m_account.Equals(fparam.m_account)
                    && m_faceVID.Equals(fparam.m_faceVID)
                    && m_categoryID.Equals(fparam.m_categoryID)
                    && m_areaId.Equals(fparam.m_areaId)
                    && m_itemId.Equals(fparam.m_itemId));
        }
        public void clean()
        {
            m_account = "";
            m_faceVID = "";
            m_categoryID = "";
            m_areaId = "";
            m_itemId = "";
        }
    }
}
