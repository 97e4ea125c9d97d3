/*
 * Clears the shared image pool's cache, and maps a callback with event id 6 to the method name
 * SETTING_CLEAR_CHACHE_REQ through SetMethod. Each instance adds its BService_HandleTBEvent
 * handler to the pool's HandleTBEvent event when constructed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using com.norvalia.common;
using com.norvalia.belrivia;
namespace DorviNix.ViewModels
{
    public class ClearCacheItemModel : ItemModelBase
    {
        public ClearCacheItemModel()
        {
            ImagePool.GetImagePoolInstance().HandleTBEvent += new EventHandler<TBEventArgs>(BService_HandleTBEvent);
        }

        public void FetchData()

        {
            ImagePool.GetImagePoolInstance().CacheMode.DeleteCache("", (com.norvalia.datacache.DataCacheType)(-1));
        }

        public override void RequestCallbackFunc(int eId, TbResultCode rId)
        {
            switch (eId)
            {
                case 6:
                    SetMethod("SETTING_CLEAR_CHACHE_REQ");
                    break;
            }
        }
    }
}
