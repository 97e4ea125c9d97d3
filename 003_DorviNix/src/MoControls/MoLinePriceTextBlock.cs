/*
 * Declares a content control whose only added state is a string Text dependency property,
 * defaulting to null. Its visuals come entirely from the default style keyed to its own type.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DorviNix.MoControls
{
    /// <summary>
    /// 自定义带中划线的TextBlock
    /// </summary>
    public class MoLinePriceTextBlock:ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MoLinePriceTextBlock),new PropertyMetadata(null));
        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty,value); }
        }

        public MoLinePriceTextBlock()
        {
            this.DefaultStyleKey = typeof(MoLinePriceTextBlock);
        }
    }
}
