/*
 * Holds one delivery address as nine string fields plus an integer status, with a text summary
 * built from them. The constructor calls Reset, so every field starts out set. Json.NET passes
 * Province, City, Area, AddressDetail and FullName through HtmlConverter when it reads or writes
 * them. Mobile, Post, DeliverId, Status and DivisionCode have no converter. Each setter writes its
 * field only when the new value differs from the stored one. No event or other side effect follows
 * a write.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.communication;
namespace com.norvalia.belrivia
{
    #region 收货地址信息
    /// <summary>
    /// 地址信息
    /// </summary>

    public class AddressListItem
    {
        /// <summary>
        /// Calls Reset, so a new instance returns "" from every string property and 0 from Status,
        /// never null.
        /// </summary>
        public AddressListItem()
        {
            Reset();
        }

        /// <summary>
        /// Puts the instance back into the same state a new one has: all nine strings become "" and
        /// status becomes 0. Callers can use this to reuse one object for another address.
        /// </summary>
        public void Reset()
        {
            province = "";
            city = "";
            area = "";
            addressDetail = "";
            fullName = "";
            mobile = "";
            post = "";
            deliverId = "";
            status = 0;
            divisionCode = "";
        }

        /// <summary>
        /// Status carries no range check, so any int is accepted. It is 0 both on creation and
        /// after Reset.
        /// </summary>
        private int status = 0;
        //省份
        [JsonConverter(typeof(HtmlConverter))]
        public String Province
        {
            get
            {
                return this.province;
            }
            set
            {
                // This is string value equality, not reference equality. Assigning an equal string
                // keeps the stored instance.
                if (this.province != value)
                {
                    this.province = value;
                }
            }
        }

        //城市
        [JsonConverter(typeof(HtmlConverter))]
        public String City
        {
            get
            {
                return this.city;
            }
            set
            {
                if (this.city != value)
                {
                    this.city = value;
                }
            }
        }

        //地区
        [JsonConverter(typeof(HtmlConverter))]
        public String Area
        {
            get
            {
                return this.area;
            }
            set
            {
                if (this.area != value)
                {
                    this.area = value;
                }
            }
        }

        //街道
        [JsonConverter(typeof(HtmlConverter))]
        public String AddressDetail
        {
            get
            {
                return this.addressDetail;
            }
            set
            {
                if (this.addressDetail != value)
                {
                    this.addressDetail = value;
                }
            }
        }

        //收货人
        [JsonConverter(typeof(HtmlConverter))]
        public String FullName
        {
            get
            {
                return this.fullName;
            }
            set
            {
                if (this.fullName != value)
                {
                    this.fullName = value;
                }
            }
        }

        //手机号
        public String Mobile
        {
            get
            {
                return this.mobile;
            }
            set
            {
                if (this.mobile != value)
                {
                    this.mobile = value;
                }
            }
        }

        //邮编
        public String Post
        {
            get
            {
                return this.post;
            }
            set
            {
                if (this.post != value)
                {
                    this.post = value;
                }
            }
        }

        //deliver id
        public String DeliverId
        {
            get
            {
                return this.deliverId;
            }
            set
            {
                if (this.deliverId != value)
                {
                    this.deliverId = value;
                }
            }
        }

        //状态
        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                }
            }
        }

        //地区编码
        public String DivisionCode
        {
            get
            {
                return this.divisionCode;
            }
            set
            {
                if (this.divisionCode != value)
                {
                    this.divisionCode = value;
                }
            }
        }

        //省份
        private String province = "";
        //城市
        private String city = "";
        //地区
        private String area = "";
        //详细地址
        private String addressDetail = "";
        //收货人
        private String fullName = "";
        //手机号
        private String mobile = "";
        //邮编
        private String post = "";
        //deliver id
        private String deliverId = "";
        //地区编码
        private String divisionCode = "";

        /// <summary>
        /// 返回省、市、区、详细地址与收货人姓名的拼接。
        /// </summary>
        /// <returns></returns>
        public String getFullString()
        {
            // Joins the parts with no separators between the address pieces. For example, province
            // "P", city "C", area "A", detail "D" and name "N" give "PCAD 姓名：N". Empty fields
            // simply vanish from the result.
            return province + city + area
                 + addressDetail
                 + " 姓名：" + fullName;
        }
    }
    #endregion
}
