/*
 * A TBPageListBox whose template holds a MoreInfoControl showing the model's MoreInfoItem through
 * MoreInfoItemTemplate. The content is filled both when the template is applied and when
 * ItemsSource changes. Either event can come first, and the earlier one finds the control or the
 * model missing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using LanroVik.Core;
using LanroVik.ViewModels;

namespace LanroVik.Controls
{
    public class TBWaterfallPageListBox : TBPageListBox
    {
        private ContentControl moreInfoControl;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            moreInfoControl = GetTemplateChild("MoreInfoControl") as ContentControl;
            if (moreInfoControl != null)
            {
                moreInfoControl.ContentTemplate = MoreInfoItemTemplate;
                TBPageListBoxModel model = ItemsSource as TBPageListBoxModel;
                if (model != null && model.UsingMoreInfoItem)
                {
                    moreInfoControl.Content = model.MoreInfoItem;
                }
            }
        }


        public TBWaterfallPageListBox()
        {
            DefaultStyleKey = typeof(TBWaterfallPageListBox);
        }


        /// <summary>
        /// A new source that is not a TBPageListBoxModel, or a model without UsingMoreInfoItem,
        /// leaves the previous content in place. Only a null source clears it.
        /// </summary>
        protected override void OnItemsSourceChange(PropertyValueChangedEventArgs e)
        {
            base.OnItemsSourceChange(e);
            if (e.NewValue != null)
            {
                TBPageListBoxModel model = e.NewValue as TBPageListBoxModel;
                if (model != null)
                {
                    if (model.UsingMoreInfoItem && moreInfoControl != null)
                    {
                        moreInfoControl.Content = model.MoreInfoItem;
                    }
                }
            }
            else
            {
                if (moreInfoControl != null)
                {
                    moreInfoControl.Content = null;
                }
            }
        }

    }
}
