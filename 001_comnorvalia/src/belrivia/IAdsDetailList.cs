/*
 * Contract for a service that loads an advertisement list configured on the back end, page by
 * page, and raises HandleTBEvent. SetPidType takes a pid and a type, which defaults to "0".
 * FetchData asks for a page of the given size, and FetchMore continues from there. GetPageInfo
 * exposes the paging state, while Init and shutdown bracket the service's use.
 */
using com.norvalia.common;
using System;
namespace com.norvalia.belrivia
{
	/**
	 * 广告详情接口
	 * 
	 * 提供一组通过后台配置的广告，可以设置自然翻页，自然翻页为指定一页获取组合类型的数据
	 */
	public interface IAdsDetailList : IBaseService, EventNotifier
	{
		void clear();

        /**
         * 通过此方式设置的广告属性可以自然翻页
         * @param pageSize
         *            每页请求条数
         */
        com.norvalia.common.TbResultCode FetchData(int pageSize = 0, object context = null);

        com.norvalia.common.TbResultCode FetchMore(object context = null);

		/**
		 * 设置广告的pid和类型
		 *
		 * @param pid
		 * @param type
		 */
		void SetPidType(string pid, string type = "0");

        /**
         * 
         * @return PageInfo
         */
        PageInfo GetPageInfo();

        /// <summary>
        /// 初始化
        /// </summary>
        com.norvalia.common.TbResultCode Init();

		com.norvalia.common.TbResultCode shutdown();
		
		event EventHandler<TBEventArgs> HandleTBEvent;
	}
}
