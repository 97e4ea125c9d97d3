/*
 * Base for item models that wrap a BaseBusiness service. SetImpPro subscribes to the service's
 * event, and each event is marshalled to the UI dispatcher. There the subclass's
 * RequestCallbackFunc runs first, then OnRequestCompletedResultStatued is raised with the current
 * request name. Subclasses call SetMethod inside that callback, and this order lets the raised
 * args carry the name just set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;
using LanroVik.Core;
using LanroVik.MVVM.Contracts;
using System.Windows.Threading;
using com.norvalia.belrivia;

namespace DorviNix
{
    /// <summary>
    /// 模型基类
    /// </summary>
    public abstract class ItemModelBase
    {
        public abstract void RequestCallbackFunc(int eId, TbResultCode rId);

        BaseBusiness BService;
        string Reqmethod;

        protected void SetImpPro(BaseBusiness service)
        {
            BService = service;
            if (BService != null)
            {
                // With a null service no subscription is made, so this model never gets callbacks
                // or completion events.
                BService.HandleTBEvent += new EventHandler<TBEventArgs>(BService_HandleTBEvent);
            }
        }

        protected void SetMethod(string method)
        {
            Reqmethod = method;
        }

        protected void BService_HandleTBEvent(object sender, TBEventArgs e)
        {
            Deployment.Current.Dispatcher.BeginInvoke(delegate()
            {
                RequestCallbackFunc(e.m_EventId, e.m_Result);
                RaiseRequstCompletedResultStatu(e, Reqmethod);
            });
        }


        public event EventHandler<RequstDoneResultStatuEventArgs> OnRequestCompletedResultStatued;

        protected void RaiseRequstCompletedResultStatu(TBEventArgs args, string method)
        {
            RequstDoneResultStatuEventArgs e = new RequstDoneResultStatuEventArgs(method,
                args.m_Result,
                args.m_Description,
                args.m_Context
                 );

            if (OnRequestCompletedResultStatued != null)
            {
                // Listeners receive a null sender; the method name, result code, description and
                // context travel in the args.
                this.OnRequestCompletedResultStatued(null, e);
            }
        }
    }
}
