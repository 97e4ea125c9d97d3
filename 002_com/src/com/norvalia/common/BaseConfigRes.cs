/*
 * Holds client-wide constants and settings: charset, retry count, client identifiers, network-type
 * codes, a TTID with a version-based default, and the app key and secret. GetAppKey and
 * GetAppSecret return the values given through SetAppKeySecret when those are non-blank. Otherwise
 * they decrypt stored hex ciphertext with an RSA key read from the RsaInfo.txt resource and cache
 * the plaintext in the same static field for later calls.
 */
using System;
using System.Text;

namespace com.norvalia.common
{
    /**
     * 基本系统常量
     */
	public class BaseConfigRes
	{
		/**
	     * 编码 UTF-8
	     */
	    public const String CHARSET = "utf-8";
	    
	    /**
	     * 重试请求，默认3次
	     */
	    public const int ReTyrTimes = 3;
	    
	    /**
	     * rms名称
	     */
	    public const String RmsName = "norvaliaRms";
	    
	    /**
	     * 客户端标识
	     */
	    public const String ClientId = "taobaowp7";

        /**
         * 客户端名称
         */

        public const string ClientName = "/norvalia client/";

        /**
         * RSA加密后的appKey
         */
        private const String RsaAppKey = "<RSA_ENCRYPTED_APP_KEY_HEX>";
        
        /**
	     * RSA加密后的appSecret
	     */
	    private const String RsaAppSecret = "<RSA_ENCRYPTED_APP_SECRET_HEX>";

        /**
         * TTID 默认of GALROVO
         */
        private static String ttid = "";
        public static String Ttid
        {
            get 
            {
                if (ttid.Equals(""))
                {
                    return "700063@norvalia_wp7_" + BaseConfigRes.Version;
                }
                else
                {
                    return ttid;
                }
            }
            set 
            {
                if (value != ttid) 
                {
                    ttid = value;
                }
            }
        }

        /// <summary>
        /// Version is mutable and read on each Ttid get, so changing it also changes the default
        /// TTID.
        /// </summary>
        public static String Version = "1.3.0";

        /**
         * appKey
         */
        private static String appKey = "";

        /**
         * appSecret
         */
        private static String appSecret = "";

        /**
         * 设置appKey和appSecret
         * @param _appKey
         * @param _appSecret
         */
        public static void SetAppKeySecret(String _appKey, String _appSecret)
        {
            // Values are only checked when read. A blank or whitespace value makes the getters
            // fall back to decryption, and null makes their Trim call throw.
            appKey = _appKey;
            appSecret = _appSecret;
        }

        /**
	     * 获得appKey
	     * 返回 appKey
	     */
        public static String GetAppKey()
        {
            if (!appKey.Trim().Equals(""))
            {
                //appKey不为空表示用户主动设置，返回用户设置的
                return appKey;
            }
            RSA.RSACrypto rsa = new RSA.RSACrypto(512);
            rsa.PaddingProvider = new RSA.PaddingProviders.PKCS1v1_5();
            String XmlFile = TaoUtils.GetResourceFile("RsaInfo.txt");
            rsa.FromXmlString(XmlFile);
            byte[] tmpRsaAppKey = TaoUtils.HexStringToByteArray(RsaAppKey);
            byte[] decryptAppKey = rsa.Decrypt(tmpRsaAppKey);
            // The decrypted text is stored, so later calls return it without decrypting again
            // unless SetAppKeySecret blanks the field.
            appKey = Encoding.UTF8.GetString(decryptAppKey, 0, decryptAppKey.Length);

            return appKey;
        }

        /**
	     * 获得appSecret
	     * 
	     * @return appSecret
	     */
        public static String GetAppSecret()
        {
            if (!appSecret.Trim().Equals(""))
            {
                //appSecret不为空表示用户主动设置，返回用户设置的
                return appSecret;
            }
            RSA.RSACrypto rsa = new RSA.RSACrypto(512);
            rsa.PaddingProvider = new RSA.PaddingProviders.PKCS1v1_5();
            String XmlFile = TaoUtils.GetResourceFile("RsaInfo.txt");
            rsa.FromXmlString(XmlFile);
            byte[] tmpRsaAppSecret = TaoUtils.HexStringToByteArray(RsaAppSecret);
            byte[] decryptAppSecret = rsa.Decrypt(tmpRsaAppSecret);
            appSecret = Encoding.UTF8.GetString(decryptAppSecret, 0, decryptAppSecret.Length);

            return appSecret;
        }

        /******各种网络类型定义 *********/
	    public const int gprsNetType = 1;  // gprs网络接入点相关
	    public const int cmwapType = 2;    // 中国移动代理接入点
	    public const int uniwap = 3;       // 中国联通代理接入点
	    public const int telewapType = 4;  // 中国电信代理接入点
	    
	    /// <summary>
	    /// Lists the four network-type constant values above, in order; readonly fixes only the
	    /// array reference, not its contents.
	    /// </summary>
	    public readonly static int[] cTypes = {1, 2, 3, 4};
	
	}
}
