/*
 * Builds the city picker's data. A fixed list of regions and cities is sorted by pinyin and then
 * split into 27 CityGroup entries, '#' followed by 'a' to 'z', which this list holds in that
 * order. Every group is created even when it is empty, so a letter with no cities still has an
 * entry, and CityGroup exposes HasItems and ItemColor for that case. A dictionary from key to
 * group lets each city be filed with one lookup. Because the sort runs first, every group receives
 * its cities already in pinyin order.
 */
using System;
using System.Collections.Generic;

namespace DorviNix.MisaTo.Data
{
    public class CityData : List<CityGroup>
    {
        /// <summary>
        /// These are the group keys in display order, and each character becomes one CityGroup. The
        /// string must contain every value City.GetFirstNameKey can return, '#' and the 26
        /// lowercase letters, or the lookup below throws KeyNotFoundException.
        /// </summary>
        private static readonly string Groups = "#abcdefghijklmnopqrstuvwxyz";

        public CityData()
        {
            List<City> items = new List<City>();
            // These region entries start with a space. ' ' is outside 'a' to 'z', so
            // GetFirstNameKey files them all under '#', and the letter after the space orders them
            // among themselves (" a" before " b" and so on).
            items.Add(new City() { CityName = "所有地区", CityNamePinYin = " a" });
            items.Add(new City() { CityName = "江浙沪", CityNamePinYin = " b" });
            items.Add(new City() { CityName = "珠三角", CityNamePinYin = " c" });
            items.Add(new City() { CityName = "港澳台", CityNamePinYin = " d" });
            items.Add(new City() { CityName = "海外", CityNamePinYin = " e" });
            items.Add(new City() { CityName = "北京", CityNamePinYin = "beijing" });
            items.Add(new City() { CityName = "上海", CityNamePinYin = "shanghai" });
            items.Add(new City() { CityName = "广州", CityNamePinYin = "guangzhou" });
            items.Add(new City() { CityName = "深圳", CityNamePinYin = "shenzhen" });
            items.Add(new City() { CityName = "杭州", CityNamePinYin = "hangzhou" });
            items.Add(new City() { CityName = "温州", CityNamePinYin = "wenzhou" });
            items.Add(new City() { CityName = "宁波", CityNamePinYin = "nibo" });
            items.Add(new City() { CityName = "南京", CityNamePinYin = "nanjing" });
            items.Add(new City() { CityName = "苏州", CityNamePinYin = "suzhou" });
            items.Add(new City() { CityName = "济南", CityNamePinYin = "jinan" });
            items.Add(new City() { CityName = "青岛", CityNamePinYin = "qingdao" });
            items.Add(new City() { CityName = "大连", CityNamePinYin = "dalian" });
            items.Add(new City() { CityName = "无锡", CityNamePinYin = "wuxi" });
            items.Add(new City() { CityName = "合肥", CityNamePinYin = "hefei" });
            items.Add(new City() { CityName = "天津", CityNamePinYin = "tianjin" });
            items.Add(new City() { CityName = "长沙", CityNamePinYin = "changsha" });
            items.Add(new City() { CityName = "武汉", CityNamePinYin = "wuhan" });
            items.Add(new City() { CityName = "郑州", CityNamePinYin = "zhenzhou" });
            items.Add(new City() { CityName = "石家庄", CityNamePinYin = "shijiazhuang" });
            items.Add(new City() { CityName = "成都", CityNamePinYin = "chengdu" });
            items.Add(new City() { CityName = "重庆", CityNamePinYin = "chongqin" });
            items.Add(new City() { CityName = "西安", CityNamePinYin = "xian" });
            items.Add(new City() { CityName = "昆明", CityNamePinYin = "kunming" });
            items.Add(new City() { CityName = "南宁", CityNamePinYin = "nanning" });
            items.Add(new City() { CityName = "福州", CityNamePinYin = "fuzhou" });
            items.Add(new City() { CityName = "厦门", CityNamePinYin = "xiamen" });
            items.Add(new City() { CityName = "南昌", CityNamePinYin = "nanchang" });
            items.Add(new City() { CityName = "东莞", CityNamePinYin = "dongguan" });
            items.Add(new City() { CityName = "沈阳", CityNamePinYin = "shenyang" });
            items.Add(new City() { CityName = "长春", CityNamePinYin = "changqun" });
            items.Add(new City() { CityName = "哈尔滨", CityNamePinYin = "haerbin" });
            items.Add(new City() { CityName = "河北", CityNamePinYin = "hebei" });
            items.Add(new City() { CityName = "河南", CityNamePinYin = "henan" });
            items.Add(new City() { CityName = "湖北", CityNamePinYin = "hubei" });
            items.Add(new City() { CityName = "湖南", CityNamePinYin = "hunan" });
            items.Add(new City() { CityName = "福建", CityNamePinYin = "fujian" });
            items.Add(new City() { CityName = "江苏", CityNamePinYin = "jiangsu" });
            items.Add(new City() { CityName = "江西", CityNamePinYin = "jiangxi" });
            items.Add(new City() { CityName = "广东", CityNamePinYin = "guangdong" });
            items.Add(new City() { CityName = "海南", CityNamePinYin = "hainan" });
            items.Add(new City() { CityName = "浙江", CityNamePinYin = "zhejiang" });
            items.Add(new City() { CityName = "安徽", CityNamePinYin = "anhui" });
            items.Add(new City() { CityName = "吉林", CityNamePinYin = "jilin" });
            items.Add(new City() { CityName = "辽宁", CityNamePinYin = "liaoning" });
            items.Add(new City() { CityName = "黑龙江", CityNamePinYin = "heilongjiang" });
            items.Add(new City() { CityName = "山东", CityNamePinYin = "shandong" });
            items.Add(new City() { CityName = "山西", CityNamePinYin = "shanxi" });
            // This entry's pinyin equals the one above it. List.Sort is not stable, so the order
            // of these two within the 's' group is not fixed.
            items.Add(new City() { CityName = "陕西", CityNamePinYin = "shanxi" });
            items.Add(new City() { CityName = "新疆", CityNamePinYin = "xinjiang" });
            items.Add(new City() { CityName = "内蒙古", CityNamePinYin = "neimenggu" });
            items.Add(new City() { CityName = "云南", CityNamePinYin = "yunnan" });
            items.Add(new City() { CityName = "贵州", CityNamePinYin = "guizhou" });
            items.Add(new City() { CityName = "四川", CityNamePinYin = "sichuan" });
            items.Add(new City() { CityName = "甘肃", CityNamePinYin = "gansu" });
            items.Add(new City() { CityName = "宁夏", CityNamePinYin = "ningxia" });
            items.Add(new City() { CityName = "青海", CityNamePinYin = "qinghai" });
            items.Add(new City() { CityName = "西藏", CityNamePinYin = "xizang" });
            items.Add(new City() { CityName = "香港", CityNamePinYin = "xianggang" });
            items.Add(new City() { CityName = "澳门", CityNamePinYin = "aomen" });
            items.Add(new City() { CityName = "台湾", CityNamePinYin = "taiwang" });

            // Sorts by full pinyin with a culture-sensitive comparison. The method group that
            // takes object parameters converts to Comparison<City>. Sorting before grouping is
            // what keeps each group alphabetical: "hainan", "hangzhou" and "hebei" land in "h" in
            // that order.
            items.Sort(City.CompareByFirstName);

            Dictionary<string, CityGroup> map = new Dictionary<string, CityGroup>();
            // Adds each group to this list and to the map in the same pass, so the list order
            // follows Groups and the map points at the same instances.
            foreach (char ch in Groups)
            {
                CityGroup cityGroup = new CityGroup(ch.ToString());
                this.Add(cityGroup);
                map[ch.ToString()] = cityGroup;
            }
            foreach (City city in items)
            {
                // Each city goes into the group for the first letter of its pinyin, so "wuxi" goes
                // to "w". Appending in sorted order keeps each group sorted.
                map[City.GetFirstNameKey(city)].Add(city);
            }
        }
    }
}
