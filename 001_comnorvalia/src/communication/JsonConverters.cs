/*
 * Json.NET converters that turn loosely typed server fields into model values. They produce
 * HTML-decoded text, enums from numbers or names, dictionaries from objects or "key:value;" text,
 * typed element and validator lists, image addresses with size suffixes, prices, and flags from
 * numbers or words. Most ReadJson methods first load the whole token with JToken.Load, which moves
 * the reader past it, and then work on the token's text from Tools.ToString. The list converters
 * hand item construction to ClassOf overrides, which map each item's type field to a concrete
 * class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using com.norvalia.common;
using com.norvalia.belrivia;

namespace com.norvalia.communication
{
    /// <summary>
    /// 字符串字段：HTML实体解码，如 "&amp;lt;b&amp;gt;" 读作 "&lt;b&gt;"
    /// </summary>
    public class HtmlConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null stays null instead of being loaded and decoded.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // HtmlDecode runs once, so doubly escaped text such as the summary's example loses
            // only one level of escaping.
            return System.Net.WebUtility.HtmlDecode(Tools.ToString(JToken.Load(reader)));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the decoded text without escaping it again.
            writer.WriteValue(value as string);
        }
    }

    /// <summary>
    /// 数字（或数字字符串）转枚举，如 2 读作值为2的成员
    /// </summary>
    public class Num2EnumConverter<T> : JsonConverter where T : struct
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            long num;
            JToken token = JToken.Load(reader);
            // Integer tokens map straight to the member with that number. Enum.ToObject also
            // accepts numbers that no member defines, so 9 yields an unnamed value 9.
            if (token.Type == JTokenType.Integer)
            {
                return (T)Enum.ToObject(typeof(T), token.Value<long>());
            }
            string text = Tools.ToString(token);
            // A numeric string such as "2" gets the same treatment as the integer 2.
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out num))
            {
                return (T)Enum.ToObject(typeof(T), num);
            }
            T named;
            // A name written back by WriteJson of another converter still reads.
            if (Enum.TryParse<T>(text, true, out named))
            {
                return named;
            }
            // Text that is neither a number nor a member name gives default(T), the value 0.
            return default(T);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Always writes the number, not the name, so the output reads back through the integer
            // branch.
            writer.WriteValue(Convert.ToInt64(value));
        }
    }

    /// <summary>
    /// 名称字符串转枚举，不区分大小写，如 "input" 读作 INPUT；未知名称为默认值
    /// </summary>
    public class Str2EnumConverter<T> : JsonConverter where T : struct
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            T value;
            string text = Tools.ToString(JToken.Load(reader));
            // Whitespace is trimmed and case is ignored. Enum.TryParse also accepts numeric text,
            // so "3" yields the value 3.
            if (!Tools.IsNullOrEmpty(text) && Enum.TryParse<T>(text.Trim(), true, out value))
            {
                return value;
            }
            return default(T);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the member name; for a value with no member, ToString gives its number
            // instead.
            writer.WriteValue(value.ToString());
        }
    }

    /// <summary>
    /// JSON对象（或内容为JSON对象的字符串）转字典，值取其文本
    /// </summary>
    public class Json2DictConverter<T> : JsonConverter where T : IDictionary<string, string>, new()
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            T dict = new T();
            JToken token = JToken.Load(reader);
            // A string whose trimmed text begins with "{" is parsed as JSON, so '{"a":1}' gives
            // a→1. Malformed text makes JToken.Parse throw.
            if (token.Type == JTokenType.String && Tools.ToString(token).Trim().StartsWith("{"))
            {
                token = JToken.Parse(Tools.ToString(token));
            }
            // Arrays, numbers, nulls and strings that are not objects leave the dictionary empty.
            JObject obj = token as JObject;
            if (obj != null)
            {
                foreach (JProperty prop in obj.Properties())
                {
                    // Each value is stored as Tools.ToString's text of the token, so numbers and
                    // nested values arrive as strings.
                    dict[prop.Name] = Tools.ToString(prop.Value);
                }
            }
            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes a real JSON object, not the string form that ReadJson also accepts; a null
            // value writes {}.
            JObject obj = new JObject();
            if (value != null)
            {
                foreach (KeyValuePair<string, string> pair in (T)value)
                {
                    obj[pair.Key] = pair.Value;
                }
            }
            obj.WriteTo(writer);
        }
    }

    /// <summary>
    /// "键:值;键:值" 形式的字符串转字典，如 "颜色:红色;尺码:XL"
    /// </summary>
    public class Str2DictConverter<T> : JsonConverter where T : IDictionary<string, string>, new()
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(T);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            T dict = new T();
            // Splits on ';', so "颜色:红色;尺码:XL" gives 颜色→红色 and 尺码→XL. Empty text splits into one
            // empty part and yields an empty dictionary.
            foreach (string part in Tools.ToString(JToken.Load(reader)).Split(';'))
            {
                int index = part.IndexOf(':');
                // Only the first ':' splits a part, so "a:b:c" gives a→"b:c". Parts with no colon,
                // or with the colon first (an empty key), are skipped. A repeated key keeps its
                // last value.
                if (index > 0)
                {
                    dict[part.Substring(0, index).Trim()] = part.Substring(index + 1).Trim();
                }
            }
            return dict;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            StringBuilder text = new StringBuilder();
            if (value != null)
            {
                foreach (KeyValuePair<string, string> pair in (T)value)
                {
                    if (text.Length > 0)
                    {
                        // The separator goes only between pairs, so the output has no trailing
                        // ';'. A null value writes an empty string.
                        text.Append(";");
                    }
                    text.Append(pair.Key).Append(":").Append(pair.Value);
                }
            }
            writer.WriteValue(text.ToString());
        }
    }

    /// <summary>
    /// 多态列表：按每项的 type 字段（枚举 TKind 的名字）建 ClassOf 给出的类
    /// </summary>
    public abstract class TypedListConverter<TItem, TKind> : JsonConverter where TKind : struct
    {
        /// <summary>
        /// Maps a parsed type value to the concrete class to build. It must return TItem or a
        /// subclass of it, or the cast in ReadJson fails.
        /// </summary>
        protected abstract Type ClassOf(TKind kind);

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<TItem>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            List<TItem> list = new List<TItem>();
            // Anything other than an array, including null, yields an empty list rather than
            // failing.
            JArray array = JToken.Load(reader) as JArray;
            if (array == null)
            {
                return list;
            }
            foreach (JToken item in array)
            {
                TKind kind;
                // The TryParse result is not checked: a missing or unknown type leaves kind at
                // default(TKind), so ClassOf decides what that value builds.
                Enum.TryParse<TKind>(Tools.ToString(item.SelectToken("type")), true, out kind);
                // Passing the serializer lets its settings and converters apply to each item as
                // well.
                list.Add((TItem)item.ToObject(ClassOf(kind), serializer));
            }
            return list;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JArray array = new JArray();
            if (value != null)
            {
                foreach (TItem item in (List<TItem>)value)
                {
                    // FromObject uses each item's runtime class, so subclass fields are written.
                    // If the class writes its type field, reading picks the same class again.
                    array.Add(JObject.FromObject(item, serializer));
                }
            }
            array.WriteTo(writer);
        }
    }

    /// <summary>
    /// 表单元素列表：按每项的 type 建相应的元素类
    /// </summary>
    public class ElementListConverter : TypedListConverter<BaseElementType, TradeBuyElementType>
    {
        protected override Type ClassOf(TradeBuyElementType type)
        {
            // Type values not listed here build a plain BaseElementType.
            switch (type)
            {
                case TradeBuyElementType.CHECKBUTTON: return typeof(CheckButtonElement);
                case TradeBuyElementType.INPUT: return typeof(InputElement);
                case TradeBuyElementType.CASCADE: return typeof(CascadeElement);
                case TradeBuyElementType.SELECT: return typeof(SelectElement);
                case TradeBuyElementType.LABEL: return typeof(LabelElement);
                case TradeBuyElementType.HIDDEN: return typeof(HiddenElement);
                case TradeBuyElementType.BUTTON: return typeof(ButtonElement);
                case TradeBuyElementType.CHECKBOX: return typeof(CheckBoxElement);
                case TradeBuyElementType.RADIO: return typeof(RadioElement);
                case TradeBuyElementType.IMAGE: return typeof(ImageElement);
                case TradeBuyElementType.LINK: return typeof(LinkElement);
                default: return typeof(BaseElementType);
            }
        }
    }

    /// <summary>
    /// 校验规则列表：按每项的 type 建相应的校验类
    /// </summary>
    public class ValidatorListConverter : TypedListConverter<BaseValidator, ValidatorType>
    {
        protected override Type ClassOf(ValidatorType type)
        {
            // As in ElementListConverter, unlisted values fall back to the base class, here
            // BaseValidator.
            switch (type)
            {
                case ValidatorType.REQUIREDVALID: return typeof(RequiredValidator);
                case ValidatorType.COMPAREVALID: return typeof(ComapreValidator);
                case ValidatorType.LENGTHVALID: return typeof(LengthValidator);
                case ValidatorType.REGEXVALID: return typeof(RegexValidator);
                case ValidatorType.NUMBERVALID: return typeof(NumberValidator);
                case ValidatorType.TIMEVALID: return typeof(TimeValidator);
                case ValidatorType.DATEVALID: return typeof(DateValidator);
                default: return typeof(BaseValidator);
            }
        }
    }

    /// <summary>
    /// 图片地址加尺寸后缀，如 "a.jpg" 读作 "a.jpg_120x120.jpg"（列表小图）
    /// </summary>
    public class PixSizeConverter : JsonConverter
    {
        /// <summary>
        /// Subclasses override only this size; the read path and the null check stay shared.
        /// </summary>
        protected virtual string PixSize
        {
            get { return BusinessConfigRes.ListPixSize; }
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // Only non-null tokens reach replacePixSize, with BusinessConfigRes supplying the size
            // through PixSize.
            return ConvertUrl(Tools.ToString(JToken.Load(reader)));
        }

        /// <summary>
        /// This hook runs on every non-null address; PixSizeSlashConverter extends it to add the
        /// scheme before the size is added.
        /// </summary>
        protected virtual string ConvertUrl(string url)
        {
            return Tools.replacePixSize(url, PixSize);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the address with its size suffix as it now stands; reading it back would pass
            // it through replacePixSize again.
            writer.WriteValue(value as string);
        }
    }

    /// <summary>
    /// 详情大图尺寸
    /// </summary>
    public class DetailPixSizeConverter : PixSizeConverter
    {
        protected override string PixSize
        {
            get { return BusinessConfigRes.DetailPixSize; }
        }
    }

    /// <summary>
    /// 首页广告图尺寸
    /// </summary>
    public class ADPixSizeConverter : PixSizeConverter
    {
        protected override string PixSize
        {
            get { return BusinessConfigRes.AdAuctionPixSize; }
        }
    }

    /// <summary>
    /// 交易图片路径：以 "//" 开头的地址补上 "http:"，再加列表小图尺寸
    /// </summary>
    public class PixSizeSlashConverter : PixSizeConverter
    {
        protected override string ConvertUrl(string url)
        {
            // An address beginning with "//" gets "http:" first, so the size suffix is added to a
            // full address. Other addresses pass unchanged to the base.
            if (!Tools.IsNullOrEmpty(url) && url.StartsWith("//"))
            {
                url = "http:" + url;
            }
            return base.ConvertUrl(url);
        }
    }

    /// <summary>
    /// 店铺图标：相对路径接在 LocalUrlConfig.ShopBasePic 后，完整地址不变
    /// </summary>
    public class ShopPicUrlConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string path = Tools.ToString(JToken.Load(reader));
            // An empty or missing path gives the placeholder picture instead of a bare base
            // address.
            if (Tools.IsNullOrEmpty(path))
            {
                return LocalUrlConfig.NoPicPath;
            }
            // The prefix check is case-sensitive, so only lower-case http: and https: addresses
            // pass unchanged.
            if (path.StartsWith("http:") || path.StartsWith("https:"))
            {
                return path;
            }
            // Exactly one "/" joins base and path: "a.png" and "/a.png" both become ShopBasePic +
            // "/a.png".
            return LocalUrlConfig.ShopBasePic + (path.StartsWith("/") ? "" : "/") + path;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value as string);
        }
    }

    /// <summary>
    /// 宝贝链接取宝贝ID（BusinessUtils.SubstringItemId）
    /// </summary>
    public class SubstringIdConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string url = Tools.ToString(JToken.Load(reader));
            if (Tools.IsNullOrEmpty(url))
            {
                // Empty input gives an empty id rather than calling SubstringItemId.
                return "";
            }
            return BusinessUtils.SubstringItemId(url);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the extracted id, not the original link.
            writer.WriteValue(value as string);
        }
    }

    /// <summary>
    /// 带货币字符的价格转数字，如 "¥12.30元" 读作 12.3；无数字为0
    /// </summary>
    public class PriceCharConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(double);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            StringBuilder number = new StringBuilder();
            foreach (char c in Tools.ToString(JToken.Load(reader)))
            {
                // Keeps digits and dots, and keeps a minus only when nothing has been kept yet. So
                // "¥12.30元" becomes "12.30", and "1,299.00" becomes "1299.00".
                if (char.IsDigit(c) || c == '.' || (c == '-' && number.Length == 0))
                {
                    number.Append(c);
                }
            }
            double price;
            // Text with no digits, or with several dots such as "1.2.3", fails to parse and gives
            // 0.
            if (double.TryParse(number.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out price))
            {
                return price;
            }
            return 0.0;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToDouble(value));
        }
    }

    /// <summary>
    /// 0/1（数字或字符串）转布尔：非0为true
    /// </summary>
    public class NumToBoolConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Boolean)
            {
                // Real JSON booleans pass through; everything else is read as a number.
                return token.Value<bool>();
            }
            double num;
            // Numbers and numeric text give true when non-zero. So 1, "1" and "0.5" are true,
            // while 0, "0" and non-numeric text such as "yes" are false.
            return double.TryParse(Tools.ToString(token), NumberStyles.Float, CultureInfo.InvariantCulture, out num) && num != 0;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes 1 or 0, the form ReadJson turns back into the flag.
            writer.WriteValue((bool)value ? 1 : 0);
        }
    }

    /// <summary>
    /// 同 NumToBoolConverter，另认 "true"/"false"
    /// </summary>
    public class NumToBoolExtConverter : NumToBoolConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            bool flag;
            // bool.TryParse ignores case and surrounding whitespace, so "True" and " false " are
            // handled here before the number path.
            if (bool.TryParse(Tools.ToString(token), out flag))
            {
                return flag;
            }
            // JToken.Load has already moved the original reader past the token, so the base method
            // gets a fresh reader over the same token.
            return base.ReadJson(token.CreateReader(), objectType, existingValue, serializer);
        }
    }

    /// <summary>
    /// 文本等于给定词（不区分大小写）为true，如 "checked"
    /// </summary>
    public abstract class WordToBoolConverter : JsonConverter
    {
        /// <summary>
        /// The word that reads as true; subclasses supply "checked" or "disabled".
        /// </summary>
        protected abstract string Word { get; }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Boolean)
            {
                return token.Value<bool>();
            }
            // The trimmed text must equal the word, ignoring case, so " Checked" is true while "",
            // "1" and "yes" are false.
            return Word.Equals(Tools.ToString(token).Trim(), StringComparison.OrdinalIgnoreCase);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writes the word for true and "" for false, and each reads back to the same flag.
            writer.WriteValue((bool)value ? Word : "");
        }
    }

    public class CheckedToBoolConverter : WordToBoolConverter
    {
        protected override string Word
        {
            get { return "checked"; }
        }
    }

    public class DisabledToBoolConverter : WordToBoolConverter
    {
        protected override string Word
        {
            get { return "disabled"; }
        }
    }
}
