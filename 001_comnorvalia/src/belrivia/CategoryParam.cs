/*
 * Holds the parameters of a category query as public strings; resetParams restores the same
 * defaults as the field initialisers, with the page size taken from BusinessConfigRes.PageSize as
 * text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using com.norvalia.common;

namespace com.norvalia.belrivia
{
    public class CategoryParam : BaseParam
    {
        public string m_catName = "";
        public string m_catId = "";
        public string m_KeyValue = "";
        public string m_PageSize = BusinessConfigRes.PageSize.ToString();

        //重置参数
        public void resetParams()
        {
            m_catName = "";
            m_catId = "";
            m_KeyValue = "";
            m_PageSize = BusinessConfigRes.PageSize.ToString();
        }

        public override void SetPrevKey()
        {

        }

        /// <summary>
        /// Returns false for every argument, so no two parameter sets ever count as equal.
        /// </summary>
        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }
    }
}
