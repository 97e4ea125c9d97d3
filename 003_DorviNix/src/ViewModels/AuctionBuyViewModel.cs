/*
 * Drives the buy-now page for one item. It fills the display data and a list of SKU property
 * choices from the parameters handed over by the detail page, lets the user pick one value per
 * property and a quantity, and forwards the chosen SKU, quantity and total to the create-order
 * page. Each pick goes through the selection command, which records it in a dictionary keyed by
 * property id and re-enables or disables values through the SKU's disabled-reference lookup. Once
 * every property has a value, it looks up the matching SKU to set stock, price and SKU id.
 * Navigation and tombstone state supply Params_DetailToBuy_View and the buy-now flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.norvalia.communication;
using com.norvalia.belrivia;
using LanroVik.Core;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using DorviNix.MisaTo.MoControls.ViewContorls;

namespace DorviNix.ViewModels
{
    public class AuctionBuyViewModel: TMViewModelBase
    {
        #region 属性
        /// <summary>
        /// Set by OnNavigatedTo or Restore, and read by initialization, the SKU lookup and the
        /// order command.
        /// </summary>
        public DetailToBuyViewParam Params_DetailToBuy_View { get; set; }

        private AuctionBuyItemData _tmAuctionBuyItemData = new AuctionBuyItemData();
        /// <summary>
        /// 购买的商品数据
        /// </summary>
        public AuctionBuyItemData TmAuctionBuyItemData
        {
            get { return _tmAuctionBuyItemData; }
            set
            {
                if (_tmAuctionBuyItemData != value)
                {
                    _tmAuctionBuyItemData = value;
                    RaisePropertyChanged("TmAuctionBuyItemData");
                }
            }
        }

        //先设置默认值为初始Sku的值
        private string _init_price = "";
        /// <summary>
        /// Stock, price and SKU id are snapshotted in OnInitializedFinished, and
        /// TryToGetSkuInfoSkuRefByPpath restores them whenever no complete SKU matches.
        /// </summary>
        private string _init_quantity = "";
        private string _init_skuid = "0";

        /// <summary>
        /// A fixed prompt, copied into DefaultText when the value currently chosen in a property
        /// becomes disabled by another pick.
        /// </summary>
        private string _default_text = "请选择";
        private string _defaultText;
        /// <summary>
        /// 默认Text的文字内容（如“请选择+属性）
        /// </summary>
        public string DefaultText
        {
            get { return _defaultText; }
            set { if (_defaultText != value) { _defaultText = value; RaisePropertyChanged("DefaultText"); } }
        }


        private int _buyNum=1;
        /// <summary>
        /// 购买数量
        /// </summary>
        public int BuyNum
        {
            get { return _buyNum; }
            set
            { 
                if(_buyNum!=value)
                {
                    _buyNum = value;
                    // Every quantity change recomputes the total from the unit price with two
                    // decimals, e.g. SinglePrice 12.5 and BuyNum 2 give "25.00".
                    TmAuctionBuyItemData.EffectivePrice = string.Format("{0:0.00}", _tmAuctionBuyItemData.SinglePrice * _buyNum);
                    RaisePropertyChanged("BuyNum"); 
                }
            }
        }

        /// <summary>
        /// Set in OnInitializedFinished from whether the detail parameters carry SKU data.
        /// </summary>
        private bool _isExistPropSku;
        /// <summary>
        /// 商品是否含有分类属性
        /// </summary>
        public bool IsExistPropSku
        {
            get { return _isExistPropSku; }
            set
            {
                if (_isExistPropSku != value)
                {
                    _isExistPropSku = value;
                    RaisePropertyChanged("IsExistPropSku");
                }
            }
        }

        private bool _isCanBuy;
        /// <summary>
        /// 是否可购买
        /// </summary>
        public bool IsCanBuy
        {
            get { return _isCanBuy; }
            set
            {
                // The setter always raises a change and refuses true while the quantity is below
                // one, so after a clamp to zero stock IsCanBuy stays false.
                if (_buyNum<1)
                {
                    _isCanBuy = false;
                }
                else
                {
                    _isCanBuy = value;
                }
                RaisePropertyChanged("IsCanBuy");
            }
        }

        /// <summary>
        /// 当前已选中的Sku属性项
        /// </summary>
        public PropEntity SelectedPropEntitySku { get; set; }


        /// <summary>
        /// Maps each property id to its chosen ValueProp string, "propertyId:valueId"; a property
        /// is absent until a value other than "-1" is chosen.
        /// </summary>
        private Dictionary<string,string> _selectedPropValuesDic = new Dictionary<string,string>();

        #endregion
        public AuctionBuyViewModel() 
        {
            DoPlusBuyNumCommand = new ActionCommand<object>(
              o =>
              {
                  // Stock is the matched SKU's quantity, or the initial one before a full
                  // selection, parsed from its string form; the plus button stops once BuyNum
                  // reaches it.
                  int store = Convert.ToInt32(_tmAuctionBuyItemData.Quantity);//库存
                  if (BuyNum>=store)
                  {
                      return;
                  }
                  BuyNum++;
              }
              );
            DoMinusBuyNumCommand = new ActionCommand<object>(
              o =>
              {
                  int min = 1;//最小值
                  if (BuyNum <= min)
                  {
                      return;
                  }
                  BuyNum--;
              }
              );
            DoGoToCreateOrderViewCommand = new ActionCommand<object>(
               o =>
               {
                   // Nothing happens unless the page is buyable and the detail-page parameters are
                   // present.
                   if (IsCanBuy)
                   {
                       if (Params_DetailToBuy_View!=null)
                       {
                           // Collects what the order page needs: the quantity, the SKU id (the
                           // initial one for items without SKU properties), shop and title from
                           // the detail page, the formatted total and a readable list of the
                           // chosen properties.
                           BuyToCreateOrderViewParam prams = new BuyToCreateOrderViewParam();
                           //购买商品的数量
                           prams.BuyNum = BuyNum;
                           //被选中的skuId
                           prams.SelectedSkuId = _tmAuctionBuyItemData.SkuId;
                           //店铺名字
                           prams.ShopName = Params_DetailToBuy_View.ShopName;
                           //购买项的标题
                           prams.Title = Params_DetailToBuy_View.Title;
                           //商品总价
                           prams.TotalPrice = _tmAuctionBuyItemData.EffectivePrice;
                           //iventoryview要计算商品邮费，需要传商品Id
                           prams.AuctionId = Params_DetailToBuy_View.AuctionId;
                           //用于在确认订单页面显示所选属性
                           prams.SelectedSkuStr = GetSkuStrBySelectedPropValueDic();

                           // The create-order page receives the order parameters, a not-from-cart
                           // marker and the buy-now flag that came with this page.
                           var createOrderVeiwParams = new Dictionary<string, object>();
                           createOrderVeiwParams.Add("params_buy_to_createorder_view", prams);
                           createOrderVeiwParams.Add("fromShoppingCart", false);
                           createOrderVeiwParams.Add("buy_Now", buyNow);
                           TryGoToTargetPage("AuctionCreateOrderView", createOrderVeiwParams, true, false);
                       }
                   }
               }
               );

            DoSkuSelectionChanged = new ActionCommand<object>(
                o =>
                {

                    // The argument is the picker's selection event; its value's ValueProp starts
                    // with the property id, as built in OnInitializedFinished.
                    if (o != null && o is SkuListPickerSelectionChangedEventArgs)
                    {
                        var tempEvent = o as SkuListPickerSelectionChangedEventArgs;
                        var curValue = tempEvent.SelectedPropValue;

                        // Only the part before the first colon is used to find the property
                        // entity; an unknown id leaves the selection unchanged.
                        var propertyId = curValue.ValueProp.Split(new char[] { ':' })[0];
                        var currItem = TmAuctionBuyItemData.TmAuctionSkuRefCollection.Where(w => w.PropertyId == propertyId).FirstOrDefault();
                        if (currItem != null)
                        {
                            //设置单个属性项的已选中属性信息
                            var oldPv = currItem.Values.Where(w => w.IsSelectedPropValue).FirstOrDefault();
                            // Only one value per property stays marked as selected: the old one is
                            // cleared before the new one is set.
                            if (oldPv != null)
                            {
                                oldPv.IsSelectedPropValue = false;
                            }
                            curValue.IsSelectedPropValue = true;

                            // A value without a picture keeps the current image.
                            if (!string.IsNullOrEmpty(curValue.PicUrl))
                            {
                                TmAuctionBuyItemData.PicUrl = curValue.PicUrl;
                            }

                            // This must be set before the restore step below, which re-enables the
                            // values of every other property and leaves this one's untouched.
                            SelectedPropEntitySku = currItem;
                            SelectedPropEntitySku.SelectedPropertyValue = curValue;

                            //开始把Dictionary前面的待选
                            RestoreAllPropEntityValuesIsEnable();

                            //设置Dictionary中已选属性
                            AddToSelectedPropValuesDic(SelectedPropEntitySku);

                            //复原后，根据选中项去找那些是需要禁用的属性

                            var skuProps = Params_DetailToBuy_View.TmAuctionSku.GetDisabledRef(new List<string> { SelectedPropEntitySku.SelectedPropertyValue.ValueProp });

                            // GetDisabledRef is asked about the new value only. Each value it
                            // returns that exists in the matching property is disabled, and if
                            // that value is the one currently chosen there, DefaultText falls back
                            // to the prompt.
                            if (skuProps.Count > 0)
                            {
                                foreach (var skuProp in skuProps)
                                {
                                    // Each returned prop's Values are the ones to disable, and all
                                    // of them that match are disabled.
                                    List<AuctionSku.AuctionSkuProp.SkuPropValue> refSkuPvs = skuProp.Values;

                                    //根据当前选中项的属性id找到其对应的属性与属性值集合
                                    PropEntity entity = TmAuctionBuyItemData.TmAuctionSkuRefCollection.Where(k => k.PropertyId == skuProp.PropId).FirstOrDefault();
                                    if (entity != null && refSkuPvs != null)
                                    {
                                        foreach (AuctionSku.AuctionSkuProp.SkuPropValue _pv in refSkuPvs)
                                        {
                                            PropValue _propValue = entity.Values.Where(w => w.ValueId == _pv.ValueId).FirstOrDefault();
                                            if (_propValue != null)
                                            {
                                                if (entity.SelectedPropertyValue == _propValue)
                                                {
                                                    DefaultText = _default_text;
                                                }
                                                // A disabled value stays disabled until a pick in
                                                // another property runs the restore step.
                                                _propValue.IsEnablePropValue = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                );
        }


        /// <summary>
        /// 将其他属性项的所有属性值恢复为可用
        /// </summary>
        public void RestoreAllPropEntityValuesIsEnable()
        {
            // Needs SelectedPropEntitySku to be set, since its property id is read for each
            // entity. Earlier disables on the other properties are undone, so only the latest
            // pick's restrictions apply to them.
            foreach (PropEntity pe in TmAuctionBuyItemData.TmAuctionSkuRefCollection.Where(w => w.PropertyId != SelectedPropEntitySku.PropertyId))
            {
                foreach (PropValue pv in pe.Values)
                {
                    pv.IsEnablePropValue = true;
                }
            }
        }


        /// <summary>
        /// View数据初始化完成
        /// </summary>
        public override void OnInitializedFinished()
        {
            // If Params_DetailToBuy_View is still null, nothing is filled and IsCanBuy stays
            // false.
            base.OnInitializedFinished();
            //查看DetailToBuyView中的数据赋值
            if (Params_DetailToBuy_View != null)
            {
                //商品标题显示
                TmAuctionBuyItemData.Title = Params_DetailToBuy_View.Title;
                //商品图片显示
                TmAuctionBuyItemData.PicUrl = Params_DetailToBuy_View.PicUrl;
                //商品的库存，默认的sku库存
                TmAuctionBuyItemData.Quantity = Params_DetailToBuy_View.Quantity;
                //默认的sku显示，购买项的总价
                TmAuctionBuyItemData.EffectivePrice = Params_DetailToBuy_View.Price;

                // The snapshot is taken after the parameters are copied, so a failed SKU lookup
                // returns to the detail page's default stock and price.
                _init_quantity = TmAuctionBuyItemData.Quantity;
                _init_price = TmAuctionBuyItemData.EffectivePrice;
                _init_skuid = TmAuctionBuyItemData.SkuId;
                
                //是否含有分类属性
                if (Params_DetailToBuy_View.TmAuctionSku!=null)
                {
                    IsExistPropSku = true;

                    //取出含有sku属性信息数据，全部取出
                    //求商品sku中所有属性项，记录在propEntityColl中
                    foreach (var skuProp in Params_DetailToBuy_View.TmAuctionSku.Props)
                    {
                        PropEntity _propEntity = new PropEntity();
                        _propEntity.PropertyId = skuProp.PropId;
                        _propEntity.PropertyName = skuProp.PropName;

                        foreach (var value in skuProp.Values)
                        {
                            PropValue _propValue = new PropValue();
                            _propValue.ValueId = value.ValueId;
                            _propValue.PicUrl = value.ImgUrl;
                            _propValue.Value = value.Name;
                            _propValue.DisplayValue = string.IsNullOrEmpty(value.ValueAlias) ? value.Name : value.ValueAlias;//为空，则显示Name
                            //计算出ValueProp
                            _propValue.ValueProp = _propEntity.PropertyId + ":" + _propValue.ValueId;
                            // ValueProp joins the property id and the value id with a colon, e.g.
                            // property "10" and value "5" give "10:5"; the selection command
                            // splits on this form and the ppath lookup joins it.
                            _propEntity.Values.Add(_propValue);
                        }

                        // Entities keep the order of TmAuctionSku.Props, and that order decides
                        // the order of the parts in the ppath key.
                        TmAuctionBuyItemData.TmAuctionSkuRefCollection.Add(_propEntity);
                    }
                }
                else
                {
                    //不存在商品分类属性
                    IsCanBuy = true;
                    // Without SKU properties the page is buyable at once, and the unit price is
                    // parsed from the initial price string.
                    IsExistPropSku = false;
                    TmAuctionBuyItemData.SinglePrice = Convert.ToDouble(TmAuctionBuyItemData.EffectivePrice);
                }
            }
        }

        /// <summary>
        /// 添加或修改属性存放字典
        /// </summary>
        /// <param name="propEntity"></param>
        private void AddToSelectedPropValuesDic(PropEntity propEntity)
        {
            //当未选择状态时，传入的Id为-1
            if (propEntity.SelectedPropertyValue.ValueId=="-1")
            {
                RemoveFromSelectedPropValuesDic(propEntity);
            }
            else if (_selectedPropValuesDic.ContainsKey(propEntity.PropertyId))
            {
                _selectedPropValuesDic[propEntity.PropertyId] = propEntity.SelectedPropertyValue.ValueProp;
            }
            else
            {
                _selectedPropValuesDic.Add(propEntity.PropertyId, propEntity.SelectedPropertyValue.ValueProp);
            }

            // The SKU lookup runs after every add, change or removal, so clearing a choice also
            // resets stock, price and SKU id.
            TryToGetSkuInfoSkuRefByPpath();
        }
        /// <summary>
        /// 删除字典里面选择
        /// </summary>
        /// <param name="propEntity"></param>
        private void RemoveFromSelectedPropValuesDic(PropEntity propEntity)
        {
            if (_selectedPropValuesDic.ContainsKey(propEntity.PropertyId))
            {
                _selectedPropValuesDic.Remove(propEntity.PropertyId);
            }
        }

        /// <summary>
        /// 当商品属性全部选中的时候确定库存和Id
        /// </summary>
        private void TryToGetSkuInfoSkuRefByPpath()
        {
            // The lookup runs only when every property has a chosen value; the dictionary holds at
            // most one entry per property id.
            if (_selectedPropValuesDic.Count == _tmAuctionBuyItemData.TmAuctionSkuRefCollection.Count && _selectedPropValuesDic.Count!=0 && _tmAuctionBuyItemData.TmAuctionSkuRefCollection.Count!=0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (var pe in _tmAuctionBuyItemData.TmAuctionSkuRefCollection)
                {
                    // The key follows the entity order, e.g. ";10:5;20:7" trimmed to "10:5;20:7",
                    // and must equal a SKU's Ppath exactly.
                    sb.Append(";" + _selectedPropValuesDic[pe.PropertyId]);
                }

                //移除最前面的分号“；”
                string _selkey = sb.ToString().Substring(1);
                //根据所选的属性查找skuref
                var skuRef = Params_DetailToBuy_View.TmAuctionSku.Skus.Where(w => w.Ppath == _selkey).FirstOrDefault();

                //为了iventoryview取得手机数量和sku
                if (skuRef!=null)
                {

                    //如果出现切换Sku重新选择数量的时候原来选的数量大于现有库存
                    if (BuyNum>=Convert.ToInt32(skuRef.Quantity))
                    {
                        // A quantity at or above the new SKU's stock is set to that stock; stock 0
                        // sets BuyNum to 0, and IsCanBuy below then stays false.
                        BuyNum = Convert.ToInt32(skuRef.Quantity);
                    }

                    //根据skuRef设置商品库存
                    //改变标题栏库存
                    TmAuctionBuyItemData.Quantity = skuRef.Quantity;

                    //改变标题栏skuId
                    TmAuctionBuyItemData.SkuId = skuRef.SkuId;

                    //skuRef.Price不带购买数量的单价从这边读取
                    TmAuctionBuyItemData.SinglePrice = skuRef.Price;
                    // The price is recomputed after the clamp, so 19.9 × 3 gives "59.70".
                    TmAuctionBuyItemData.EffectivePrice = string.Format("{0:0.00}", _tmAuctionBuyItemData.SinglePrice * _buyNum);
                    // Returning here skips the reset to the initial values below.
                    IsCanBuy = true;
                    return;
                }

            }
            //将默认sku的信息赋值
            // An incomplete selection, or one that matches no SKU, is not buyable. Stock, price and
            // skuId return to the snapshot, while BuyNum is kept.
            IsCanBuy = false;
            TmAuctionBuyItemData.Quantity = _init_quantity;
            TmAuctionBuyItemData.EffectivePrice = _init_price;
            TmAuctionBuyItemData.SkuId = _init_skuid;
        }

        /// <summary>
        /// 拼接字符串
        /// </summary>
        /// <returns></returns>
        private string GetSkuStrBySelectedPropValueDic()
        {
            StringBuilder sb = new StringBuilder();

            // Builds one "PropertyName：Value;" part per chosen property in dictionary enumeration
            // order, e.g. "Size：L;".
            foreach (var ppath in _selectedPropValuesDic.Values)
            {
                string[] _propVs = ppath.Split(new char[] { ':' });

                //找到属性对象
                var pe = _tmAuctionBuyItemData.TmAuctionSkuRefCollection.Where(w => w.PropertyId == _propVs[0]).FirstOrDefault();
                //找到属性值对象
                var pv = pe.Values.Where(w => w.ValueId == _propVs[1]).FirstOrDefault();

                sb.Append(pe.PropertyName).Append("：").Append(pv.Value).Append(";");
            }
            TBLog.WriteLine(sb.ToString());
            return sb.ToString();
        }


        #region 立即购买命令
        /// <summary>
        /// 加号按钮命令
        /// </summary>
        public IActionCommand<object> DoPlusBuyNumCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// 减号按钮命令
        /// </summary>
        public IActionCommand<object> DoMinusBuyNumCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 跳转去创建订单页面命令
        /// </summary>
        public IActionCommand<object> DoGoToCreateOrderViewCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// ListPicker 值发生改变时的命令
        /// </summary>
        public IActionCommand<object> DoSkuSelectionChanged
        {
            get;
            private set;
        }
        #endregion

        #region 通过Tombstone传递参数
        /// <summary>
        /// The buy-now flag arrives on navigation, is saved for tombstoning and is passed unchanged
        /// to the create-order page.
        /// </summary>
        bool buyNow;
        public override  void OnNavigatedTo(TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);

            // Parameters are read only on a fresh forward navigation; on other navigations the
            // fields keep their values, and Restore reloads them from saved page state.
            if (context != null && context.NavigationMode == System.Windows.Navigation.NavigationMode.New && context.Parameters != null && context.Parameters != null)
            {
                System.Collections.Generic.Dictionary<string, object> p_dic = context.Parameters;

                //从DetailToBuyView传进来的参数
                if (p_dic.ContainsKey("params_detail_to_buy_view"))
                {
                    Params_DetailToBuy_View = p_dic["params_detail_to_buy_view"] as DetailToBuyViewParam;
                }
                if (p_dic.ContainsKey("buy_Now"))
                {
                    // Parsed from the value's text, so both a bool and the string "True" are
                    // accepted.
                    buyNow = bool.Parse(p_dic["buy_Now"].ToString());
                }
            }
        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);

            if (pageState != null)
            {
                Params_DetailToBuy_View = TBTombstoneHelper.RestoreClassValue<DetailToBuyViewParam>(pageState, "tombstone_property_params_detail_to_buy_view");
                // These keys must match the ones Save writes.
                buyNow = bool.Parse(TBTombstoneHelper.RestoreClassValue<object>(pageState, "buy_Now").ToString());
            }
        }

        /// <summary>
        /// 保存相关数据，从而通过Tombstone保存正确状态数据
        /// </summary>
        /// <param name="pageState"></param>
        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);

            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_detail_to_buy_view", Params_DetailToBuy_View);
            TBTombstoneHelper.SaveVaule(pageState, "buy_Now", buyNow);
        }



        #endregion

        #region 继承方法
        /// <summary>
        /// 启动模块网络请求之后，在进行数据绑定之前调用
        /// </summary>
        /// <param name="m"></param>
        protected override void DataBind(string m) { }

        /// <summary>
        /// 启动模块网络请求之后，在进行数据绑定之后调用
        /// </summary>
        /// <param name="method"></param>
        protected override void GetDataCompleted(string method) { }
        #endregion
    }
}
