/*
 * Builds a counting URL by appending login parameters (type 0) or phone parameters (type 1) to a
 * base address. It returns an empty string for any other type or when building throws. getInstance
 * hands out one lazily created shared instance.
 */
using System;

namespace com.norvalia.common
{
    public class StatisticCountUrl: IStatisticCountUrl
    {
		private static StatisticCountUrl countInstance;
		
		public StatisticCountUrl(){}
		public static StatisticCountUrl getInstance(){
			if(countInstance == null){
				countInstance = new StatisticCountUrl();
			}
			return countInstance;
		}
		
		public string getUrl(int type){
			try{
				switch (type) {
					case 0:
						return LocalUrlConfig.CountLoginBaseUrl+SystemParams.createLoginParam();
					case 1:
						return LocalUrlConfig.CountLoginBaseUrl+SystemParams.createPhoneParam();
					default:
						break;
				}
			}catch (Exception e) {
				((System.Object)e).ToString();
			}
			return "";
        }
    }
}
