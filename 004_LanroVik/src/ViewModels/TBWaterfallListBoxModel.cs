/*
 * Abstract list-box model on top of TBPageListBoxModel whose Count reports the number of entries
 * in the inherited cache.
 */
using com.norvalia.belrivia;
using Microsoft.Phone.Controls;

namespace LanroVik.ViewModels
{
    public abstract class TBWaterfallListBoxModel : TBPageListBoxModel
    {
        #region data
        public override int Count
        {
            get { return cache.Count; }
        }
        #endregion

        #region constructor
        protected TBWaterfallListBoxModel()
            : base()
        {
        }
        #endregion
    }
}
