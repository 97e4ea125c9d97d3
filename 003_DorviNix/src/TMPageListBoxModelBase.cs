/*
 * Base list model that records the result code and description of each page-data response. When
 * the list status moves into a response state, it raises OnRequestCompletedResultStatued with args
 * built from those values and GetMethod. SetPageDataModel hides the base method with new, so the
 * capture only happens when it is called through this type. A call through a TBPageListBoxModel
 * reference runs the base version and skips it.
 */
using System;
using LanroVik.ViewModels;
using DorviNix.ViewModels;

namespace DorviNix
{
    public abstract class TMPageListBoxModelBase : TBPageListBoxModel
    {
        public abstract string GetMethod();
        public com.norvalia.common.TbResultCode RequestResultCode { get; private set; }
        
        /// <summary>
        /// 异常或消息
        /// </summary>
        public string Description { get; set; }


        public TMPageListBoxModelBase():base()
        {
            this.TBPageListBoxModelStatusChanged += TMPageListBoxModelBase_TBPageListBoxModelStatusChanged;
        }

        public new void SetPageDataModel(com.norvalia.belrivia.IPageDataModel model)
        {
            base.SetPageDataModel(model);
            // Each call adds another handler to the given model, and the latest HandleTBEvent
            // values overwrite earlier ones.
            model.HandleTBEvent += (s,e)=>
            {
                this.RequestResultCode = e.m_Result;
                this.Description = e.m_Description;
            };
        }

        void TMPageListBoxModelBase_TBPageListBoxModelStatusChanged(object sender, TBPageListBoxModelStatusChangedEventArgs e)
        {
            LanroVik.Core.TBLog.WriteLine("NewStatus-->" + e.NewStatus + "      OldStatus-->" + e.OldStatus);
            // Only the states a response leads to raise, so the code and message are those of
            // that response.
            if (e.NewStatus == TBPageListBoxModelStatus.NoNetworkConnection ||
               e.NewStatus == TBPageListBoxModelStatus.GetDataError ||
               e.NewStatus == TBPageListBoxModelStatus.NoData ||
               e.NewStatus == TBPageListBoxModelStatus.WaitToAddListItems)
            {
                RaiseRequstCompletedResultStatu(this.GetMethod());
            }

        }

        #region request statu
        public event EventHandler<RequstDoneResultStatuEventArgs> OnRequestCompletedResultStatued;
        protected void RaiseRequstCompletedResultStatu(string method)
        {

            // The args are built without a mode, so RequestMode is always Init; the event is
            // raised with a null sender.
            RequstDoneResultStatuEventArgs args = new RequstDoneResultStatuEventArgs(method, this.RequestResultCode, Description);
            if (OnRequestCompletedResultStatued != null)
                OnRequestCompletedResultStatued(null, args);
        }
        #endregion
    }
}
