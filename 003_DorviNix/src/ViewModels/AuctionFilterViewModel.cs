/*
 * Backs a filter page that takes a location and a low and high price from the calling page and
 * hands them back. A New navigation stores the incoming SearchAndFilterViewTwoWayParam, and
 * OnInitializedFinished copies its fields, if it is set, into InputAuctionFilterItemData for the
 * bindings. DoOkFilterCommand runs CheckPriceValue, rebuilds the param from the inputs and goes
 * back with it. A Back navigation that carries a location updates only Location. Save and Restore
 * keep the param across deactivation under one key.
 */
using System.Collections.Generic;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using System.Windows.Navigation;

namespace DorviNix.ViewModels
{
    public class AuctionFilterViewModel : TMViewModelBase
    {
        /// <summary>
        /// Public field that SetSearchAndFilterViewTwoWayParam reads directly. Assigning the field
        /// itself skips the PropertyChanged that the property setter raises.
        /// </summary>
        public AuctionFilterItemData _input_auctionFilterItemData = new AuctionFilterItemData();
        public AuctionFilterItemData InputAuctionFilterItemData
        {
            get
            {
                return _input_auctionFilterItemData;
            }
            set
            {
                _input_auctionFilterItemData = value;
                RaisePropertyChanged(() => InputAuctionFilterItemData);
            }
        }

        public IActionCommand<object> DoOkFilterCommand { get; private set; }

        public IActionCommand<object> DoPriceValueChangedCommand { get; private set; }

        /// <summary>
        /// Holds location and prices on the way in and on the way out.
        /// SetSearchAndFilterViewTwoWayParam replaces it with a new instance each time, so the
        /// object sent back is never the one that came in.
        /// </summary>
        public SearchAndFilterViewTwoWayParam Param_TwoWay_SearchAndFilter_View {get;set;}
        public AuctionFilterViewModel()
        {
            // Goes back only when CheckPriceValue passes; on failure it has already shown a toast.
            // The param is rebuilt first, so the values sent back are the current inputs, under
            // the same key that OnNavigatedTo reads.
            DoOkFilterCommand = new ActionCommand<object>((o) =>
                {
                    if (CheckPriceValue())
                    {
                        SetSearchAndFilterViewTwoWayParam();
                        Dictionary<string, object> t_params = new Dictionary<string, object>();
                        t_params.Add("param_twoway_search_and_filter_view", Param_TwoWay_SearchAndFilter_View);
                        NavigationService.GoBackWithParam(t_params);
                    }
                });
        }

        /// <summary>
        /// 检查最低与最高价格输入的合法性
        /// </summary>
        /// <returns></returns>
        public bool CheckPriceValue()
        {

            //整数正则表达式
            System.Text.RegularExpressions.Regex zhengshuReg = new System.Text.RegularExpressions.Regex("^\\d+$");
            // Four cases, by which of HighPrice and LowPrice are null or empty. Both empty passes
            // with no price filter. Only a low price needs a valid integer. Only a high price is
            // refused. Both set must be integers with low <= high.
            if (string.IsNullOrEmpty(InputAuctionFilterItemData.HighPrice) && string.IsNullOrEmpty(InputAuctionFilterItemData.LowPrice))
            {
                return true;
            }
            else if (string.IsNullOrEmpty(InputAuctionFilterItemData.HighPrice) && !string.IsNullOrEmpty(InputAuctionFilterItemData.LowPrice))
            {
                int lowValue;
                // The regex admits only strings of digits, and TryParse then rejects those beyond
                // int range. The parsed value is not kept.
                bool isLowPriceMatch = zhengshuReg.Match(InputAuctionFilterItemData.LowPrice).Success && int.TryParse(InputAuctionFilterItemData.LowPrice, out lowValue);
                if (!isLowPriceMatch)
                {
                    Dialog.ShowMessageToast("最低价格输入不合法！");
                    return false;
                }

                return true;
            }
            else if (!string.IsNullOrEmpty(InputAuctionFilterItemData.HighPrice) && string.IsNullOrEmpty(InputAuctionFilterItemData.LowPrice))
            {

                // A high price with no low price is refused rather than taking the low price as
                // zero.
                Dialog.ShowMessageToast("请输入最低值");
                return false;
            }
            else
            {
                //价格合法值为整数
                bool isLowPriceMatch = zhengshuReg.Match(InputAuctionFilterItemData.LowPrice).Success;
                // Digits-only text can still exceed int range, e.g. "3000000000", so the values
                // are parsed with int.TryParse below and such input is rejected as invalid.
                bool isHighPriceMatch = zhengshuReg.Match(InputAuctionFilterItemData.HighPrice).Success;
                int lowValue;
                int highValue;

                // When both fail, one combined toast is shown before the single-field messages are
                // tried.
                if (!isLowPriceMatch && !isHighPriceMatch)
                {
                    Dialog.ShowMessageToast("最低价格和最高价格输入不合法！");
                    return false;
                }
                else if (!isLowPriceMatch)
                {
                    Dialog.ShowMessageToast("最低价格输入不合法！");
                    return false;
                }
                else if (!isHighPriceMatch)
                {
                    Dialog.ShowMessageToast("最高价格输入不合法！");
                    return false;
                }
                else if (!int.TryParse(InputAuctionFilterItemData.LowPrice, out lowValue))
                {
                    Dialog.ShowMessageToast("最低价格输入不合法！");
                    return false;
                }
                else if (!int.TryParse(InputAuctionFilterItemData.HighPrice, out highValue))
                {
                    Dialog.ShowMessageToast("最高价格输入不合法！");
                    return false;
                }
                else if (lowValue > highValue)
                {
                    // Equal values pass, for example "100" and "100". Low "200" with high "100" is
                    // rejected.
                    Dialog.ShowMessageToast("最低价格不能大于最高价格的值！");
                    return false;
                }
               
                // Both values are parsed only for checking. The inputs stay as text and go back
                // unchanged.
                return true;
            }

        }

