/*
 * Defines the object model of form elements and input validators that Newtonsoft.Json fills from
 * JSON. Every element derives from BaseElementType, which holds a Name and a TradeBuyElementType
 * read from a string by Str2EnumConverter. Each class with a Reset calls it from its constructor,
 * so a new object starts with empty strings, empty lists and null features instead of nulls where
 * lists are expected. Lists whose items are typed by a base class, CascadeElement.NextMeta and
 * InputElement.Validator, are read through ElementListConverter and ValidatorListConverter.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;


using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class BaseElementType
    {
        //ctor
        public BaseElementType()
        {
            // Gives Name "" and Type INVALID, so an element whose JSON lacks them is left with
            // these values.
            Reset();
        }
        public void Reset()
        {
            Name = "";
            Type = TradeBuyElementType.INVALID;
        }

        public string Name { get; set; }

        [JsonConverter(typeof(Str2EnumConverter<TradeBuyElementType>))]
        public TradeBuyElementType Type { get; set; }
    }

    public class InputElement : BaseElementType
    {
        public class InputFeature
        {
            /// <summary>
            /// NONE, value 0, is what Reset sets, so an input with no style in its JSON has NONE.
            /// </summary>
            public enum StyleType
            {
                NONE = 0,
                PHONE = 1,
                NUMBER = 2,
                DATA = 3,
            }

            //ctor
            public InputFeature()
            {
                Reset();
            }
            public void Reset()
            {
                Style = StyleType.NONE;
            }

            [JsonConverter(typeof(Str2EnumConverter<StyleType>))]
            public StyleType Style { get; set; }
        }

        //ctor
        public InputElement()
        {
            // The base constructor has already run BaseElementType.Reset, so Name and Type are set
            // as well; this Reset hides the base one and clears only this class's fields, so
            // calling it later on an InputElement leaves Name and Type as they are.
            Reset();
        }
        public void Reset()
        {
            Key = "";
            Value = "";
            // Feature stays null unless the JSON supplies it, while Validator is given a new empty
            // list.
            Feature = null;
            Validator = new System.Collections.Generic.List<BaseValidator>();
            Placeholder = "";
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public InputFeature Feature { get; set; }

        [JsonConverter(typeof(ValidatorListConverter))]
        public System.Collections.Generic.List<BaseValidator> Validator { get; set; }

        public string Placeholder { get; set; }
    }

    public class CascadeElement : BaseElementType
    {
        //ctor
        public CascadeElement()
        {
            Reset();
        }
        public void Reset()
        {
            Key = "";
            Value = "";
            // NextMeta may hold any BaseElementType subclass, including further CascadeElement
            // objects, so cascades can nest to any depth.
            NextMeta = new System.Collections.Generic.List<BaseElementType>();
        }

        public string Key { get; set; }
        public string Value { get; set; }

        [JsonConverter(typeof(ElementListConverter))]
        public System.Collections.Generic.List<BaseElementType> NextMeta { get; set; }
    }

    public class CheckButtonElement : BaseElementType
    {
        public class CheckButtonFeature
        {
            //ctor
            public CheckButtonFeature()
            {
                Reset();
            }
            public void Reset()
            {
                Checked = false;
                Disabled = false;
                Group = "";
                Price = 0.0f;
            }


            /// <summary>
            /// Checked and Disabled are read by CheckedToBoolConverter and DisabledToBoolConverter
            /// rather than by the default bool reading.
            /// </summary>
            [JsonConverter(typeof(CheckedToBoolConverter))]
            public bool Checked { get; set; }//是否默认选中
            [JsonConverter(typeof(DisabledToBoolConverter))]
            public bool Disabled { get; set; }//是否默认禁用
            public string Group { get; set; }//行间分组
            public double Price { get; set; }//定价
        }

        //ctor
        public CheckButtonElement()
        {
            Reset();
        }
        public void Reset()
        {
            Key = "";
            Value = "";
            // Feature is null after Reset, so code reading Checked, Disabled, Group or Price must
            // first test it.
            Feature = null;
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public CheckButtonFeature Feature { get; set; }
    }

    public class SelectElement : BaseElementType
    {
        //ctor
        public SelectElement()
        {
            Reset();
        }
        public void Reset()
        {
            Key = "";
            // Cell starts as an empty list; SelectElement, CheckBoxElement and RadioElement share
            // this same Key and Cell shape.
            Cell = new System.Collections.Generic.List<CellClass>();
        }

        public string Key { get; set; }
        public System.Collections.Generic.List<CellClass> Cell { get; set; }
    }

    public class CellClass
    {
        //ctor
        public CellClass()
        {
            Reset();
        }
        public void Reset()
        {
            Name = "";
            Type = "";
            Value = "";
        }

        public string Name { get; set; }
        /// <summary>
        /// Type is a plain string here, unlike the enum Type of the element classes.
        /// </summary>
        public string Type { get; set; }
        public string Value { get; set; }
    }

    public class LabelElement : BaseElementType
    {
        //ctor
        public LabelElement()
        {
            Reset();
        }

        public void Reset()
        {
            Key = "";
            Value = "";
            // Feature is a string on a label, not a nested feature class as on inputs and check
            // buttons.
            Feature = "";
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public string Feature { get; set; }
    }

    public class HiddenElement : BaseElementType
    {
        //ctor
        public HiddenElement()
        {
            Reset();
        }

        public void Reset()
        {
            Key = "";
            Value = "";
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class ButtonElement : BaseElementType
    {
        //ctor
        public ButtonElement()
        {
            Reset();
        }
        public void Reset()
        {
            Key = "";
            Value = "";
        }

        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class CheckBoxElement : BaseElementType
    {
        //ctor
        public CheckBoxElement()
        {
            Reset();
        }
        public void Reset()
        {
            Key = "";
            Cell = new System.Collections.Generic.List<CellClass>();
        }

        public string Key { get; set; }
        public System.Collections.Generic.List<CellClass> Cell { get; set; }
    }

    public class RadioElement : BaseElementType
    {
        //ctor
        public RadioElement()
        {
            Reset();
        }
        public void Reset()
        {
            Key = "";
            Cell = new System.Collections.Generic.List<CellClass>();
        }

        public string Key { get; set; }
        public System.Collections.Generic.List<CellClass> Cell { get; set; }
    }

    public class ImageElement : BaseElementType
    {
        //ctor
        public ImageElement()
        {
            Reset();
        }
        public void Reset()
        {
            Url = "";
        }
        public string Url { get; set; }
    }

    public class LinkElement : BaseElementType
    {
        //ctor
        public LinkElement()
        {
            Reset();
        }

        public void Reset()
        {
            Url = "";
        }

        public string Url { get; set; }
    }

    //校验基类
    public class BaseValidator
    {
        /// <summary>
        /// The validator subclasses declare no constructor or Reset, so only Type is reset; their
        /// own properties start at the language defaults, such as false, 0 or null.
        /// </summary>
        public BaseValidator()
        {
            Reset();
        }

        public void Reset()
        {
            Type = ValidatorType.INVALID;
        }

        /// <summary>
        /// Type is read from a string through Str2EnumConverter and stays INVALID when the JSON
        /// omits it.
        /// </summary>
        [JsonConverter(typeof(Str2EnumConverter<ValidatorType>))]
        public ValidatorType Type { get; set; }
    }

    //必填
    public class RequiredValidator : BaseValidator
    {
        public bool Required { get; set; }
    }

    //对比
    public class ComapreValidator : BaseValidator
    {
        /// <summary>
        /// Has the same single MaxLength property as LengthValidator.
        /// </summary>
        public double MaxLength { get; set; }
    }

    //长度
    public class LengthValidator : BaseValidator
    {
        public double MaxLength { get; set; }
    }

    //正则
    public class RegexValidator : BaseValidator
    {
        public string Regexp { get; set; }
    }

    //数字
    public class NumberValidator : BaseValidator
    {
        public double MaxNumber { get; set; }
        public double MinNumber { get; set; }
    }

    //时间
    public class TimeValidator : BaseValidator
    {
        /// <summary>
        /// Early and Late are numbers here, while DateValidator keeps them as strings next to a
        /// Format.
        /// </summary>
        public double Early { get; set; }
        public double Late { get; set; }
        public string Format { get; set; }
    }

    //日期
    public class DateValidator : BaseValidator
    {
        public string Early { get; set; }
        public string Late { get; set; }
        public string Format { get; set; }
    }
}
