/*
 * Hides the attached search-history control by collapsing it whenever that control raises
 * ClearClick, so clearing the history also takes the control out of layout.
 */
using System.Windows.Interactivity;
using System.Windows;
using DorviNix.MisaTo.MoControls.ViewContorls;

namespace DorviNix.MisaTo.MoBehaviors
{
    /// <summary>
    /// 在历史搜索记录控件的清除按钮点击操作时，执行清除按钮所在的控件（历史搜索控件）不可见操作；
    /// </summary>
    public class SearchRecordHistoryControlWhenClearVisiblityToCollapsedBehavior : Behavior<SearchRecordHistoryControl>
    {

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.ClearClick += (s, e) =>
            {
                AssociatedObject.Visibility = Visibility.Collapsed;
            };            
        }

    }
}
