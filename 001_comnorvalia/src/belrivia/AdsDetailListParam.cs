/*
 * Holds paging query fields for an ad detail list: item pid, query type, a page size taken from
 * BusinessConfigRes and a start offset, which resetParams restores.
 */
using com.norvalia.common;


namespace com.norvalia.belrivia
{
public class AdsDetailListParam : BaseParam
{
  
  public void resetParams(){
      m_Pid = "";
      m_Type = "";      
      m_StartIndex = 0; // 页偏移
      m_PageSize = BusinessConfigRes.PageSize;
  }
  

  // 商品pid
  public string m_Pid = ""; 


  // 查询类型:默认为0
  public string m_Type = "0"; 


  // 每页显示的商品数
  public int m_PageSize = BusinessConfigRes.PageSize;

  
  // 页偏移
  public int m_StartIndex = 0;
  
  public override void SetPrevKey () {
      
  }
  

  /// <summary>
  /// Returns false for any argument.
  /// </summary>
  public override bool IsEqual (BaseParam _sp) {
      return false;
  }
  
}


}
