/*
 * View models for a product property and its values. PropEntity holds the value list and the
 * selected value. PropValue holds one value's text, its enabled and selected flags, and a text
 * colour derived from both flags. Setting a different SelectedPropertyValue raises
 * PropEntitySelectedChanged first, then PropertyChanged. Each PropValue flag setter also announces
 * PropValueForeBackground, so the bound colour follows either change.
 */
using System;
using System.Collections.ObjectModel;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    public class PropEntity : CalleVikNotify
    {
        public event EventHandler PropEntitySelectedChanged;

        public string PropertyId { get; set; }
        public string PropertyName { get; set; }

        private PropValue _selectedPropertyValue;
        public PropValue SelectedPropertyValue
        {
            get
            {
                return _selectedPropertyValue;
            }
            set
            {
                // This is a reference comparison: setting the same object again raises nothing,
                // while going from a value to null raises both events.
                if (_selectedPropertyValue != value)
                {
                    _selectedPropertyValue = value;
                    // Null is passed as the args, so handlers get no data beyond the sender.
                    if (PropEntitySelectedChanged != null)
                        PropEntitySelectedChanged(this, null);
                    RaisePropertyChanged("SelectedPropertyValue");
                }
            }
        }

        private ObservableCollection<PropValue> values = new ObservableCollection<PropValue>();
        public ObservableCollection<PropValue> Values
        {
            get
            {
                return values;
            }
            set
            {
                if (values != value)
                {
                    values = value;

                }

            }
        }
    }

    public class PropValue : CalleVikNotify
    {
        public string ValueId { get; set; }
        public string Value { get; set; }
        public string DisplayValue { get; set; }

        public string ValueProp { get; set; }
        public string PicUrl { get; set; }

        private bool _isEnablePropValue = true;
        /// <summary>
        /// 是否可选
        /// </summary>
        public bool IsEnablePropValue
        {
            get
            {
                return _isEnablePropValue;
            }
            set
            {
                if (_isEnablePropValue != value)
                {
                    _isEnablePropValue = value;
                    RaisePropertyChanged("IsEnablePropValue");
                    // The colour depends on this flag, so it is announced along with the flag
                    // itself.
                    RaisePropertyChanged("PropValueForeBackground");
                }
            }
        }

        private bool _isSelectedPropValue;
        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelectedPropValue
        {
            get
            {
                return _isSelectedPropValue;
            }
            set
            {
                if (_isSelectedPropValue != value)
                {
                    _isSelectedPropValue = value;
                    // Only PropValueForeBackground is announced here, not IsSelectedPropValue.
                    RaisePropertyChanged("PropValueForeBackground");
                }
            }
        }

        /// <summary>
        /// 文字颜色:选中深红色，显示黑色，不可选灰色
        /// </summary>
        public string PropValueForeBackground
        {
            get
            {
                // Enabled and selected gives #d40000, enabled only gives #000000, and disabled
                // gives #999999 whether selected or not.
                if (_isEnablePropValue && _isSelectedPropValue)
                {
                    return "#d40000";
                }
                else if (_isEnablePropValue && !_isSelectedPropValue)
                {
                    return "#000000";
                }
                else
                {
                    return "#999999";
                }
            }
        }
    }
}
