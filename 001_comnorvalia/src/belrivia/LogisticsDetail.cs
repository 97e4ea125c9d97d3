/*
 * Holds a parcel-tracking record read from JSON: order and mail numbers, a delivery method
 * converted from a number into LogisType, status texts, and a list of timed status entries. Both
 * classes call Reset from their constructors, so a field missing from the JSON keeps its reset
 * value (an empty string, None, an empty list or the current time) rather than null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows;
using Newtonsoft.Json.Linq;
using com.norvalia.common;

namespace com.norvalia.belrivia
{
    public class LogisticsDetail
    {

        /// <summary>
        /// None (-1) is the value Reset assigns, so it marks a record that has not received a
        /// logisType.
        /// </summary>
        public enum LogisType
        {
            None = -1,
            COD = 0,
            OnLine = 1,
            OffLine = 2,
            Dummy = 3,
            Limit = 4,
            WLB = 5
        }

        public void Reset()
        {
            LogisTypeInfo = LogisType.None;
            Name = "";
            OrderCode = "";
            MailNo = "";
            OrderStatus = "";
            // A new empty list rather than null, so Detail can be iterated without a null check
            // unless the JSON explicitly sets it to null.
            Detail = new List<LogisticsItemInfo>();
            PayOrderId = "";
            LogisTypeName = "";

        }

        /// <summary>
        /// 物流方式名称
        /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.HtmlConverter))]
        public string LogisTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// 物流方式
        /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.Num2EnumConverter<LogisType>))]
        [JsonProperty(PropertyName = "logisType")]
        public LogisType LogisTypeInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 状态名称
        /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.HtmlConverter))]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderCode
        {
            get;
            set;
        }

        /// <summary>
        /// 快递单号
        /// </summary>
        public string MailNo
        {
            get;
            set;
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.HtmlConverter))]
        public string OrderStatus
        {
            get;
            set;
        }

        /// <summary>
        /// 物流跟踪信息
        /// </summary>
        public List<LogisticsItemInfo> Detail
        {
            get;
            set;
        }

        /// <summary>
        /// 主订单id
        /// </summary>
        public string PayOrderId
        {
            get;
            set;
        }

        public LogisticsDetail()
        {
            // Json.NET calls this default constructor before filling properties, which is what
            // lets absent fields keep the Reset defaults.
            Reset();
        }
    }

    /// <summary>
    /// 物流跟踪信息项实体类
    /// </summary>
    public class LogisticsItemInfo
    {
        public void Reset()
        {
            // Entries start at the current local time, so an entry whose JSON lacks a status time
            // shows when the object was created rather than DateTime.MinValue.
            StatusTime = DateTime.Now;
            StatusDesc = "";
        }
        
        /// <summary>
        /// 状态时间
        /// </summary>
        public DateTime StatusTime
        {
            get;
            set;
        }

        /// <summary>
        /// 状态描述
        /// </summary>
        [JsonConverter(typeof(com.norvalia.communication.HtmlConverter))]
        public string StatusDesc
        {
            get;
            set;
        }

        public LogisticsItemInfo()
        {
            Reset();
        }
    }
}
