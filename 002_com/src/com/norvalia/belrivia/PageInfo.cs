/*
 * Carries paging state for data-contract serialization: the page count, the unit count and the
 * current page, which defaults to 0 when the constructor omits it.
 */
using com.norvalia.belrivia;
using System.Runtime.Serialization;

namespace com.norvalia.belrivia
{
    [KnownType(typeof(PageInfo))]
    [DataContract]
    public class PageInfo
    {
        public PageInfo(int p, int u, int c = 0)
        {
            this.pageCount = p;
            this.unitCount = u;
            this.curPage = c;
        }

        [DataMemberAttribute]
        public int pageCount { get; set; }

        [DataMemberAttribute]
        public int unitCount { get; set; }

        [DataMemberAttribute]
        public int curPage { get; set; }
    }
}
