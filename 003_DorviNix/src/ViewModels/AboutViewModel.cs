/*
 * Backs an about page. Its selected index survives tombstoning through Save and Restore. Its
 * support command opens an e-mail composer with a fixed recipient and subject. A clicked flag lets
 * the command open the composer only once per visit, and OnNavigatedTo clears that flag each time
 * the page is navigated to.
 */
using System.Windows;
using System.Windows.Navigation;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using System.Collections.Generic;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// Represents AboutViewModel
    /// </summary>
    public class AboutViewModel : TMViewModelBase
    {
        /// <summary>
        /// AboutViewModel construction
        /// </summary>
        public AboutViewModel()
        {

            // The clicked guard keeps repeated taps from opening several composers. After the
            // first tap, the command does nothing until OnNavigatedTo resets the flag.
            SupportCommand=new ActionCommand<object>(o =>
                {
                    if (clicked == false)
                    {
                        emailComposeTask2 = new EmailComposeTask();
                        emailComposeTask2.To = "feedback@mail.example";
                        emailComposeTask2.Subject = "天猫(Windows Phone 7)反馈";
                        emailComposeTask2.Show();
                        clicked = true;
                    }
                });
        }


        #region PublicProperty

        /// <summary>
        /// 获取或设置选中索引
        /// </summary>
        private int _selectedIndex=0;
        /// <summary>
        /// 获取或设置选中索引
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Change notification is raised only when the index actually changes, so setting
                // the same value again is silent.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    RaisePropertyChanged("SelectedIndex");
                }
            }
        }
        #endregion

        #region Override

        /// <summary>
        /// OnNavigatedTo
        /// </summary>
        /// <param name="context">Navigation context</param>
        /// <param name="mode">Navigation mode</param>
        /// <param name="navigationContext">NavigationContext</param>
        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // The flag is reset on every navigation to the page, so the support command works
            // again after the user comes back.
            clicked = false;
        }

        #region TmobileProperty
        /// <summary>
        /// 用于实现页面Tombstone机制的时候保存数据的操作
        /// </summary>
        /// <param name="pageState">装载页面数据的字典</param>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            // The key written here must match the one read in Restore, or the index is lost across
            // tombstoning.
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_Selectedindex", SelectedIndex);
        }

        /// <summary>
        /// 实现页面Tombstone机制，恢复数据
        /// </summary>
        /// <param name="pageState">装载页面数据的字典</param>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            // With no saved state, the index keeps its current value. Otherwise 0 is passed as the
            // default argument for a missing key.
            if (pageState != null)
            {
                // The value goes through the SelectedIndex setter, so a changed index raises
                // PropertyChanged.
                SelectedIndex = TBTombstoneHelper.RestoreStructValue<int>(pageState, "tombstone_property_Selectedindex", 0);
            }
        }
        #endregion

        /// <summary>
        /// DataBind
        /// </summary>
        /// <param name="m">Operation name</param>
        protected override void DataBind(string m)
        {
        }

        /// <summary>
        /// GetDataCompleted
        /// </summary>
        /// <param name="method">Operation name</param>
        protected override void GetDataCompleted(string method)
        {
        }
        #endregion

        #region PublicCommand
        public IActionCommand<object> SupportCommand
        {
            get;
            private set;
        }
        #endregion

        #region PrivateFields
        private EmailComposeTask emailComposeTask2;
        /// <summary>
        /// This flag is set once the composer has been shown and cleared in OnNavigatedTo.
        /// </summary>
        bool clicked = false;
        #endregion
    }
}
