/*
 * View model for the feedback page. When the user is logged in, SubmitCommand calls RunMethod with
 * the "USER_FEEDBACK_REQ" name, the same name DataBind and GetDataCompleted handle. DataBind
 * starts UserFeedBackItemModel, and GetDataCompleted shows a success toast. When the user is not
 * logged in, the trimmed text goes as a parameter to TryGoToTargetPage for FeedBackView, and
 * OnNavigatedTo reads it back into MessageContent. Save and Restore keep the text across
 * tombstoning, and the back key replaces the page with the main page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Navigation;
using com.norvalia.belrivia;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;

namespace DorviNix.ViewModels
{
    public class FeedBackViewModel : TMViewModelBase
    {
        /// <summary>
        /// 反馈内容
        /// </summary>
        public string MessageContent
        {
            get { return _messageContent; }

            set
            {
                // Raises PropertyChanged only on a real change, so setting the same text again
                // does not notify the view.
                if (_messageContent != value)
                {
                    _messageContent = value;
                    this.RaisePropertyChanged("MessageContent");
                }
            }
        }

        /// <summary>
        /// 提交命令
        /// </summary>
        public IActionCommand<object> SubmitCommand { get; private set; }

        /// <summary>
        /// 后退键按键事件
        /// </summary>
        public IActionCommand<object> OnBackKeyPressCommand { get; private set; }

        /// <summary>
        /// 反馈内容
        /// </summary>
        private string _messageContent = "";

        UserFeedBackItemModel userFeedBackItemModel = new UserFeedBackItemModel();

        public FeedBackViewModel()
        {
            SubmitCommand = new ActionCommand<object>(
                (o) =>
                {
                    if (IsLoginIn)//已登录
                    {
                        // Whitespace-only text counts as empty; the text that is sent is
                        // _messageContent untrimmed.
                        if (!string.IsNullOrEmpty(_messageContent.Trim()))
                        {
                            RunMethod("USER_FEEDBACK_REQ", true, false, false, false);
                        }
                        else
                        {
                            Dialog.ShowMessageToast("反馈内容不能为空哦~");
                        }
                    }
                    else//未登录
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>();
                        // The trimmed text travels with the navigation, and OnNavigatedTo puts it
                        // back into MessageContent when this page is created anew.
                        param.Add("MessageContent", _messageContent.Trim());
                        TryGoToTargetPage("FeedBackView", param, true, false);
                    }

                }
            );

            OnBackKeyPressCommand = new ActionCommand<object>(
                (o) =>
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    NavigationService.RequestNavigationReplaceWithParam(DorviNix.PageType.Get(DorviNix.PageType.EnumType.MainPage), param);
                }
            );
        }

        public override void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // Only a new navigation reads the parameter; other navigation modes keep the current
            // text.
            if (null != context && mode == NavigationMode.New)
            {
                Dictionary<string, object> param = context.Parameters;
                if (null != param)
                {
                    if (param.ContainsKey("MessageContent"))
                    {
                        MessageContent = param["MessageContent"] as string;
                    }
                }
            }

        }


        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "USER_FEEDBACK_REQ":
                    {
                        // Removing the handler before adding it keeps exactly one subscription,
                        // however many times feedback is sent.
                        userFeedBackItemModel.OnRequestCompletedResultStatued -= itemModel_OnRequestCompletedResultStatued;
                        userFeedBackItemModel.OnRequestCompletedResultStatued += itemModel_OnRequestCompletedResultStatued;
                        userFeedBackItemModel.FetchData(_messageContent);break;
                    }
            }
        }

        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                case "USER_FEEDBACK_REQ": {
                        // The text field is left as it is after the success toast.
                        Dialog.ShowMessageToast("发送成功！");
                        break;
                }
            }
        }

        public override void Restore(IDictionary<string, object> pageState)
        {
            base.Restore(pageState);
            if (null != pageState)
            {
                // A null pageState leaves the current text. The value is read under the same key
                // that Save writes.
                MessageContent = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_messageContent");
            }
        }

        public override void Save(IDictionary<string, object> pageState)
        {
            base.Save(pageState);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_messageContent", _messageContent);
        }

    }
}
