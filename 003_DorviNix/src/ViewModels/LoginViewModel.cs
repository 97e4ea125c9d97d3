/*
 * Backs the login page. It holds the typed nickname, password, check code and remember flag,
 * validates them, and starts the login request through the base class's method tracking under the
 * name LOGIN_REQ. DataBind hands the inputs to a LoginItemModel, whose completion event goes to
 * the base handler; that handler calls GetDataCompleted only on success. On success the nickname
 * is stored as login history, and the page either goes back or replaces itself with the page that
 * sent the user here, read from the navigation parameters. Save and Restore carry the inputs and
 * the navigation target across tombstoning.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Phone.Tasks;
using com.norvalia.common;
using com.norvalia.datacache;
using com.norvalia.belrivia;
using DorviNix.MisaTo.Data;
using LanroVik.MVVM;
using LanroVik.Navigation;
using System.Collections.Generic;
using System.Linq;
using LanroVik.Controls;
using LanroVik.ViewModels;
using LanroVik.MVVM.Contracts;

namespace DorviNix.ViewModels
{
    /// <summary>
    /// login viewmodel
    /// </summary>
    public class LoginViewModel : TMViewModelBase
    {
        /// <summary>
        /// loginview key
        /// </summary>
        private const string _loginViewUrl = "LoginView";

        /// <summary>
        /// login loginitemmodel
        /// </summary>
        private LoginItemModel  _loginItemModel = new LoginItemModel();

        /// <summary>
        /// login_history_key
        /// </summary>
        private const string _login_history_key = "LOGIN_HISTORY_KEY";

        /// <summary>
        /// login loginitemdata
        /// </summary>
        private LoginItemData   _loginItemData = new LoginItemData();

        /// <summary>
        /// input_nick
        /// </summary>
        private string _input_nick = "";

        /// <summary>
        /// input_pwrod
        /// </summary>
        private string _input_pword = "";

        /// <summary>
        /// checkcode_str
        /// </summary>
        private string _input_checkCodeStr = "";

        /// <summary>
        /// login success and remeber
        /// </summary>
        private bool   _input_isRemeber = false;

        /// <summary>
        /// save login during navigate
        /// </summary>
        public string Param_NavigateToViewUrl { get; set; }

        /// <summary>
        /// save login during navigate
        /// </summary>
        public Dictionary<string, object> ParamsData { get; set; }

        /// <summary>
        /// Gets or sets the TM login item data.
        /// </summary>
        /// <value>
        /// The TM login item data.
        /// </value>
        public LoginItemData TMLoginItemData
        {
            get
            {
                return _loginItemData;
            }
            set
            {
                if (_loginItemData != value)
                {
                    _loginItemData = value;
                    RaisePropertyChanged("TMLoginItemData");
                }
            }
        }

        /// <summary>
        /// Gets or sets the input nick.
        /// </summary>
        /// <value>
        /// The input nick.
        /// </value>
        public string InputNick
        {
            get
            {
                return _input_nick;
            }
            set
            {
                if (_input_nick != value)
                {
                    _input_nick = value;
                    RaisePropertyChanged("InputNick");
                    // IconButtonIsEnable depends on this field, so its binding must be told to
                    // re-read it whenever the nick changes; the password and check code setters do
                    // the same.
                    RaisePropertyChanged("IconButtonIsEnable");
                }
            }
        }

        /// <summary>
        /// Gets or sets the input pword.
        /// </summary>
        /// <value>
        /// The input pword.
        /// </value>
        public string InputPword
        {
            get
            {
                return _input_pword;
            }
            set
            {
                if (_input_pword != value)
                {
                    _input_pword = value;
                    RaisePropertyChanged("InputPword");
                    RaisePropertyChanged("IconButtonIsEnable");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [input remeber].
        /// </summary>
        /// <value>
        /// <c>true</c> if [input remeber]; otherwise, <c>false</c>.
        /// </value>
        public bool InputIsRemeber
        {
            get
            {
                return _input_isRemeber;
            }
            set
            {
                if (_input_isRemeber != value)
                {
                    _input_isRemeber = value;
                    RaisePropertyChanged("InputIsRemeber");
                }
            }
        }

        /// <summary>
        /// Gets or sets the input check code STR.
        /// </summary>
        /// <value>
        /// The input check code STR.
        /// </value>
        public string InputCheckCodeStr
        {
            get
            {
                return _input_checkCodeStr;
            }
            set
            {
                if (_input_checkCodeStr != value)
                {
                    _input_checkCodeStr = value;
                    RaisePropertyChanged("InputCheckCodeStr");
                    RaisePropertyChanged("IconButtonIsEnable");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [icon button is enable].
        /// </summary>
        /// <value>
        /// <c>true</c> if [icon button is enable]; otherwise, <c>false</c>.
        /// </value>
        public bool IconButtonIsEnable
        {
            get
            {
                // The check code only counts when the login data says one is required. The
                // nickname is trimmed but the password is not, so a nick of three spaces disables
                // the button while a password of spaces enables it.
                if (!_loginItemData.IsNeedCode)
                {
                    if (!string.IsNullOrEmpty(_input_nick.Trim()) &&
                        !string.IsNullOrEmpty(_input_pword))
                        return true;
                    else
                        return false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(_input_nick.Trim()) &&
                        !string.IsNullOrEmpty(_input_pword) &&
                        !string.IsNullOrEmpty(_input_checkCodeStr))
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is lost focus].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is lost focus]; otherwise, <c>false</c>.
        /// </value>
        public bool IsLostFocus
        {
            get
            {
                // Reading this getter has a side effect. A nickname saved by an earlier successful
                // login is copied into InputNick, which raises its change notifications, before
                // true is returned. With no history it returns false and leaves the input alone.
                var history = IsolatedStorageHelper.GetKeyValue<string>(_login_history_key);

                if (!string.IsNullOrEmpty(history))
                {
                    InputNick = history;

                    return true;
                }
                else
                    return false;
            }
        }
        
        /// <summary>
        /// Gets the do login command.
        /// </summary>
        /// <value>
        /// The do login command.
        /// </value>
        public IActionCommand<object> DoLoginCommand { get; private set; }

        /// <summary>
        /// Gets the do fast register command.
        /// </summary>
        /// <value>
        /// The do fast register command.
        /// </value>
        public IActionCommand<object> DoFastRegisterCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginViewModel"/> class.
        /// </summary>
        public LoginViewModel()
        {
            // Login runs with a progress bar and IsAllowRepeat set. The base RunMethod therefore
            // starts it again after any earlier result unless a LOGIN_REQ is still Running, and it
            // does nothing before OnInitializedFinished.
            DoLoginCommand = new ActionCommand<object>(o =>
            {
                // CheckLoginParams is evaluated first and shows its own toast when it fails. The
                // manual login then passes only when the LOGIN_AUTO_REQ entry was never
                // registered, is still Started, or completed with a failure; in any other state,
                // such as Running, Paused or a successful completion, nothing runs.
                if (CheckLoginParams() && 
                    (IsComplatedAndRequestFaild("LOGIN_AUTO_REQ") || IsStartedOrNull("LOGIN_AUTO_REQ")))
                    RunMethod("LOGIN_REQ", true, false, true, false);
            });
            DoFastRegisterCommand = new ActionCommand<object>(o =>
            {
                string messageBody = "快速注册示例商城";
                string message = "中国大陆手机用户编辑短信TB发送到10-55501234";
                string[] buttons = new[] { "发送短信" };

                // The message box offers a single button, so an answer of 0 means it was pressed;
                // dismissing the box gives no button index and nothing happens.
                Guide.BeginShowMessageBox(messageBody, message, buttons, 0, MessageBoxIcon.None, ret =>
                    {
                        int? answer = Guide.EndShowMessageBox(ret);
                        if (answer == 0)
                        {
                            // Opens the system SMS composer prefilled with the body and recipient;
                            // the user still has to send it.
                            var sms = new SmsComposeTask();
                            sms.Body = "TB";
                            sms.To = "10-55501234";
                            sms.Show();
                        }
                    }, null);
            });
        }

        /// <summary>
        /// Checks the login params.
        /// </summary>
        /// <returns></returns>
        public bool CheckLoginParams()
        {
            // Checks the fields in the same order as IconButtonIsEnable and stops at the first
            // empty one, so at most one toast appears per attempt. Dialog is set in the base
            // OnInitializedFinished.
            if (string.IsNullOrEmpty(_input_nick.Trim()))
            {
                Dialog.ShowMessageToast("用户名不能为空！");
                return false;
            }
            else if (string.IsNullOrEmpty(_input_pword))
            {
                Dialog.ShowMessageToast("密码不能为空！");
                return false;
            }
            else if (_loginItemData.IsNeedCode && string.IsNullOrEmpty(_input_checkCodeStr))
            {
                Dialog.ShowMessageToast("验证码不能为空！");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called when [initialized finished].
        /// </summary>
        public override void OnInitializedFinished()
        {
            // Only the base behaviour runs: it marks the instance initialized, creates Dialog and,
            // after tombstoning, may redirect to login.
            base.OnInitializedFinished();
        }

        /// <summary>
        /// databind method
        /// </summary>
        /// <param name="m"></param>
        protected override void DataBind(string m)
        {
            switch (m)
            {
                case "LOGIN_REQ" :
                    // Removing the handler before adding it keeps exactly one subscription from
                    // this view model, so a repeated login does not run the completion handler
                    // twice per response.
                    _loginItemModel.OnRequestCompletedResultStatued -= new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued);
                    _loginItemModel.OnRequestCompletedResultStatued += new EventHandler<RequstDoneResultStatuEventArgs>(itemModel_OnRequestCompletedResultStatued);
                    // SetItemData returns the model, so the shared _loginItemData is attached and
                    // the request is started with the current inputs in one chain.
                    _loginItemModel.SetItemData(_loginItemData).StartLogin(_input_nick, _input_pword, _input_checkCodeStr, _input_isRemeber);
                    break;
            }
        }

        /// <summary>
        /// Called when [navigated to].
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="navigationContext">The navigation context.</param>
        public override void OnNavigatedTo(TBNavigationContext context, System.Windows.Navigation.NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(context, mode, navigationContext);
            // Parameters are only read on a fresh forward navigation; on a back navigation the
            // values kept from earlier, or restored from tombstone state, stay in place.
            if (context != null && context.NavigationMode == System.Windows.Navigation.NavigationMode.New)
            {
                if (context.Parameters == null)
                    return;

                if (context.Parameters != null && context.Parameters != null)
                {
                    // The whole dictionary is kept so its remaining entries can be passed on to
                    // the target page after login.
                    ParamsData = context.Parameters;

                    if (ParamsData.ContainsKey("param_navigate_to_view_url"))
                    {
                        // Turns a page path into the bare page name that PageType lookup uses
                        // later. For example, /Views/LoginView.xaml loses its first seven
                        // characters to give LoginView.xaml, then loses the extension to give
                        // LoginView.
                        Param_NavigateToViewUrl = ParamsData["param_navigate_to_view_url"] as string;

                        if (Param_NavigateToViewUrl.Contains("/Views/"))
                            Param_NavigateToViewUrl = Param_NavigateToViewUrl.Substring(7);
                        if (Param_NavigateToViewUrl.Contains(".xaml"))
                            Param_NavigateToViewUrl = Param_NavigateToViewUrl.Replace(".xaml", "");
                    }
                }
            }
        }

        /// <summary>
        /// getdatacompleted method
        /// </summary>
        /// <param name="method"></param>
        protected override void GetDataCompleted(string method)
        {
            switch (method)
            {
                // On success the current nickname is stored under the history key, which
                // IsLostFocus reads to prefill the nick next time.
                case "LOGIN_REQ":
                     //Save history 
                    IsolatedStorageHelper.SaveKeyValue(_login_history_key, LoginImp.GetNick());

                    // Without navigation parameters the login page was opened directly, so it
                    // simply returns to the previous page.
                    if (ParamsData != null)
                    {
                        try
                        {
                            // If the target is the login page itself, going back avoids opening
                            // another login page.
                            if (Param_NavigateToViewUrl == _loginViewUrl)
                                NavigationService.GoBack();
                            else
                            {
                                // The target key is removed so that only the remaining parameters
                                // reach the target page. The login page is replaced, so pressing
                                // back from the target does not return to login. isMustLogin is
                                // false because the user has just logged in.
                                if (ParamsData.ContainsKey("param_navigate_to_view_url"))
                                    ParamsData.Remove("param_navigate_to_view_url");
                                TryGoToTargetPage(Param_NavigateToViewUrl, ParamsData, false, true);
                            }
                        }
                        catch { }
                    }
                    else
                        NavigationService.GoBack();

                    break;
            }
        }

        /// <summary>
        /// restore t
        /// </summary>
        /// <param name="pageState"></param>
        public override void Restore(System.Collections.Generic.IDictionary<string, object> pageState)
        {
            // The base call runs first; it marks the instance as tombstoned and restores the
            // visual state name.
            base.Restore(pageState);

            if (pageState != null)
            {
                Param_NavigateToViewUrl = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_params_navigate_to_view_url");
               
                //Restore to contry xaml textbox
                InputNick = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_input_nick");
                // Values go through the properties rather than the fields, so change notifications
                // refresh the bound text boxes and IconButtonIsEnable.
                InputPword = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_input_password");
                InputCheckCodeStr = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_input_checkcode_str");
                // The remember flag is a value type, so it uses the struct restore, with false as
                // the default when nothing was saved.
                InputIsRemeber = TBTombstoneHelper.RestoreStructValue<bool>(pageState, "tombstone_property_input_is_remeber", false);

                // ParamsData is not kept in page state but in the data cache under its own key;
                // Save writes it there as a persistent file.
                ParamsData = TBDataCache.GetDataCacheInstance().SyncGetCacheData<Dictionary<string, object>>("tombstone_property_params_dictionary_data");
            }
        }

        /// <summary>
        /// save 
        /// </summary>
        /// <param name="pageState"></param>
        public override void Save(System.Collections.Generic.IDictionary<string, object> pageState)
        {
            base.Save(pageState);

            // Each key written here must match the key Restore reads. The password is saved as
            // typed.
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_params_navigate_to_view_url", Param_NavigateToViewUrl);

            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_input_nick", _input_nick);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_input_password", _input_pword);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_input_checkcode_str", _input_checkCodeStr);
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_input_is_remeber", _input_isRemeber);

            // The parameter dictionary goes to the data cache as a persistent file instead of page
            // state, and Restore reads it back by the same key.
            TBDataCache.GetDataCacheInstance().SyncSaveCacheData("tombstone_property_params_dictionary_data", ParamsData, DataCacheType.PERSIST_FILE);
        }
    }
}
