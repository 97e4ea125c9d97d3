/*
 * Maps user-entered province names and mobile-operator names to category IDs. Each lookup walks
 * its table from the last row to the first and returns the ID of the first row whose name occurs
 * anywhere in the input. It returns "" when nothing matches or the input is null or empty. Static
 * fields initialize in declaration order, so S_TELECOM_OPERATOR must stay below the name and ID
 * fields it copies, or it would hold nulls.
 */
using System;
using System.Linq;

namespace com.norvalia.common
{
    /**
     * 话费充值配置
     */
    public static class RechargeConfigRes
    {
        /**
	     * 中国移动主键ID
	     */
	    public readonly static String S_CHINA_MOBILE = "移动";
	    
	    /**
	     * 中国联通主键ID
	     */
	    public readonly static String S_CHINA_UNICOM = "联通";
	    
	    /**
	     * 中国电信主键ID
	     */
	    public readonly static String S_CHINA_TELECOM = "电信/CDMA";
	    
	    /******************************************************
	     * SQL：直接查询数据库S_QL_STATUS_CHINA_MOBILE获得
	     * select i.* from item i where cid in (select c.cid from category c where cid=150401 or fid=150401) and STATUS="normal"
	     ******************************************************/
	    public readonly static String S_CHINA_MOBILE_ID = "150401";
	    
	    /******************************************************
	     * SQL：直接查询数据库S_QL_STATUS_CHINA_UNICOM获得
	     * select i.* from item i where cid=150402 and STATUS="normal"
	     ******************************************************/
	    public readonly static String S_CHINA_UNICOM_ID = "150402";

	    /******************************************************
	     * SQL：直接查询数据库S_QL_STATUS_CHINA_TELECOM获得
	     * select i.* from item i where cid in (select c.cid from category c where cid=50011814 or fid=50011814) and STATUS="normal"
	     ******************************************************/
	    public readonly static String S_CHINA_TELECOM_ID = "50011814";

	    /******************************************************
	     * 省份与ID对应
	     ******************************************************/
        public readonly static String[, ,] S_PROVINCE =
	    {
	         {{"北京", "29400", "beijing"}},
	         {{"天津", "29428", "tianjin"}},
	         {{"内蒙古", "30495", "neimenggu"}},
	         {{"黑龙江", "30496", "heilongjiang"}},
	         {{"吉林", "30497", "jilin"}},
	         {{"辽宁", "30498", "liaoning"}},
	         {{"河北", "30499", "hebei"}},
	         {{"河南", "30500", "heinan"}},
	         {{"山东", "30501", "shandong"}},
	         {{"山西", "30502", "shanxi"}},
	         {{"陕西", "30503", "shanxi"}},
	         {{"青海", "30504", "qinghai"}},
	         {{"甘肃", "30505", "gansu"}},
	         {{"新疆", "30506", "xinjiang"}},
	         {{"西藏", "27009", "xizhang"}},
	         {{"宁夏", "30507", "ningxia"}},
	         {{"重庆", "29404", "chongqing"}},
	         {{"四川", "30508", "sichuan"}},
	         {{"安徽", "30509", "anhui"}},
	         {{"上海", "29423", "shanghai"}},
	         {{"浙江", "30510", "zhejiang"}},
	         {{"江苏", "30511", "jiangsu"}},
	         {{"江西", "30512", "jiangxi"}},
	         {{"湖北", "30513", "hubei"}},
	         {{"湖南", "30514", "hunan"}},
	         {{"云南", "30515", "yunnan"}},
	         {{"贵州", "30516", "guizhou"}},
	         {{"广东", "30517", "guangdong"}},
	         {{"广西", "30518", "guangxi"}},
	         {{"福建", "30519", "fujian"}},
	         {{"海南", "30520", "hainan"}},
	    };

	    /******************************************************
	     * 电信运营商与ID对应
	     ******************************************************/
        public readonly static String[,] S_TELECOM_OPERATOR =
	    {
	        {S_CHINA_MOBILE, S_CHINA_MOBILE_ID},
	        {S_CHINA_UNICOM, S_CHINA_UNICOM_ID},
	        {S_CHINA_TELECOM, S_CHINA_TELECOM_ID},
	    };

	    /**
	     * 根据省获得对应的ID
	     * 
	     * @param province
	     * @return
	     */
	    public static String GetProvinceID(String province) 
        {
	        // "" is the not-found result; it is also returned for null or empty input, because the
	        // loop condition then fails before any row is read.
	        String id = "";
	        // S_PROVINCE is 31×1×3, so Length 93 divided by Rank 3 gives 31, and i starts at row
	        // 30.
	        for (int i = (S_PROVINCE.Length / S_PROVINCE.Rank) - 1; i >= 0 && !Tools.IsNullOrEmpty(province); i--) 
            {
	            // This is a substring test: "浙江省杭州市" contains "浙江", so row 20 matches and "30510"
	            // is returned.
	            if (province.IndexOf(S_PROVINCE[i, 0, 0]) >= 0) 
                {
	                // Only the ID column is read. The third column holds "shanxi" for two rows, so
	                // it cannot identify a province on its own.
	                id = S_PROVINCE[i, 0, 1];
	                break;
	            }
	        }
	        return id;
	    }
	    
	    /**
	     * 根据电信运营商获得对应的ID
	     * 
	     * @param telecomOperator
	     * @return
	     */
	    public static String GetTelecomOperatorID(String telecomOperator) 
        {
            String id = "";
	        // The operator table is 3×2, so Length 6 divided by Rank 2 gives 3, and i starts at 2.
	        for (int i = S_TELECOM_OPERATOR.Length / S_TELECOM_OPERATOR.Rank - 1; i >= 0 && !Tools.IsNullOrEmpty(telecomOperator); i--) 
            {
	            // The input must contain the whole stored name, including the "/CDMA" part of the
	            // last entry, for that row to match.
	            if (telecomOperator.IndexOf(S_TELECOM_OPERATOR[i, 0])>= 0) 
                {
	                id = S_TELECOM_OPERATOR[i, 1];
	                break;
	            }
	        }
	        return id;
	    }
    }
}
