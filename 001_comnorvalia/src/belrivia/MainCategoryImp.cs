/*
 * Loads the main category list: FetchData builds its request once with TmsConnHelper(269), sets
 * the route and returns WAIT_RESP, and AsyncRequestCallback for reqType 269 unregisters and, on
 * success, refills the list before passing every callback to the base.
 */
using System.Collections.Generic;
using com.norvalia.common;
using com.norvalia.communication;


namespace com.norvalia.belrivia
{
public class MainCategoryImp : BaseBusiness
{
  private ApiRequest m_MainCategoryReq;
  private List<CategoryItem> m_MainCategoryList = new List<CategoryItem>();


  public TbResultCode FetchData(object context = null)
  {
      if (m_MainCategoryReq == null)
      {
          m_MainCategoryReq = new ApiRequest(new TmsConnHelper(269));
      }

      m_MainCategoryReq.setMtopApiParams("route", "rgn.mobile.android-category");
      m_MainCategoryReq.registerObserver(this);
      m_MainCategoryReq.SendApiRequest(context, 3);

      return TbResultCode.WAIT_RESP;
  }


  /// <summary>
  /// Returns the same list instance that the callback clears and refills, so a caller holding it
  /// sees later results.
  /// </summary>
  public List<CategoryItem> GetMainCategoryList()
  {
      return m_MainCategoryList;
  }


  public override void AsyncRequestCallback(int reqType,
                                            TbResultCode resultInt,
                                            string description,
                                            object context,
                                            Dictionary<string, object> auctionResult)
  {
      if (reqType == 269)
      {
          if (m_MainCategoryReq != null)
          {
              m_MainCategoryReq.removeObserver(this);
          }

          if (resultInt == TbResultCode.SUCCESS)
          {
              m_MainCategoryList.Clear();
              // resultData must be a List<object> of CategoryItem; on failure the previous list
              // stays.
              foreach (CategoryItem category in (List<object>)auctionResult["resultData"])
              {
                  m_MainCategoryList.Add(category);
              }
          }
      }

      base.AsyncRequestCallback(reqType, resultInt, description, context, auctionResult);
  }

}

}
