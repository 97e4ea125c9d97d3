/*
 * Backs a list of liked items. It exposes the model's item collection, keeps IsEmpty and
 * IsEnabledClear in step with that collection's count, and provides commands to delete one item,
 * to delete all items after confirmation, and to open the selected item's detail page. On
 * navigation to the page the list is loaded only if the collection is empty, and IsEmpty is then
 * derived from the count.
 */
using System;
using System.Collections.Generic;
using LanroVik.Core;
using LanroVik.MVVM;
using LanroVik.ViewModels;
using com.norvalia.belrivia;
using System.Collections.ObjectModel;
using System.Windows;
using LanroVik.MVVM.Contracts;
using DorviNix;


namespace DorviNix.ViewModels
{
    public class MylikeViewModel:TMViewModelBase
    {
        public MylikeViewModel()
        {
            DoDeleteOneCommand = new ActionCommand<object>(o =>
                {
                    // The command parameter must be a MylikeItemData; any other value, including
                    // null, is ignored. Removing the last item sets IsEmpty to true, which also
                    // turns IsEnabledClear off.
                    if (o!=null&&o is MylikeItemData)
                    {
                        MylikeItemData data = o as MylikeItemData;
                        MylikeModel.Remove(data);
                        if (MylikeModel.LikeItemCollection.Count==0)
                        {
                            IsEmpty = true;
                        }
                    }
                }
                );
            DoDeleteAllCommand = new ActionCommand<object>(o =>
                {
                       // Nothing is cleared unless the confirmation dialog returns true.
                       bool result = Dialog.ShowMessage( "", "确定要全部删除吗？", true);
                       if (result)
                       {
                        MylikeModel.ClearMylike();
                        IsEmpty = true;
                       }
                }
                );
            DoGoToDetailViewCommand = new ActionCommand<object>(new Action<object>(o =>
                {
                    // Uses SelectedLikeItem rather than the command parameter. The item's Num_iid
                    // is passed under params_auctionId, and the selection is cleared before
                    // navigating so that picking the same item again counts as a change.
                    if (SelectedLikeItem!=null)
                    {
                        Dictionary<string, object> dict = new Dictionary<string, object>();
                        dict.Add("params_auctionId", SelectedLikeItem.Num_iid);
                        SelectedLikeItem = null;
                        base.TryGoToTargetPage("AuctionDetailView", dict, false, false);
                    }                    
                })
                );
        }

        protected override void GetDataCompleted(string method)
        {
            
        }

        protected override void DataBind(string m)
        {
            
        }
        
        public override void OnNavigatedTo(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            // Loading happens only when the collection is empty, so returning to the page keeps
            // the items already held; if deletions left two of five items, those two stay and
            // nothing is reloaded.
            if (MylikeModel.LikeItemCollection.Count==0)
            {
                MylikeModel.LoadMylikeList();
            }
            if (MylikeModel.LikeItemCollection.Count>0)
            {
                IsEmpty = false;
            }
            else
            {
                IsEmpty = true;
            }

            base.OnNavigatedTo(context, mode, navigationContext);
        }

        public override void OnNavigatedFrom(LanroVik.Navigation.TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            
            base.OnNavigatedFrom(context, mode, navigationContext);
        }

        MylikeItemData _selectedListItem;
      
     
        public MylikeItemData SelectedLikeItem
        {
            get
            {
                return _selectedListItem;
            }
            set
            {
                if (_selectedListItem != value )
                {
                    _selectedListItem = value;
                    RaisePropertyChanged ("SelectedLikeItem");
                }
            }
        }

        /// <summary>
        /// 我的喜欢集合
        /// </summary>
        public ObservableCollection<MylikeItemData> MylikeCollection 
        {
            get
            {
                return MylikeModel.LikeItemCollection;
            }
        }
        private bool isEmpty;

        /// <summary>
        /// The setter raises notifications on every assignment, even an unchanged one, and always
        /// notifies IsEnabledClear as well because that property is its inverse.
        /// </summary>
        public bool IsEmpty
        {
            get { return isEmpty; }
            set 
            { 
                isEmpty = value;
                RaisePropertyChanged("IsEmpty");
                RaisePropertyChanged("IsEnabledClear");
            }
        }
        public bool IsEnabledClear
        {
            get { return !isEmpty; }
        }



        public IActionCommand<object> DoDeleteOneCommand { get; private set; }


        public IActionCommand<object> DoDeleteAllCommand { get; private set; }


        public IActionCommand<object> DoGoToDetailViewCommand { get; private set; }


       




    }
}