        #region 实现继承的方法
        public override void OnInitializedFinished()
        {
            base.OnInitializedFinished();
            // Without an incoming param the inputs keep the values they already hold.
            if (Param_TwoWay_SearchAndFilter_View != null)
            {
                InputAuctionFilterItemData.Location = Param_TwoWay_SearchAndFilter_View.Location;
                InputAuctionFilterItemData.LowPrice = Param_TwoWay_SearchAndFilter_View.LowPrice;
                InputAuctionFilterItemData.HighPrice = Param_TwoWay_SearchAndFilter_View.HighPrice;
            }
        }

        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            if (context != null)
            {
                if (context.NavigationMode == NavigationMode.New)
                {
                    if (context.Parameters != null)
                    {
                        Dictionary<string, object> par = context.Parameters;
                        // The entry is removed once read, so a later pass over the same dictionary
                        // does not take it again.
                        if (par.ContainsKey("param_twoway_search_and_filter_view"))
                        {
                            Param_TwoWay_SearchAndFilter_View = par["param_twoway_search_and_filter_view"] as SearchAndFilterViewTwoWayParam;
                            par.Remove("param_twoway_search_and_filter_view");
                        }
                    }
                }
                if (context.NavigationMode == NavigationMode.Back)
                {
                    if (context.Parameters != null)
                    {
                        Dictionary<string, object> par = context.Parameters;
                        // Coming back with "param_location" replaces only Location. The prices
                        // typed so far stay. The null check returns before the assignment when
                        // there is no input object.
                        if (par.ContainsKey("param_location"))
                        {
                            if (InputAuctionFilterItemData == null)
                            {
                                return;
                            }
                            InputAuctionFilterItemData.Location = par["param_location"] as string;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This view model starts no RunMethod calls, so the data overrides have nothing to do.
        /// </summary>
        protected override void DataBind(string m)
        {
            
        }

        protected override void GetDataCompleted(string method)
        {
            
        }

        /// <summary>
        /// 应用程序重新激活时恢复状态
        /// </summary>
        /// <param name="pageState"></param>
        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            if (pageState != null)
            {
                // Only the param is restored. OnInitializedFinished is what copies it into the
                // inputs.
                Param_TwoWay_SearchAndFilter_View = TBTombstoneHelper.RestoreClassValue<SearchAndFilterViewTwoWayParam>(pageState, "tombstone_property_params_twoway_search_and_filter_view");
            }
        }

        /// <summary>
        /// 应用程序失去激活状态前保存状态
        /// </summary>
        /// <param name="pageState"></param>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            // The param is rebuilt from the current inputs before saving, so edits not yet
            // confirmed with OK are kept as well.
            SetSearchAndFilterViewTwoWayParam();
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_twoway_search_and_filter_view", Param_TwoWay_SearchAndFilter_View);
        }
        #endregion

        /// <summary>
        /// Copies the three input fields into a new param object. Any reference held elsewhere to
        /// the previous object is left unchanged.
        /// </summary>
        private void SetSearchAndFilterViewTwoWayParam()
        {
            Param_TwoWay_SearchAndFilter_View = new SearchAndFilterViewTwoWayParam();
            Param_TwoWay_SearchAndFilter_View.HighPrice = _input_auctionFilterItemData.HighPrice;
            Param_TwoWay_SearchAndFilter_View.Location = _input_auctionFilterItemData.Location;
            Param_TwoWay_SearchAndFilter_View.LowPrice = _input_auctionFilterItemData.LowPrice;
        }


    }
}
