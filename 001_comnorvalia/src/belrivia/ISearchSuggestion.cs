/*
 * Internal contract that fetches suggestions for a keyword, returns them as SearchSuggestionItem
 * entries and raises HandleTBEvent.
 */
using com.norvalia.common;
using System;
using System.Collections.Generic;
namespace com.norvalia.belrivia
{
	internal interface ISearchSuggestion : EventNotifier
	{
		com.norvalia.common.TbResultCode fetchData(string keyWord, object context = null);

        List<SearchSuggestionItem> getSearchSuggestionList();
		event EventHandler<TBEventArgs> HandleTBEvent;
	}
}
