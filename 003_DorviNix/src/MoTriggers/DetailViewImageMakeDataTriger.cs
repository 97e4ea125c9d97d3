using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Expression.Interactivity.Core;
using LanroVik.Controls;

namespace DorviNix.MoTriggers {
	/// <summary>
	/// 图片加载：DetailView中的图片宽高控制
	/// </summary>
	public class DetailViewImageMakeDataTriger : PropertyChangedTrigger {
		protected override void EvaluateBindingChange(object args) {
			base.EvaluateBindingChange(args);

			// A null Binding is skipped. Only string values are handled.
			if (this.Binding != null && this.Binding.GetType() == typeof(string)) {
				var uri = Binding as String;
				if (!String.IsNullOrEmpty(uri)) {
					TBProgressBar.Show();
					var _tbimage = AssociatedObject as TBImage;
					// Handlers attach only before a successful download. Each change before that
					// adds another set of handlers.
					if (!_tbimage.DownloadImageSuccessed) {
						//动态控制  Image Width
						_tbimage.ImageDownloadSuccessed += (s, e) => {
							var srourceImage = _tbimage.Source;
							BitmapSource source = srourceImage as BitmapSource;
							double imgWidth = source.PixelWidth;
							double imgHeigh = source.PixelHeight;
							// The size is fixed per image. An 800x200 image gives a width of 1480
							// and a height of 370. A 300x200 image passes both tests, so the
							// second wins with 370x246. The progress bar is hidden once the size
							// is set.
							if (imgHeigh < 400) {
								_tbimage.Width = (int)(370.0 / imgHeigh * imgWidth);
								_tbimage.Height = 370;
							}
							if (imgWidth < 400) {
								_tbimage.Width = 370;
								_tbimage.Height = (int)(370.0 / imgWidth * imgHeigh);
							}
							if (imgHeigh >= 400 && imgWidth >= 400) {
								_tbimage.Width = 370;
								_tbimage.Height = 370;
							}
							TBProgressBar.Hide();
						};

						//后去图片时：显示进度条
						_tbimage.ImageDownloadBegin += (s, e) => {
							TBProgressBar.Show();
						};

						//获取图片失败：隐藏进度条
						_tbimage.ImageDownloadFailed += (s, e) => {
							TBMessageToast.Show("图片获取失败！！！！");
							TBProgressBar.Hide();
						};
					}
				}
			}
		}
	}
}
