/*
 * Holds the parameters of an advertisement request: a plate code, an area code list and a type,
 * each with a fixed default. IsEqual returns false for any argument, so no two parameter sets ever
 * compare equal.
 */
using System;

namespace com.norvalia.belrivia
{
    public class AdvertiseParam : BaseParam
    {
        public String m_PlateCode = "wp7";
        public String m_AreaCodes = "wp7_corp_area";
        public String m_Type = "a";

        /// <summary>
        /// 重置
        /// </summary>
        public void resetParams()
        {
            // These values must match the field initializers, because resetParams is how a reused
            // object returns to its starting state.
            m_PlateCode = "wp7";
            m_AreaCodes = "wp7_corp_area";
            m_Type = "a";
        }

        /// <summary>
        /// 设置前一值，目前没有意思，有些部分只能看到广告不能点击链接，没有意义（非分页）
        /// </summary>
        public override void SetPrevKey()
        {
        }
        
        /// <summary>
        /// 判断AdvertiseParam是否相等
        /// </summary>
        /// <param name="_sp"></param>
        /// <returns></returns>
        public override bool IsEqual(BaseParam _sp)
        {
           return false;
        }
    }
}
