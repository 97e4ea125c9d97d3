using System;
using System.Collections.Generic;
using com.norvalia.common;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// pageSize 0 is the default for FetchData and RefreshData. FetchMore takes no size and
    /// continues after the pages already loaded. GetSourceList returns those pages in the order
    /// they were visited.
    /// </summary>
    public interface IPageDataModel
    {
        event EventHandler<TBEventArgs> HandleTBEvent;

        /// <summary>
        /// fetch data of special page 
        /// </summary>
        /// <param name="pageSize">page size</param>
        TbResultCode FetchData(int pageSize = 0, object context = null);

        /// <summary>
        /// reload the first page
        /// </summary>
        TbResultCode RefreshData(int pageSize = 0, object context = null);

        /// <summary>
        /// get next page data
        /// </summary>
        TbResultCode FetchMore(object context = null);

        /// <summary>
        /// get total number of all pages
        /// </summary>
        int GetTotalItemsCount();

        /// <summary>
        /// get whether there is more data
        /// </summary>
        Boolean HasMoreData();

        /// <summary>
        /// get all page list 将访问到的每一页已经组装好的数据集 List< Object > 顺序组建到另一个list里 
        /// </summary>
        List<Object> GetSourceList();
    }
}
