/*
 * Adds an ItemsNum setting to the paging list box and keeps it mirrored into any ItemsSource that
 * implements ITBGridPageListBoxModel. The value is pushed both when ItemsNum changes and when a
 * new ItemsSource is set, so the model matches the control whichever of the two is set first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Microsoft.Phone.Controls;


using LanroVik.Core;
using LanroVik.Behaviors;
using LanroVik.Controls;
using LanroVik.ViewModels;

namespace LanroVik.Controls
{
    public class TBGridPageListBox : TBPageListBox
    {
        #region ItemsNum Property
        public int ItemsNum
        {
            get { return (int)GetValue(ItemsNumProperty); }
            set { SetValue(ItemsNumProperty, value); }
        }

        /// <summary>
        /// Defaults to 2; setting 0 or less throws from the change callback instead of reaching the
        /// model.
        /// </summary>
        public static readonly DependencyProperty ItemsNumProperty =
            DependencyProperty.Register(
                "ItemsNum",
                typeof(int),
                typeof(TBGridPageListBox),
                new PropertyMetadata(2, OnItemsNumPropertyChanged));

        private static void OnItemsNumPropertyChanged(DependencyObject theTarget, DependencyPropertyChangedEventArgs theDependencyPropertyChangedEventArgs)
        {
            TBGridPageListBox target = theTarget as TBGridPageListBox;
            if (theDependencyPropertyChangedEventArgs.NewValue != null)
            {
                if ((int)theDependencyPropertyChangedEventArgs.NewValue <= 0)
                {
                    throw new Exception("TBGridPageListBox Set ItemsNum with invalid value");
                }

                // With no ItemsSource yet, or one that is not a grid model, the new value is only
                // stored; OnItemsSourceChange copies it over later.
                if (target.ItemsSource != null)
                {
                    ITBGridPageListBoxModel tempModel = target.ItemsSource as ITBGridPageListBoxModel;

                    if (tempModel != null)
                    {
                        tempModel.ItemsNum = (int)theDependencyPropertyChangedEventArgs.NewValue;
                    }
                }
            }
        }
        #endregion

        protected override void OnItemsSourceChange(PropertyValueChangedEventArgs e)
        {
            // The base call runs first, so the model gets PageSize, AutoLoadMore and
            // UsingMoreInfoItem and its status subscription before ItemsNum is copied.
            base.OnItemsSourceChange(e);

            if (e.NewValue != null)
            {                
                ITBGridPageListBoxModel tempModel = e.NewValue as ITBGridPageListBoxModel;
                
                if (tempModel != null)
                {
                    tempModel.ItemsNum = this.ItemsNum;
                }
            }
        }
    }
}
