/*
 * Lays children out as a waterfall: ColumnOrRowNum lanes, each FixedWidthOrHeight across, and each
 * child goes onto whichever lane is shortest at that moment. With Horizontal orientation the lanes
 * are rows that grow in width; with Vertical they are columns that grow in height. MeasureOverride
 * and ArrangeOverride both rebuild columnOrRowLength with ResetColumnOrRowLength and replay the
 * same shortest-lane choices from each child's DesiredSize, so arrange repeats the placement that
 * measure counted. Property callbacks reject invalid values by writing the old value back, using
 * _ignorePropertyChange so that the nested callback returns at once. Valid changes call
 * InvalidateMeasure.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LanroVik.Core;
using System.Globalization;



namespace LanroVik.Controls
{
    /// <summary>
    /// 瀑布流面板
    /// </summary>
    public class TBWaterfallFlowPanel : Panel
    {
        /// <summary>
        /// Set just before a callback writes back an old value. The nested callback raised by that
        /// write sees the flag, clears it and returns, so the rollback is neither validated again
        /// nor re-measured. One flag is shared by all the properties.
        /// </summary>
        private bool _ignorePropertyChange;

        /// <summary>
        /// Current length of each lane along Orientation, one entry per lane. It is recreated at
        /// the start of every measure and arrange pass.
        /// </summary>
        private List<TBOrientedSize> columnOrRowLength;

        /// <summary>
        /// The registered default for both paddings is NaN, and NaN added into a lane length makes
        /// that length NaN. Setting 0 here gives a new panel no gaps unless the paddings are set.
        /// </summary>
        public TBWaterfallFlowPanel()
        {
            this.HorizontalPadding = 0;
            this.VerticalPadding = 0;
        }

        /// <summary>
        /// 用于设置堆叠的方向，并在需要时提供给测量计算使用
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Orientation依赖属性
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(TBWaterfallFlowPanel),
            new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged));

        private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TBWaterfallFlowPanel tBWaterfallFlowPanel = (TBWaterfallFlowPanel)d;

            //正常的情况下都是水平或者垂直宽度值
            Orientation orientation = (Orientation)e.NewValue;

            if (tBWaterfallFlowPanel._ignorePropertyChange)
            {
                // An irrelevant change was ignored.
                // Clear flag and return.
                tBWaterfallFlowPanel._ignorePropertyChange = false;
                return;
            }

            //如果发现不是水平或者垂直，就说明不对啦，必须对相关的属性进行还原，然后再提示
            if (orientation != Orientation.Horizontal &&
                orientation != Orientation.Vertical)
            {
                // The value was invalid.  Restore the old value and
                // throw an exception to alert the user.
                tBWaterfallFlowPanel._ignorePropertyChange = true;
                // This write raises the callback again; the flag set above makes that call return
                // at once, so the property holds its previous value before the exception reaches
                // the caller of SetValue.
                tBWaterfallFlowPanel.SetValue(OrientationProperty, (Orientation)e.OldValue);
                String message = String.Format(
                CultureInfo.InvariantCulture,
                "TBWaterfallFlowPanel_OnItemHeightOrWidthPropertyChanged_InvalidValue",
                new object[]{orientation});
                throw new ArgumentException(message, "value");
            }

            tBWaterfallFlowPanel.InvalidateMeasure();
        }


        /// <summary>
        /// 水平排列的面板内部元素最小水平方向间距
        /// </summary>
        public double HorizontalPadding
        {
            get { return (double)GetValue(HorizontalPaddingProperty); }
            set { SetValue(HorizontalPaddingProperty, value); }
        }

        /// <summary>
        /// HorizontalPadding依赖属性
        /// </summary>
        public static readonly DependencyProperty HorizontalPaddingProperty =
            DependencyProperty.Register(
            "HorizontalPadding",
             typeof(double),
            typeof(TBWaterfallFlowPanel),
            new PropertyMetadata(double.NaN, OnHorizontalOrVerticalPaddingPropertyChanged));

        /// <summary>
        /// 水平排列的面板内部元素最小垂直方向间距
        /// </summary>
        public double VerticalPadding
        {
            get { return (double)GetValue(VerticalPaddingProperty); }
            set { SetValue(VerticalPaddingProperty, value); }
        }

        /// <summary>
        /// VerticalPadding依赖属性
        /// </summary>
        public static readonly DependencyProperty VerticalPaddingProperty =
            DependencyProperty.Register(
            "VerticalPadding",
             typeof(double),
            typeof(TBWaterfallFlowPanel),
            new PropertyMetadata(double.NaN, OnHorizontalOrVerticalPaddingPropertyChanged));

        /// <summary>
        /// Shared by both padding properties; e.Property tells which one to roll back. NaN and 0
        /// pass, while negative values and positive infinity are rejected. Example: setting
        /// HorizontalPadding to -4 on a new panel restores 0 and throws ArgumentException.
        /// </summary>
        private static void OnHorizontalOrVerticalPaddingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TBWaterfallFlowPanel tBWaterfallFlowPanel = (TBWaterfallFlowPanel)d;
            double value = (double)e.NewValue;
            //如果该属性是被程序改变，直接忽略修改
            if (tBWaterfallFlowPanel._ignorePropertyChange)
            {
                // An irrelevant change was ignored.
                // Clear flag and return.
                tBWaterfallFlowPanel._ignorePropertyChange = false;
                return;
            }
            if (!double.IsNaN(value))
            {
                if (value < 0 || double.IsPositiveInfinity(value))
                {
                    // The value was invalid, restore its old value,
                    // throw an exception to alert the user, and return.
                    tBWaterfallFlowPanel._ignorePropertyChange = true;
                    tBWaterfallFlowPanel.SetValue(e.Property, (double)e.OldValue);
                    String message = String.Format(
                    CultureInfo.InvariantCulture,
                    "TBWaterfallFlowPanel_OnHorizontalOrVerticalPaddingPropertyChanged_InvalidValue",
                    new object[] { value });
                    throw new ArgumentException(message, "value");
                }
            }
            tBWaterfallFlowPanel.InvalidateMeasure();
        }


        /// <summary>
        /// 对于Orientation水平方向的值是固定的宽度，
        /// 而对于Orientation垂直方向的值是固定的高度
        /// 必须设置
        /// </summary>
        public double FixedWidthOrHeight
        {
            get { return (double)GetValue(FixedWidthOrHeightProperty); }
            set { SetValue(FixedWidthOrHeightProperty, value); }
        }

        /// <summary>
        /// FixedWidthOrHeight依赖属性
        /// </summary>
        public static readonly DependencyProperty FixedWidthOrHeightProperty =
            DependencyProperty.Register(
            "FixedWidthOrHeight",
             typeof(double),
            typeof(TBWaterfallFlowPanel),
            new PropertyMetadata(double.NaN, OnFixedWidthOrHeightPropertyChanged));

        /// <summary>
        /// Same pattern as the paddings, but the bound is strict: 0 is rejected along with
        /// negatives and positive infinity. NaN is accepted here, yet MeasureOverride throws when
        /// it finds NaN, so a panel that lays out needs a positive, finite value.
        /// </summary>
        private static void OnFixedWidthOrHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TBWaterfallFlowPanel tBWaterfallFlowPanel = (TBWaterfallFlowPanel)d;
            double value = (double)e.NewValue;
            //如果该属性是被程序改变，直接忽略修改
            if (tBWaterfallFlowPanel._ignorePropertyChange)
            {
                // An irrelevant change was ignored.
                // Clear flag and return.
                tBWaterfallFlowPanel._ignorePropertyChange = false;
                return;
            }
            if (!double.IsNaN(value))
            {
                if (value <= 0 || double.IsPositiveInfinity(value))
                {
                    // The value was invalid, restore its old value,
                    // throw an exception to alert the user, and return.
                    tBWaterfallFlowPanel._ignorePropertyChange = true;
                    tBWaterfallFlowPanel.SetValue(e.Property, (double)e.OldValue);
                    String message = String.Format(
                    CultureInfo.InvariantCulture,
                    "TBWaterfallFlowPanel_OnFixedWidthOrHeightPropertyChanged_InvalidValue",
                    new object[] { value });
                    throw new ArgumentException(message, "value");
                }
            }
            tBWaterfallFlowPanel.InvalidateMeasure();
        }

        /// <summary>
        /// 用于设置面板列数或行数
        /// </summary>
        public int ColumnOrRowNum
        {
            get { return (int)GetValue(ColumnOrRowNumProperty); }
            set { SetValue(ColumnOrRowNumProperty, value); }
        }

        /// <summary>
        /// ColumnOrRowNum依赖属性
        /// </summary>
        public static readonly DependencyProperty ColumnOrRowNumProperty =
            DependencyProperty.Register(
            "ColumnOrRowNum",
             typeof(int),
            typeof(TBWaterfallFlowPanel),
            new PropertyMetadata(1, OnColumnOrRowNumPropertyChanged));

        /// <summary>
        /// Values below 1 are rolled back and rejected, so the lane count stays at least 1. This
        /// keeps the division and modulo in IsTheLastGroupChild from dividing by zero.
        /// </summary>
        private static void OnColumnOrRowNumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TBWaterfallFlowPanel tBWaterfallFlowPanel = (TBWaterfallFlowPanel)d;
            int value = (int)e.NewValue;
            //如果该属性是被程序改变，直接忽略修改
            if (tBWaterfallFlowPanel._ignorePropertyChange)
            {
                // An irrelevant change was ignored.
                // Clear flag and return.
                tBWaterfallFlowPanel._ignorePropertyChange = false;
                return;
            }
            if (value < 1)
            {
                // The value was invalid, restore its old value,
                // throw an exception to alert the user, and return.
                tBWaterfallFlowPanel._ignorePropertyChange = true;
                tBWaterfallFlowPanel.SetValue(e.Property, (int)e.OldValue);
                String message = String.Format(
                CultureInfo.InvariantCulture,
                    "TBWaterfallFlowPanel_OnColumnOrRowNumPropertyChanged_InvalidValue",
                    new object[] { value });
                throw new ArgumentException(message, "value");
            }

            tBWaterfallFlowPanel.InvalidateMeasure();
        }

        #region layout method
        /// <summary>
        /// Builds one new TBOrientedSize per lane for the given orientation. Each layout pass calls
        /// this first, so lane lengths never carry over from an earlier pass.
        /// </summary>
        protected void ResetColumnOrRowLength(Orientation orientation)
        {
            this.columnOrRowLength =
                new List<TBOrientedSize>(ColumnOrRowNum);

            for (int i = 0; i < ColumnOrRowNum; i++)
            {
                columnOrRowLength.Add(
                    new TBOrientedSize(orientation));
            }
        }

        /// <summary>
        /// Linear scan for the lane with the smallest Direct length. The strict comparison keeps
        /// the first of equal lanes, so ties go to the lowest index. Example: lengths [120, 80, 80]
        /// return 1.
        /// </summary>
        private int GetShortestColumnOrRowIndex()
        {
            int index = 0;

            double shortest = double.MaxValue;
            for (int i = 0; i < columnOrRowLength.Count; i++)
            {
                if (columnOrRowLength[i].Direct < shortest)
                {
                    shortest = columnOrRowLength[i].Direct;
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Starting from -1 lets a lane of length 0 still be chosen, and ties again go to the
        /// lowest index. MeasureOverride reads only this lane's length, to size the panel.
        /// </summary>
        private int GetLongestColumnOrRowIndex()
        {
            int index = 0;

            double longest = -1;
            for (int i = 0; i < columnOrRowLength.Count; i++)
            {
                if (columnOrRowLength[i].Direct > longest)
                {
                    longest = columnOrRowLength[i].Direct;
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Splits the children into blocks of ColumnOrRowNum in child order and reports whether
        /// element is in the final block; children there get no trailing padding. Example with 3
        /// lanes: 7 children give remainder 1 and quotient 2, so the scan starts at index 6 and
        /// only the seventh child counts. 6 children give remainder 0, so it starts at 3 and the
        /// last three count. When there are no more children than lanes, every child counts as
        /// last.
        /// </summary>
        private bool IsTheLastGroupChild(UIElement element)
        {
            if (Children.Count > ColumnOrRowNum)
            {
                int remainderGroup = Children.Count % ColumnOrRowNum;
                int integerGroup = Children.Count / ColumnOrRowNum;

                for (int i = ColumnOrRowNum * (remainderGroup == 0 ? integerGroup - 1 : integerGroup);
                    i < Children.Count; i++)
                {
                    if (Children[i] == element)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        #endregion

        #region over-write panel behavior

        protected override Size MeasureOverride(Size constraint)
        {
            Orientation orientation = Orientation;
            bool isHorizontal = orientation == Orientation.Horizontal;

            ResetColumnOrRowLength(orientation);

            //必须设置固定属性值
            if (double.IsNaN(this.FixedWidthOrHeight))
            {
                // Lanes cannot be sized without a fixed cross size, so measuring a panel with this
                // value unset throws.
                throw new Exception("Must set a fixed Width or Height");
            }

            //最重要的变量也是影响后续定位变量
            TBOrientedSize constraintSize = new TBOrientedSize(orientation);
            TBOrientedSize measureSize = new TBOrientedSize(orientation);

            //约束区域的宽高容器
            constraintSize.Direct = isHorizontal ? constraint.Width : constraint.Height;
            // Each child is measured against the available length along Orientation and exactly
            // FixedWidthOrHeight across. The panel's cross size, computed next, is the lane count
            // times FixedWidthOrHeight plus one gap fewer than there are lanes: 3 lanes of 100
            // with a gap of 10 give 320.
            constraintSize.Indirect = this.FixedWidthOrHeight;

            //本面板测量宽高容器
            measureSize.Indirect = this.FixedWidthOrHeight * ColumnOrRowNum +
                (isHorizontal ? this.VerticalPadding : this.HorizontalPadding) * (ColumnOrRowNum - 1);


            double tempLongest = 0;

            // Each child is added to the currently shortest lane, with the along-lane padding
            // after it unless it is in the last block, and the panel's length tracks the longest
            // lane. Example, Horizontal, 2 lanes starting at zero, padding 10, widths 50, 30, 40:
            // lane 0 becomes 60, lane 1 becomes 40, then the third child is in the last block and
            // takes lane 1 to 80, so the panel is 80 long.
            foreach (UIElement element in Children)
            {
                //先实施测试
                element.Measure(new Size(constraintSize.Width, constraintSize.Height));
                //找出最短的列，行索引
                int shortestColumnOrRowIndex =
                    GetShortestColumnOrRowIndex();

                TBOrientedSize tempShortest = columnOrRowLength[shortestColumnOrRowIndex];

                //将测试元素的宽高累加到最短的列或行上
                if (IsTheLastGroupChild(element))
                {
                    tempShortest.Direct += isHorizontal ? element.DesiredSize.Width : element.DesiredSize.Height;
                }
                else
                {
                    tempShortest.Direct +=
                    (isHorizontal ?
                    this.HorizontalPadding :
                    this.VerticalPadding) + (isHorizontal ?
                    element.DesiredSize.Width : element.DesiredSize.Height);
                }

                //找出最长的列，行索引
                //以取得最长的列或行值，作为面板的长度
                int longestColumnOrRowIndex =
                    GetLongestColumnOrRowIndex();

                tempLongest =
                    columnOrRowLength[longestColumnOrRowIndex].Direct;

                // Lanes only grow, so keeping the maximum leaves the final longest lane here.
                measureSize.Direct = Math.Max(measureSize.Direct, tempLongest);
            }

            // The length along Orientation is not clamped to the constraint.
            return new Size(measureSize.Width, measureSize.Height);

        }

        /// <summary>
        /// Replays the measure placement from each child's DesiredSize, so it depends on a measure
        /// pass having run with the same children and property values. tempY is the offset along
        /// the lane, which is the lane's length before this child, and tempX is the lane's cross
        /// offset. For Horizontal the two are swapped into the Rect, which makes the lanes rows.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            Orientation orientation = Orientation;
            bool isHorizontal = orientation == Orientation.Horizontal;

            ResetColumnOrRowLength(orientation);

            int count = Children.Count;

            //面板中元素的左上角X,Y起始位置变量
            double tempX = 0;
            double tempY = 0;

            //在执行定位时，使用每个元素的期望值进行计算
            //以在有限的行或列位置上进行最佳水平或垂直排布
            for (int i = 0; i < count; i++)
            {
                //得到面板中当前的元素
                UIElement element = Children[i];
                int shortestColumnOrRowIndex = GetShortestColumnOrRowIndex();

                TBOrientedSize temp = columnOrRowLength[shortestColumnOrRowIndex];

                //对面板中元素的左上角X,Y起始位置变量进行赋值
                tempY = temp.Direct;
                temp.Direct += (IsTheLastGroupChild(element) ? 0 : (isHorizontal ? this.HorizontalPadding : this.VerticalPadding)) +
                    (isHorizontal ? element.DesiredSize.Width : element.DesiredSize.Height);

                // Lane i starts after i lanes and i gaps: with FixedWidthOrHeight 100 and a cross
                // gap of 10, lane 2 starts at 220.
                tempX = shortestColumnOrRowIndex * this.FixedWidthOrHeight +
                    shortestColumnOrRowIndex * (isHorizontal ? this.VerticalPadding : this.HorizontalPadding);

                // Each child keeps its desired length along the lane but is given exactly
                // FixedWidthOrHeight across, whatever its desired cross size.
                Rect r = isHorizontal ? new Rect(tempY, tempX, element.DesiredSize.Width, FixedWidthOrHeight) :
                    new Rect(tempX, tempY, FixedWidthOrHeight, element.DesiredSize.Height);
                element.Arrange(r);
            }

            // Returns finalSize unchanged rather than the extent the lanes reach.
            return finalSize;
        }
        #endregion
    }

}
