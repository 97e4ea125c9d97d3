/*
 * Shows a score as a row of five star images plus a title and a description line. Score, Title and
 * Description are dependency properties whose metadata registers no change callback, so the
 * control reads them only in its Loaded handler. That handler picks a full, half or empty image
 * path for each of image_star1 to image_star5 in half-point bands, then copies Title and
 * Description into the two text blocks. The description text is not derived from Score, so a
 * caller must set both to keep them in step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
namespace DorviNix.MisaTo.MoControls.ViewContorls
{
    public partial class ScoreToStarControl : UserControl
    {
        /// <summary>
        /// 分数
        /// </summary>
        public static readonly DependencyProperty ScoreProperty =
           DependencyProperty.Register("Score", typeof(double), typeof(ScoreToStarControl), new PropertyMetadata(5.0, null));

        /// <summary>
        /// 标题
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
           DependencyProperty.Register("Title", typeof(string), typeof(ScoreToStarControl), new PropertyMetadata("这是你的标题：", null));

        /// <summary>
        /// 描述
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
           DependencyProperty.Register("Description", typeof(string), typeof(ScoreToStarControl), new PropertyMetadata("5.0分", null));

        /// <summary>
        /// 完全亮的星星
        /// </summary>
        const string _star1 = "/MisaTo/Images/DetailView/Detail_Star1.png";
        /// <summary>
        /// 半亮的星星
        /// </summary>
        const string _star2 = "/MisaTo/Images/DetailView/Detail_Star3.png";
        /// <summary>
        /// 完全不亮的星星
        /// </summary>
        const string _star3 = "/MisaTo/Images/DetailView/Detail_Star2.png";


        /// <summary>
        /// 分数
        /// </summary>
        public double Score
        {
            // Returns the dependency property value, which defaults to 5.0 when nothing was set or
            // bound, so an unconfigured control shows five full stars.
            get { return (double)this.GetValue(ScoreProperty); }
            set { this.SetValue(ScoreProperty, value); }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return (string)this.GetValue(DescriptionProperty); }
            set { this.SetValue(DescriptionProperty, value); }
        }


        public ScoreToStarControl()
        {
            InitializeComponent();
            // Images and texts are filled only in this handler, so a Score, Title or Description
            // assigned after loading is not shown until Loaded runs again.
            this.Loaded += new RoutedEventHandler(ScoreToStarControl_Loaded);
        }

        /// <summary>
        /// Maps Score to the five images in half-point bands. In each band the lower bound is
        /// inclusive and the upper bound exclusive, so a value on a boundary takes the higher band.
        /// For example, 4.5 gives four full stars and a half one, and 4.49 gives four full and one
        /// empty.
        /// </summary>
        void ScoreToStarControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a value of exactly 5 gives five full stars. The later branches cover the range
            // from 0.5 up to just under 5.
            if (this.Score == 5)
            {
                // The chained assignment gives all five images one shared BitmapImage instance.
                this.image_star1.Source = this.image_star2.Source = this.image_star3.Source = this.image_star4.Source = this.image_star5.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
            }
            else if (this.Score >= 4.5 && this.Score < 5)
            {
                this.image_star1.Source = this.image_star2.Source = this.image_star3.Source = this.image_star4.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star2, UriKind.Relative));
            }
            else if (this.Score >= 4 && this.Score < 4.5)
            {
                this.image_star1.Source = this.image_star2.Source = this.image_star3.Source = this.image_star4.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            else if (this.Score >= 3.5 && this.Score < 4)
            {
                // Example: a Score of 3.7 matches this band. Stars 1 to 3 get _star1, star 4 gets
                // _star2 and star 5 gets _star3.
                this.image_star1.Source = this.image_star2.Source = this.image_star3.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star4.Source = new BitmapImage(new Uri(_star2, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            else if (this.Score >= 3 && this.Score < 3.5)
            {
                this.image_star1.Source = this.image_star2.Source = this.image_star3.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star4.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            else if (this.Score >= 2.5 && this.Score < 3)
            {
                this.image_star1.Source = this.image_star2.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star3.Source = new BitmapImage(new Uri(_star2, UriKind.Relative));
                this.image_star4.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            else if (this.Score >= 2 && this.Score < 2.5)
            {
                this.image_star1.Source = this.image_star2.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star3.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star4.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));

            }
            else if (this.Score >= 1.5 && this.Score < 2)
            {
                this.image_star1.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star2.Source = new BitmapImage(new Uri(_star2, UriKind.Relative));
                this.image_star3.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star4.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            else if (this.Score >= 1 && this.Score < 1.5)
            {
                // A score of exactly 1 lands in this band, because this test runs before the next
                // band's inclusive upper bound of 1. So 1 shows one full star, not a half star.
                this.image_star1.Source = new BitmapImage(new Uri(_star1, UriKind.Relative));
                this.image_star2.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star3.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star4.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            else if (this.Score >= 0.5 && this.Score <= 1)
            {
                // Reached in practice only for 0.5 up to but not including 1, giving one _star2
                // image and four _star3 images.
                this.image_star1.Source = new BitmapImage(new Uri(_star2, UriKind.Relative));
                this.image_star2.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star3.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star4.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
                this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            else
            {
                // Any Score not matched above shows five _star3 images. This includes values under
                // 0.5, negative values, values above 5 and NaN, since every comparison with NaN is
                // false.
                this.image_star1.Source = this.image_star2.Source = this.image_star3.Source = this.image_star4.Source = this.image_star5.Source = new BitmapImage(new Uri(_star3, UriKind.Relative));
            }
            // The score text is Description exactly as set; nothing here formats Score into it.
            this.textBlock_score.Text = this.Description;
            this.textBlock_title.Text = this.Title;
        }

    }
}
