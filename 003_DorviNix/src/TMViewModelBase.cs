using System;
using System.Collections.Generic;
using System.Linq;
using LanroVik.MVVM;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using LanroVik.Core;
using DorviNix.ViewModels;
using com.norvalia.belrivia;

namespace DorviNix
{
	/// <summary>
	/// Description for TMViewModelBase.
	/// </summary>
	public abstract class TMViewModelBase : CalleVikViewModel, ITombstoneFriendly
	{
        /// <summary>
        /// The pause run method collection
        /// </summary>
        private List<MethodEntity> _pauseRunMethodCollection = new List<MethodEntity>();

        /// <summary>
        /// The run method collection
        /// </summary>
        private List<MethodEntity> _runMethodCollection = new List<MethodEntity>();

        /// <summary>
        /// protected default structure
        /// </summary>
        protected TMViewModelBase()
        { }

        /// <summary>
        /// Verify user is whether loginedin.
        /// </summary>
        public bool IsLoginIn { get { return LoginImp.IsLoaded(); } }

        /// <summary>
        /// Set only by Restore, so true means this instance was rebuilt after the app was
        /// suspended. Nothing here sets it back to false.
        /// </summary>
        public bool IsTombstone { get; private set; }


        /// <summary>
        /// Gets a value indicating whether this instance is session timeout.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is session timeout; otherwise, <c>false</c>.
        /// </value>
        public bool IsSessionTimeout { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is initialized finished.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is initialized finished; otherwise, <c>false</c>.
        /// </value>
        public bool IsInitializedFinished { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is need login.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is need login; otherwise, <c>false</c>.
        /// </value>
        public bool IsNeedLogin { get; set; }

        /// <summary>
        /// Try goto taget url if user logined in,else run login viewmodel.
        /// </summary>
        /// <param name="url">The URL.</param>
        public void TryGoToTargetPage(string url, Dictionary<string, object> data = null, bool isMustLogin = false, bool isReplaceCurrentPage = false)
        {
            // When login is required and nobody is signed in, the login page opens instead. The
            // target url travels with it under "param_navigate_to_view_url" so the login page can
            // continue there after sign-in.
            if (isMustLogin)
            {
                if (IsLoginIn)
                {
                    if (isReplaceCurrentPage)
                    {
                        if (data == null)
                            NavigationService.RequestNavigationReplaceCurrentWithParam(PageType.Get(url), null);
                        else
                            NavigationService.RequestNavigationReplaceCurrentWithParam(PageType.Get(url), data);
                    }
                    else
                    {
                        if (data == null)
                            NavigationService.RequestNavigation(PageType.Get(url));
                        else
                            NavigationService.RequestNavigationWithParam(PageType.Get(url), data);
                    }
                }
                else
                {
                    if (data == null)
                        data = new Dictionary<string, object>();

                    // The caller must not already put this key in data, because Dictionary.Add
                    // throws on a duplicate key. A dictionary passed in by the caller is changed
                    // in place.
                    data.Add("param_navigate_to_view_url", url);

                    if (isReplaceCurrentPage)
                        NavigationService.RequestNavigationReplaceCurrentWithParam(PageType.Get(PageType.EnumType.LoginView), data);
                    else
                        NavigationService.RequestNavigationWithParam(PageType.Get(PageType.EnumType.LoginView), data);
                }
            }
            else
            {
                if (isReplaceCurrentPage)
                {
                    if (data == null)
                        NavigationService.RequestNavigationReplaceCurrentWithParam(PageType.Get(url), data);
                    else
                        NavigationService.RequestNavigationReplaceCurrentWithParam(PageType.Get(url), data);
                }
                else
                {
                    if (data == null)
                        NavigationService.RequestNavigation(PageType.Get(url));
                    else
                        NavigationService.RequestNavigationWithParam(PageType.Get(url), data);
                }
            }
        }

        /// <summary>
        /// databind abstract method
        /// </summary>
        /// <param name="m">The M.</param>
        protected abstract void DataBind(string m);

        /// <summary>
        /// getdatacompleted abstract method
        /// </summary>
        /// <param name="method">The method.</param>
        protected abstract void GetDataCompleted(string method);

        /// <summary>
        /// Runs the method.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="isNeedProgressBar">if set to <c>true</c> [is need progress bar].</param>
        /// <param name="isPageListData">if set to <c>true</c> [is page list data].</param>
        /// <param name="isAllowRepeat">if set to <c>true</c> [is allow repeat].</param>
        /// <param name="isContinuousRun">if set to <c>true</c> [is continuous run].</param>
        protected void RunMethod(string method, bool isNeedProgressBar = false, bool isPageListData = false, bool isAllowRepeat = false, bool isContinuousRun = false)
        {
            // Calls made before OnInitializedFinished are dropped, not queued.
            if (IsInitializedFinished)
            {
                MethodEntity me = null;
                var mef = FindMethodEntity(method);

                // There is one entity per method name. Once it exists, the flags passed on later
                // calls are ignored and the first call's flags stay in force.
                if (mef == null)
                {
                    me = new MethodEntity()
                               {
                                   MethodName = method,
                                   RunMethodState = RunMethodStatus.Started,
                                   IsAllowRepeat = isAllowRepeat,
                                   ReqResultState = ReqResultStatus.UnKnow,
                                   IsNeedProgressBar = isNeedProgressBar,
                                   IsPageListData = isPageListData,
                                   IsContinuousRun = isContinuousRun
                               };
                    _runMethodCollection.Add(me);
                }
                else
                    me = mef;

                // A restored page that needs login but has no session parks the request under a
                // "tombstone_" pause key. OnNavigatedTo resumes it once the user is signed in. The
                // entity is created first so the pause can find it.
                if (IsTombstone && IsNeedLogin && !IsLoginIn)
                {
                    TryToChangeMethodEntityRunMethodStatusToPaused(me.MethodName, "tombstone_" + me.MethodName);
                    return;
                }

                // A repeatable method may run again after any finish, but never while a run is
                // still Running.
                if (me.IsAllowRepeat)
                {
                    if (me.RunMethodState != RunMethodStatus.Running)
                    {
                        if (me.IsNeedProgressBar)
                            Dialog.ShowProgressBar();

                        // Running is set before DataBind, so a nested RunMethod during DataBind is
                        // skipped.
                        me.RunMethodState = RunMethodStatus.Running;
                        DataBind(method);
                    }
                }
                else
                {
                    // A non-repeatable method runs the first time, after a failed completion, or
                    // after a pause. After a success it runs again only once
                    // TryToChangeMethodEntityRunMethodStatusToStarted resets it.
                    if (me.RunMethodState == RunMethodStatus.Started ||
                        (me.ReqResultState == ReqResultStatus.Failed && me.RunMethodState == RunMethodStatus.Completed) ||
                        me.RunMethodState == RunMethodStatus.Paused)
                    {
                        if (me.IsNeedProgressBar)
                            Dialog.ShowProgressBar();

                        // This must come before DataBind. If the request completes synchronously,
                        // the handler's Completed state must not be overwritten by Running.
                        me.RunMethodState = RunMethodStatus.Running;

                        DataBind(method);
                    }
                }
            }
        }

        /// <summary>
        /// Requests the completed result status.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event args</param>
        protected void itemModel_OnRequestCompletedResultStatued(object sender, RequstDoneResultStatuEventArgs e)
        {
            // The progress bar is hidden on every completion, even for methods that never showed
            // it.
            Dialog.HideProgressBar();

            var me = FindMethodEntity(e.Method);
            // Every completion must name a method started through RunMethod; an unknown name
            // throws.
            if (me == null)
                throw new ArgumentException("MethodEntity is Null!");

            // Completed is set before the outcome is checked, so IsComplated is true after a
            // failure as well.
            me.RunMethodState = RunMethodStatus.Completed;

            if (e.RequestResult != RequestResult.Successed)
            {
                me.ReqResultState = ReqResultStatus.Failed;

                // On session expiry the request is paused under a "session_timeout_" key, and
                // OnNavigatedTo resumes it after sign-in. The login page opens here only when this
                // view model needs login.
                if (e.RequestResult == RequestResult.Failed_RequestNeedLogin)
                {
                    Dialog.ShowMessageToast(e.Description);

                    IsSessionTimeout = true;
                    TryToChangeMethodEntityRunMethodStatusToPaused(me.MethodName, "session_timeout_" + me.MethodName);

                    if (IsNeedLogin && !IsLoginIn)
                        TryGoToTargetPage("/Views/LoginView.xaml", null, true, false);
                }
                else if (e.RequestResult == RequestResult.Failed_RequestCancel) { }
                else
                {
                    // Any other failure shows its description. A cancellation, in the branch
                    // above, is marked failed without a message.
                    Dialog.ShowMessageToast(e.Description);
                }
            }
            else
            {
                me.ReqResultState = ReqResultStatus.Successed;

                // Overrides are called only on success; failures reach them only through the state
                // queries.
                GetDataCompleted(me.MethodName);
            }
        }

        /// <summary>
        /// Handles the TB page list box model status changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LanroVik.ViewModels.TBPageListBoxModelStatusChangedEventArgs"/> instance containing the event data.</param>
        protected void listModel_TBPageListBoxModelStatusChanged(object sender, LanroVik.ViewModels.TBPageListBoxModelStatusChangedEventArgs e)
        {
            // Both exception states show the same fixed network message.
            if (e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.GetDataError ||
                e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.NoNetworkConnection)
            {
                Dialog.ShowMessageToast("网络连接失败，请稍后重试！");
            }
            else if (e.NewStatus == LanroVik.ViewModels.TBPageListBoxModelStatus.FinishedAddListItems)
            {
                // The list model has no method name, so overrides receive "" and must accept it.
                GetDataCompleted("");
            }
        }

        /// <summary>
        /// Finds the method entity.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <returns></returns>
        private MethodEntity FindMethodEntity(string method)
        {
            // The match is exact and case-sensitive.
            MethodEntity me = _runMethodCollection.FirstOrDefault(fd => fd.MethodName == method);

            return me;
        }

        /// <summary>
        /// Determines whether [is complated and request successed] [the specified method].
        /// </summary>
        /// <param name="method">The method.</param>
        /// <returns>
        /// 	<c>true</c> if [is complated and request successed] [the specified method]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsComplatedAndRequestSuccessed(string method)
        {
            var mef = FindMethodEntity(method);

            if (mef != null)
            {
                if (mef.RunMethodState == RunMethodStatus.Completed &&
                    mef.ReqResultState == ReqResultStatus.Successed)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Determines whether the specified method is complated.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <returns>
        /// 	<c>true</c> if the specified method is complated; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsComplated(string method)
        {
            var mef = FindMethodEntity(method);

            if (mef != null)
            {
                if (mef.RunMethodState == RunMethodStatus.Completed)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Determines whether [is complated and request faild] [the specified method].
        /// </summary>
        /// <param name="method">The method.</param>
        /// <returns>
        /// 	<c>true</c> if [is complated and request faild] [the specified method]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsComplatedAndRequestFaild(string method)
        {
            var mef = FindMethodEntity(method);

            if (mef != null)
            {
                if (mef.RunMethodState == RunMethodStatus.Completed &&
                    mef.ReqResultState == ReqResultStatus.Failed)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Determines whether [is started or null] [the specified method].
        /// </summary>
        /// <param name="method">The method.</param>
        /// <returns>
        /// 	<c>true</c> if [is started or null] [the specified method]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsStartedOrNull(string method)
        {
            // This is also true for a method never run, so it means "not yet attempted".
            if (FindMethodEntity(method) != null)
            {
                if (FindMethodEntity(method).RunMethodState == RunMethodStatus.Started)
                    return true;
                else
                    return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Tries to change method entity run method status to started.
        /// </summary>
        /// <param name="method">The method.</param>
        protected void TryToChangeMethodEntityRunMethodStatusToStarted(string method)
        {
            // Does nothing for an unknown method.
            MethodEntity me = FindMethodEntity(method);
            if (me != null)
                me.RunMethodState = RunMethodStatus.Started;
        }

        /// <summary>
        /// Tries to change method entity run method status to paused.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="pauseKey">Change run method key</param>
        protected void TryToChangeMethodEntityRunMethodStatusToPaused(string method, string pauseKey = "")
        {
            // Only a restore given the same pauseKey can resume this entity. With the default ""
            // it resumes only through a restore passing "".
            MethodEntity me = FindMethodEntity(method);
            if (me != null)
            {
                me.PauseKey = pauseKey;
                me.RunMethodState = RunMethodStatus.Paused;
                _pauseRunMethodCollection.Add(me);
            }
        }

        /// <summary>
        /// Tries to restore run method when statu is paused.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="pauseKey">Change run method key</param>
        protected void TryToRestoreRunMethodWhenStatuIsPaused(string method, string pauseKey)
        {
            MethodEntity me = FindMethodEntity(method);
            // State goes back to Started first so the non-repeatable check in RunMethod lets the
            // run through. The stored flags are reused.
            if (me != null && me.RunMethodState == RunMethodStatus.Paused && pauseKey == me.PauseKey)
            {
                me.RunMethodState = RunMethodStatus.Started;
                RunMethod(me.MethodName, me.IsNeedProgressBar, me.IsPageListData, me.IsAllowRepeat, me.IsContinuousRun);
            }
        }

        /// <summary>
        /// Gets or sets the name of the current visual state.
        /// </summary>
        /// <value>
        /// The name of the current visual state.
        /// </value>
        protected string CurrentVisualStateName { get; set; }

        /// <summary>
        /// Tries to go visual state.
        /// </summary>
        /// <param name="name">The name.</param>
        protected void TryToGoVisualState(string name)
        {
            // An unchanged or empty name is skipped. The recorded name is what Save persists and
            // ToGoVisualState replays.
            if (!string.IsNullOrEmpty(name) && CurrentVisualStateName != name)
            {
                CurrentVisualStateName = name;
                GoToVisualState(name, true);
                TBLog.WriteLine(@"this current page gotostate----------------------------->" + name);
            }
        }

        /// <summary>
        /// To the go visual state.
        /// </summary>
        /// <param name="name">The name.</param>
        protected void ToGoVisualState(string name)
        {
            // Reapplies the stored CurrentVisualStateName without comparing it. This is used after
            // a restore, when the view has been rebuilt. The argument only gates on empty.
            if (!string.IsNullOrEmpty(name))
                GoToVisualState(CurrentVisualStateName, true);
        }

        /// <summary>
        /// Called when [initialized finished].
        /// </summary>
        public override void OnInitializedFinished()
        {
            // IsInitializedFinished and Dialog are set together. RunMethod only proceeds after
            // this point, so its progress bar calls find a Dialog.
            base.OnInitializedFinished();
            IsInitializedFinished = true;
            Dialog = new TmDialog();

            // After a restore, a page that needs login sends the user to the login page before its
            // visual state is replayed.
            if (IsTombstone)
            {
                if (IsNeedLogin && !IsLoginIn)
                    TryGoToTargetPage("/Views/LoginView.xaml", null, true, false);

                ToGoVisualState(CurrentVisualStateName);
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

            // Resumes requests parked by RunMethod while restored and signed out. Only entries
            // paused with the matching "tombstone_" key restart.
            if (IsTombstone &&
                IsNeedLogin &&
                IsLoginIn)
            {
                foreach (var m in _pauseRunMethodCollection.ToList())
                {
                    TryToRestoreRunMethodWhenStatuIsPaused(m.MethodName, "tombstone_" + m.MethodName);
                }
            }

            if (IsSessionTimeout && 
                IsLoginIn)
            {
                // Cleared before resuming, so a new session failure during the resumed requests
                // sets it again.
                IsSessionTimeout = false;

                foreach (var m in _pauseRunMethodCollection.ToList())
                    TryToRestoreRunMethodWhenStatuIsPaused(m.MethodName, "session_timeout_" + m.MethodName);
            }
        }

        /// <summary>
        /// Restores the specified page state.
        /// </summary>
        /// <param name="pageState">State of the page.</param>
        public virtual void Restore(IDictionary<string, object> pageState)
        {
            // Marks the instance as restored even when pageState is null.
            IsTombstone = true;
            if (pageState != null)
                this.CurrentVisualStateName = TBTombstoneHelper.RestoreClassValue<string>(pageState, "tombstone_property_current_visual_statename");
        }

        /// <summary>
        /// Saves the specified page state.
        /// </summary>
        /// <param name="pageState">State of the page.</param>
        public virtual void Save(IDictionary<string, object> pageState)
        {
            // The base saves only the visual state name. Subclasses add their own keys and must
            // call this.
            TBTombstoneHelper.SaveVaule(pageState, "tombstone_property_current_visual_statename", this.CurrentVisualStateName);
        }
	}
}
