/*
 * Holds the query settings for fetching trade records: a comma-separated field list,
 * title/seller/type filters, paging values, a creation-date range and a trade status. The status
 * also controls the date range: for TRADE_FINISHED the date getters ignore the stored values and
 * compute dates through Tools.GetFormatDateTime. SetPrevKey keeps a copy made by the copy
 * constructor in PrevParam, and IsEqual compares the filter values, but not pageNo or pageSize, so
 * a caller can tell whether the query itself changed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.Security.Cryptography;
using com.norvalia.common;

namespace com.norvalia.belrivia
{
    public class GetTradesParam : BaseParam
    {
        /// <summary>
        /// Holds the enum's default value until assigned; both date getters and IsEqual read it.
        /// </summary>
        public TradesRecordDo.TradeStatus status;

        private const string FIELD_STR = @"seller_nick, buyer_nick, title, type, created, sid, tid, can_rate, seller_rate, buyer_rate, seller_phone, seller_mobile, 
                                        status, alipay_no, payment, discount_fee, adjust_fee, post_fee, total_fee, pay_time, end_time, 
                                        modified, consign_time, buyer_obtain_point_fee, point_fee, real_point_fee, received_payment, 
                                        commission_fee, pic_path, iid, num_iid, num, price, cod_fee, cod_status, shipping_type, 
                                        receiver_name, receiver_state, receiver_city, receiver_district, receiver_address, receiver_zip, 
                                        receiver_mobile, receiver_phone, orders";
        /// <summary>
        /// A verbatim literal spanning several lines, so the string holds the line breaks and
        /// leading spaces. IsEqual compares it with ordinal Equals, so two lists that differ only
        /// in whitespace count as unequal.
        /// </summary>
        public string fields = @"seller_nick, buyer_nick, title, type, created, sid, tid, can_rate, seller_rate, buyer_rate, seller_phone, seller_mobile, 
                                        status, alipay_no, payment, discount_fee, adjust_fee, post_fee, total_fee, pay_time, end_time, 
                                        modified, consign_time, buyer_obtain_point_fee, point_fee, real_point_fee, received_payment, 
                                        commission_fee, pic_path, iid, num_iid, num, price, cod_fee, cod_status, shipping_type, 
                                        receiver_name, receiver_state, receiver_city, receiver_district, receiver_address, receiver_zip, 
                                        receiver_mobile, receiver_phone, orders";

        public string title = "";

        public string sellerNick = "";

        public string type = "";

        public string pageNo = "";

        /// <summary>
        /// Copied by the copy constructor but left out of IsEqual, so changing the page size alone
        /// does not make two parameter sets differ.
        /// </summary>
        public int pageSize = 5;

        private string _startCreated = "";

        private string _endCreated = "";

        public GetTradesParam()
        {

        }

        /// <summary>
        /// Reads the dates through their getters, not the backing fields. If preParam.status is
        /// TRADE_FINISHED, the copy therefore stores the computed dates rather than preParam's
        /// stored ones. Status is assigned last, after the dates.
        /// </summary>
        public GetTradesParam(GetTradesParam preParam)
        {
            this.title = preParam.title;

            this.sellerNick = preParam.sellerNick;

            this.type = preParam.type;

            this.pageNo = preParam.pageNo;

            this.pageSize = preParam.pageSize;

            this.fields = preParam.fields;

            this.startCreated = preParam.startCreated;

            this.endCreated = preParam.endCreated;
            this.status = preParam.status;
        }

        public string startCreated
        {
            get
            {
                // For finished trades the start is computed on every read by passing -3 to
                // Tools.GetFormatDateTime. A value written to the setter stays stored but is not
                // returned until the status changes.
                if (this.status.Equals(TradesRecordDo.TradeStatus.TRADE_FINISHED))
                {
                    return Tools.GetFormatDateTime(-3);
                }
                else
                {
                    return _startCreated;
                }
            }
            set
            {
                if (value != _startCreated)
                {
                    _startCreated = value;
                }
            }
        }

        public string endCreated
        {
            get
            {
                // For finished trades the end is likewise computed on every read, using offset 0.
                if (this.status.Equals(TradesRecordDo.TradeStatus.TRADE_FINISHED))
                {
                    return Tools.GetFormatDateTime(0);
                }
                else
                {
                    return _endCreated;
                }
            }
            set
            {
                if (value != _endCreated)
                {
                    _endCreated = value;
                }
            }
        }

        /// <summary>
        /// Keeps a separate copy, so later edits to this object leave the snapshot in PrevParam
        /// unchanged.
        /// </summary>
        public override void SetPrevKey()
        {
            this.PrevParam = new GetTradesParam(this);
        }

        public override bool IsEqual(BaseParam _sp)
        {
            GetTradesParam sp = _sp as GetTradesParam;
            // Returns false when _sp is null or not a GetTradesParam. The dates are compared
            // through their getters, so for two finished-status objects the computed dates are
            // what get compared.
            if (sp != null
                && this.fields.Equals(sp.fields)
                && this.startCreated.Equals(sp.startCreated)
                && this.endCreated.Equals(sp.endCreated)
                && this.title.Equals(sp.title)
                && this.status.Equals(sp.status)
                && this.sellerNick.Equals(sp.sellerNick)
                && this.type.Equals(sp.type))
            {
                return true;
            }

            return false;
        }
    }
}
