/*
 * Hosts a web browser page that opens a URL passed in navigation parameters and filters the
 * browser's navigations against two host lists. It also keeps its own list of visited addresses.
 * Flags read from the parameters decide where the back key leads. The address, history and flags
 * are written out and read back through the tombstone contract.
 */
using System;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Collections.Generic;
using System.Windows;
using LanroVik.Navigation;

namespace DorviNix.Views {
	public partial class WAPView : TMBaseView, LanroVik.MVVM.Contracts.ITombstoneFriendly {
		private string[] blackPages = new string[] { "wap.stable.alipay.net", "www.alipay.com", "www.taobao.com", "wap.taobao.com", "m.taobao.com" };  // 返回支付页面的地址

		//wtm.m.taobao.com 是支付链接  auction1.wap.taobao.com是停在商品详细页面  wap.taobao.com/trade/ 是订单界面  wap.taobao.com可能是搜索的链接 

		private string[] whitePages = new string[] { "auction1.wap.taobao.com", "wap.taobao.com/trade/", "wtm.m.taobao.com" };

		/// <summary>
		/// Visited addresses are kept in order. HistoryStack_Index counts the entries treated as
		/// current, and fromHistory marks a navigation that is not recorded.
		/// </summary>
		private List<Uri> HistoryStack;
		private int HistoryStack_Index;
		private bool fromHistory;
		private bool isBuy;
		private bool isConfirm;
		private bool isFromShoppingCart;

		public WAPView() {
			InitializeComponent();
			HistoryStack = new List<Uri>();
			HistoryStack_Index = 0;
			fromHistory = false;
		}

		private void WAPPage_Loaded(object sender, RoutedEventArgs e) {
		}

		/// <summary>
		/// Holds the decoded start URL and then each completed navigation's address; Restore
		/// reopens it.
		/// </summary>
		private string uri = "";

		protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e) {
			var state = LanroVik.Navigation.CalleVikPage.MyNavigationContext;
			if (state != null) {
				if (state.NavigationMode == System.Windows.Navigation.NavigationMode.New &&
					state.Parameters != null) {
					var p = state.Parameters;
					if (p.ContainsKey("param_url")) {
						// The parameter is decoded here and again when the Uri is built, so
						// "%2541" becomes "%41" and then "A".
						uri = System.Net.HttpUtility.UrlDecode(p["param_url"] as string);
						try {
							Phone7WebBrowser.Source = new Uri(System.Net.HttpUtility.UrlDecode(uri), UriKind.Absolute);
						}
						catch (System.Exception) {
							// This runs when building the absolute Uri throws. After OK is
							// pressed, the page is replaced by the cart page with a reload flag.
							if (MessageBox.Show("下单成功！服务器端错误导致该页无法显示，请到PC端进行支付操作！", "", MessageBoxButton.OK) == MessageBoxResult.OK) {
								var pNow = new Dictionary<string, object>();
								pNow.Add("needToReload", true);
								this.NavigationService.NavigateReplace("/Views/MyShoppingCartView.xaml", pNow);//跳转到我的购物车
							}
						}

					}
					if (p.ContainsKey("param_from")) {
						// Only "buy" and "BuyerConfirm" change the flags; any other value leaves
						// them as they were.
						if (p["param_from"].ToString() == "buy") {
							isBuy = true;
							isConfirm = false;
						}
						else if (p["param_from"].ToString() == "BuyerConfirm") {
							isBuy = false;
							isConfirm = true;
						}
					}
					if (p.ContainsKey("isFromShoppingCart")) {
						isFromShoppingCart = bool.Parse(p["isFromShoppingCart"].ToString());
					}
				}
			}

			base.OnNavigatedTo(e);
		}


		/// <summary>
		/// Returns true at the first entry found inside host by IndexOf; an empty list gives false.
		/// </summary>
		public bool ContainStrings(string host, string[] strs) {
			foreach (string str in strs) {
				if (host.IndexOf(str) >= 0) {
					return true;
				}
			}
			return false;
		}

