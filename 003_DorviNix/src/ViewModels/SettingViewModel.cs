/*
 * Backs a settings page. Its command asks the base class to run the method
 * "SETTING_CLEAR_CHACHE_REQ". DataBind then starts the clear-cache model's fetch, and
 * GetDataCompleted shows a success toast for that same method name. A high-picture flag is carried
 * across tombstoning in the page state under one fixed key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using DorviNix.MisaTo;
using LanroVik.Core;
using LanroVik.MVVM;
using LanroVik.Navigation;
using LanroVik.MVVM.Contracts;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using LanroVik.Controls;
using System.Collections;

namespace DorviNix.ViewModels
{
    public class SettingViewModel : TMViewModelBase
    {
        private const int DefaultTimeout = 1;
        private int Count = 0;
        private bool _isChecked;
        public bool IsHightCheched
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    this.RaisePropertyChanged("IsHightCheched");
                }
            }
        }

        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        private ClearCacheItemModel tmClearCacheItemModel = new ClearCacheItemModel();

        public IActionCommand<Object> DoClearImageCacheCommand { get; private set; }

        public SettingViewModel()
        {
            // The four flags are interpreted by the base class; what matters here is that the
            // method name matches the cases in DataBind and GetDataCompleted exactly.
            DoClearImageCacheCommand = new ActionCommand<object>((o)=>
            {
                RunMethod("SETTING_CLEAR_CHACHE_REQ", true, false, true, false);
            });
        }

        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "SETTING_CLEAR_CHACHE_REQ":
                    {
                        // Removing the handler before adding it keeps a single subscription on the
                        // shared model, however many times the command runs.
                        this.tmClearCacheItemModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                        this.tmClearCacheItemModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                        this.tmClearCacheItemModel.FetchData();
                    }
                    break;
            }
        }
        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case "SETTING_CLEAR_CHACHE_REQ":
                    {
                        this.Dialog.ShowMessageToast("清除缓存成功！");
                    }
                    break;
            }
        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            // The base restore runs first; with no page state the flag keeps its current value,
            // otherwise false is passed as the default for a missing key.
            if (pageState == null)
                return;
            IsHightCheched = TBTombstoneHelper.RestoreStructValue<bool>(pageState, "tombstone_property_IsHightPic_Cheched", false);
        }

        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            // This must use the same key as Restore, or the flag is lost when the page comes back.
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_IsHightPic_Cheched", this.IsHightCheched);
        }
    }
}
