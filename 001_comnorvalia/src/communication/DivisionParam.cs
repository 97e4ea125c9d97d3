/*
 * Parameter holder for division lookups with one field, DivisionCode, which defaults to an empty
 * string. SetPrevKey is empty, and IsEqual returns false for any argument.
 */
using System.Windows;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using com.norvalia.belrivia;
using com.norvalia.common;


namespace com.norvalia.communication
{
    public class DivisionParam : BaseParam
    {
        #region implemented abstract members of BaseParam

        public override void SetPrevKey()
        {

        }

        public override bool IsEqual(BaseParam _sp)
        {
            return false;
        }

        #endregion

        public DivisionParam()
        {

        }
        /// <summary>
        /// * 如果不传code参数则表示取所有省份
        /// </summary>
        public string DivisionCode = "";
    }
}
