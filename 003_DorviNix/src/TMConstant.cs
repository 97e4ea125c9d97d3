/*
 * Collects the user-facing prompt texts, plus a few key strings used for navigation parameters and
 * stored records.
 */
namespace DorviNix {
	/// <summary>
	/// DorviNix常量
	/// </summary>
	public class TMConstant {

		public const string NetWorkConnectionFaild = "网络连接失败，请稍后重试！";

		public const string PleaseInputSearchKey = "请输入搜索关键字！";

		/// <summary>
		/// This is a format string with one placeholder: string.Format with a count of 25 gives
		/// "共搜索到25条结果".
		/// </summary>
		public const string SearchResultCountPrompt = "共搜索到{0}条结果";

		public const string CreateOrderAddressIsNull = "地址不能为空！";

		public const string PleaseChooseShipping = "请选择运输方式!";

		public const string MethodIsNotCompleted = "数据正在获取！";

		public const string ImageDownloading = "图片正在获取中，请稍后~~~";

		public const string ImageDownloadFaild = "图片获取失败！";

		public const string DataDownloading = "数据正在获取中，请稍后再试~~~";

		public const string SaveImageFaild = "保存图片失败！！！";

		public const string SaveImageSuccess = "保存图片成功！！！";

		public const string AddToMyLikeSuccess = "成功添加到我的喜欢。";

		public const string CreatedOrderSuccessMessage = "您已经成功创建过订单了！";

		public const string ClearCacheSuccess = "清除缓存成功！";

		public const string GetAddressError = "收货地址有误，请重新选择";

		public const string GetTradeBuyInfoError = "获取运费信息有误，请重新获取。";

		public const string GetDataError = "获取数据错误！";

		/// <summary>
		/// The last three constants are keys, not messages. Changing their text breaks lookups of
		/// values passed or stored under the old text.
		/// </summary>
		public const string Params_GoToLoginViewParamsKey = "param_navigate_to_view_url";

		public const string SearchInputRecordHistoryKey = "History_SearchInput_Record";

		public const string MylikeRecordKey = "Mylike_Savelive_Record";
	}
}