		private void Phone7WebBrowser_Navigating(object sender, NavigatingEventArgs e) {
			// Whitelist entries are tested against the whole URI text, but blacklist entries only
			// against the host. A whitelisted path on a blacklisted host therefore still loads.
			// Cancelled navigations return before the progress bar is shown.
			if (!ContainStrings(e.Uri + "", whitePages)) {
				if (ContainStrings(e.Uri.Host, blackPages)) {
					e.Cancel = true;
					return;
				}
			}
			LanroVik.Controls.TBProgressBar.Show();
		}

		private void Phone7WebBrowser_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e) {
			LanroVik.Controls.TBProgressBar.Hide();

			if (!fromHistory) {
				// Entries at or beyond the index are dropped before appending: [A,B,C] with index
				// 1 becomes [A], then [A,D] with index 2.
				if (HistoryStack_Index < HistoryStack.Count) {
					HistoryStack.RemoveRange(HistoryStack_Index, HistoryStack.Count - HistoryStack_Index);
				}
				HistoryStack.Add(e.Uri);
				uri = e.Uri + "";
				HistoryStack_Index++;
			}
			// Resetting the flag here means it suppresses recording for one navigation only.
			fromHistory = false;
		}

		private void Phone7WebBrowser_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e) {
			LanroVik.Controls.TBProgressBar.Hide();
		}

		// 重载返回键处理
		protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e) {
			base.OnBackKeyPress(e);

			// The cart check comes first and wins over the buy and confirm flags. If both of those
			// flags were true, no branch would run.
			if (isFromShoppingCart) {
				var pNow = new Dictionary<string, object>();
				pNow.Add("needToReload", true);
				this.NavigationService.NavigateReplace("/Views/MyShoppingCartView.xaml", pNow);
			}
			else if ((!isBuy) && (!isConfirm)) {
				var p = new Dictionary<string, object>();
				p.Add("isReload", true);
				this.NavigationService.GoBack(p);
			}
			else if (isBuy && (!isConfirm)) {
				// 返回宝贝详情页
				this.NavigationService.NavigateReplace("/Views/AuctionDetailPage.xaml");
			}
			else if ((!isBuy) && isConfirm) {
				// 返回订单列表
				var p = new Dictionary<string, object>();
				p.Add("isReload", true);
				this.NavigationService.NavigateReplace("/Views/OrderManagePage.xaml", p);

			}
			
		}

		#region Tombstone
		/// <summary>
		/// Reads the keys written by Save. A missing key or a bad value throws, and the catch then
		/// ends the restore, leaving the fields assigned so far. Once restored, the browser reloads
		/// the saved address and the app navigates to LoginView.
		/// </summary>
		public void Restore(IDictionary<string, object> pageState) {
			if (pageState != null) {
				try {
					isBuy = bool.Parse(pageState["isBuy"].ToString());
					isConfirm = bool.Parse(pageState["isConfirm"].ToString());
					uri = pageState["uri"] as string;
					HistoryStack_Index = int.Parse(pageState["index"].ToString());
					HistoryStack = pageState["list"] as List<Uri>;
					fromHistory = bool.Parse(pageState["history"].ToString());
					Phone7WebBrowser.Source = new Uri(uri, UriKind.Absolute);
					this.NavigationService.Navigate("/Views/LoginView.xaml");
				}
				catch(Exception){}
			}
		}

		public void Save(IDictionary<string, object> pageState) {
			LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "isBuy", isBuy);
			LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "uri", uri);
			LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "index", HistoryStack_Index);
			LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "list", HistoryStack);
			LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "history", fromHistory);
			LanroVik.Navigation.TBTombstoneHelper.SaveVaule(pageState, "isConfirm", isConfirm);
		}
		#endregion
	}
}
