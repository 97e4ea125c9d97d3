/*
 * Holds a city's display name and pinyin, plus two static helpers that CityData uses to sort
 * cities by pinyin and to file each city under a one-letter group key.
 */
using System;

namespace DorviNix.MisaTo.Data
{
    public class City
    {
        public string CityName { get; set; }
        public string CityNamePinYin { get; set; }

        /// <summary>
        /// 获取城市拼音首字母
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public static string GetFirstNameKey(City city)
        {
            // Only the first character counts: "beijing" gives "b", while " a" gives "#". An empty
            // pinyin string throws IndexOutOfRangeException.
            char firstNameKey = char.ToLower(city.CityNamePinYin[0]);
            if (firstNameKey < 'a' || firstNameKey > 'z') firstNameKey = '#';
            return firstNameKey.ToString();
        }

        /// <summary>
        /// 根据首字母大小对城市进行排序
        /// </summary>
        /// <param name="obj1"></param>
        /// <param name="obj2"></param>
        /// <returns></returns>
        public static int CompareByFirstName(object obj1, object obj2)
        {
            City city1 = (City)obj1;
            City city2 = (City)obj2;
            // Compares the whole strings with the current culture, so cities also come out ordered
            // within each letter.
            int result = city1.CityNamePinYin.CompareTo(city2.CityNamePinYin);

            return result;
        }
    }
}
