/*
 * Paged list model for grid layouts, where each list row holds up to ItemsNum source items.
 * AddListItemData takes the next page of source items from the data model and packs them into row
 * objects created by the subclass. It adds those rows and then sets the status to
 * FinishedAddListItems or NoMoreData, depending on whether data remains.
 */
using System;
using System.Collections.Generic;
using LanroVik.Core;

namespace LanroVik.ViewModels
{
    public abstract class TBGridPageListBoxModel : TBPageListBoxModel, ITBGridPageListBoxModel
    {
        private int itemsNum = 1; //表格视图的一行有多少个Item

        public int ItemsNum
        {
            get
            {
                return itemsNum;
            }
            set
            {
                // ItemsNum divides the row arithmetic in AddListItemData, so values below 1 are
                // rejected with an exception.
                if (value >= 1)
                {
                    itemsNum = value;
                }
                else
                {
                    throw new Exception("TBGridPageListBoxModel set ItemsNum invalid value");
                }
            }
        }


        protected TBGridPageListBoxModel()
        {
        }

        public override void AddListItemData()
        {
            //添加数据之前先判断是否有权限添加数据
            if (Delegate != null)
            {
                // The delegate, when one is set, can cancel the add by returning false.
                if (!Delegate.TBPageListBoxModel_ShouldAddListItems())
                {
                    return;
                }
            }
            if (dataModel != null)//表明已经成功的设置了dataModel
            {
                // Nothing is added unless the status manager allows the move to AddingListItems
                // from the current status.
                if (TryGoToStatus(TBPageListBoxModelStatus.AddingListItems))
                {
                    List<object> dataList = dataModel.GetSourceList();
                    // totalItemsCount counts source items already placed, not rows, and the page
                    // is capped at PageSize items.
                    int addCount = dataList.Count - totalItemsCount;
                    addCount = addCount > PageSize ? PageSize : addCount;
                    if (addCount < 0)
                    {
                        throw new Exception("TBGridPageListBoxModel AddListItemData() addCount < 0");
                    }

                    int begin, end;
                    if (totalItemsCount == 0)
                    {
                        begin = 0;
                    }
                    else
                    {
                        // begin is the number of rows already used, rounded up; for example,
                        // ItemsNum 3 with 6 items placed gives (6-1)/3+1 = 2.
                        begin = (totalItemsCount - 1) / itemsNum + 1;
                    }
                    // end rounds the new item total up to whole rows; for example, 6 placed, 5
                    // added and ItemsNum 3 give (6+5+2)/3 = 4, so rows 2 and 3 are created, with 3
                    // and 2 cells.
                    end = (totalItemsCount + addCount + itemsNum - 1) / itemsNum;


                    for (int i = begin; i < end; i++)
                    {
                        // Each row container is created with its row index, and each cell is
                        // created below with index -1.
                        TBListItemData data = CreateListItemData(i);
                        if (data == null)
                        {
                            throw new Exception("TBGridPageListBoxModel CreateListItemData data = null");
                        }
                        TBGridPageListItemData pageData = data as TBGridPageListItemData;
                        if (pageData == null)
                        {
                            throw new Exception("TBGridPageListBoxModel CreateListItemData data is not kind of TBGridPageListItemData");
                        }

                        for (int j = 0; j < ItemsNum; j++)
                        {
                            // The last row may be partial: the inner loop stops once every source
                            // item has been placed.
                            if (totalItemsCount < dataList.Count)
                            {
                                TBGridPageListItemData dataItem = CreateListItemData(-1) as TBGridPageListItemData;
                                InitListItemData(dataItem, dataList[totalItemsCount++]);
                                pageData.Data.Add(dataItem);
                            }
                            else
                            {
                                break;
                            }
                        }
                        this.Add(data);
                    }
                    //判断是否还有数据，更新状态
                    if (dataModel.HasMoreData())
                    {
                        TryGoToStatus(TBPageListBoxModelStatus.FinishedAddListItems);
                    }
                    else //数据取完了
                    {
                        // This branch is reached only when the data model has nothing more to
                        // fetch; source items that are not yet placed still keep the status at
                        // FinishedAddListItems, so a later call can place them.
                        if (totalItemsCount < dataList.Count)//数量还没有取完
                        {
                            TryGoToStatus(TBPageListBoxModelStatus.FinishedAddListItems);
                        }
                        else
                        {
                            TryGoToStatus(TBPageListBoxModelStatus.NoMoreData);
                        }
                    }
                }
            }
        }
    }
}
