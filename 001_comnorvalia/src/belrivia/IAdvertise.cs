/*
 * Contract for an advertisement service that takes an area code, has Init and shutdown, and raises
 * HandleTBEvent.
 */
using com.norvalia.common;
using System;
namespace com.norvalia.belrivia
{
	public interface IAdvertise : IBaseService, EventNotifier
	{
        /// <summary>
        /// 设置位置编码
        /// </summary>
        /// <param name="areaCode"></param>
        void SetAreaCode(string areaCode);

        /// <summary>
        /// 初始化
        /// </summary>
        com.norvalia.common.TbResultCode Init();

		com.norvalia.common.TbResultCode shutdown();
		
		event EventHandler<TBEventArgs> HandleTBEvent;
	}
}
