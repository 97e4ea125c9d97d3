/*
 * Internal contract for loading hot search words and reading them back as strings.
 */
using com.norvalia.common;
using System;
using System.Collections.Generic;
namespace com.norvalia.belrivia
{
	internal interface ISearchHotWords : EventNotifier
	{
		com.norvalia.common.TbResultCode fetchData(object context = null);

        List<string> getHotWordsList();
		event EventHandler<TBEventArgs> HandleTBEvent;
	}
}
