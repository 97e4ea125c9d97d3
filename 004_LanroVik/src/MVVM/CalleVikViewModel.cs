using System;
using System.Windows;
using LanroVik.ViewModels;
using System.Windows.Navigation;
using LanroVik.MVVM.Contracts;
using LanroVik.Navigation;
using LanroVik.Core;
using System.Windows.Threading;

namespace LanroVik.MVVM
{
    /// <summary>
    /// 所有的ViewModel的基类
    /// 提供该类型默认的实现
    /// </summary>
    public abstract class CalleVikViewModel : CalleVikNotify, IViewModel
    {
        #region public property

        /// <summary>
        ///   绑定到对象上的ViewData
        /// </summary>
        public CalleVikViewData Data { get; set; }
        #endregion

        #region interface implement

        /// <summary>
        /// 当初始化结束时触发，
        /// 可以不覆盖
        /// 
        /// 以方便那些需要在ViewModel初始化好才被调用的场合
        /// </summary>
        public virtual void OnInitializedFinished()
        { }

        /// <summary>
        /// 转换为指定视觉状态
        /// 直接存储为方法实例变量同样可以支持动态替换相同针对视图状态切换的动画
        /// </summary>
        public virtual Action<string, bool> GoToVisualState { get; set; }
        /// <summary>
        /// 当前ViewModel中的对话框实例
        /// </summary>
        public IDialog Dialog { get; set; }
        /// <summary>
        /// 当前ViewModel中的导航服务引用
        /// </summary>
        public INavigationService NavigationService { get; set; }


        /// <summary>
        /// 当导航至视图时触发，
        /// 默认实现为空，由继承类自行覆盖实现
        /// </summary>
        /// <param name="context"></param>
        /// <param name="mode"></param>
        /// <param name="navigationContext"></param>
        public virtual void OnNavigatedTo(TBNavigationContext context, NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        { }

        /// <summary>
        /// 当离开视图时触发，
        /// 默认实现为空，由继承类自行覆盖实现
        /// </summary>
        /// <param name="context"></param>
        /// <param name="mode"></param>
        /// <param name="navigationContext"></param>
        public virtual void OnNavigatedFrom(TBNavigationContext context, NavigationMode mode, System.Windows.Navigation.NavigationContext navigationContext)
        { }
        #endregion
    }
}
