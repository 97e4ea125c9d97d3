/*
 * Holds one advertisement read from JSON, plus two bindable image properties that raise
 * PropertyChanged for the UI. Newtonsoft.Json fills the string fields under the names in their
 * JsonProperty attributes. ExcludeFromSerialization leaves ImageSource and M_image out of Polenter
 * serialization. fetchImgThumbnail turns AdverPicUrl into ImageSource, and showThumbnailImg stores
 * the bitmap taken from a TBImage in M_image.
 */
using Newtonsoft.Json;
using System.Windows.Media;
using System.IO;
using System;
using System.ComponentModel;
using Polenter.Serialization;
using com.norvalia.common;
using com.norvalia.communication;

namespace com.norvalia.belrivia
{
    public class AdvertiseItem : INotifyPropertyChanged
    {


        private Uri imageSource;

        [ExcludeFromSerialization]
        public Uri ImageSource
        {
            get { return imageSource; }
            set 
            {
                // Uri overloads ==, so assigning an equal address raises no change event.
                if (imageSource != value)
                {
                    imageSource = value;
                    OnPropertyChanged("ImageSource");
                }
            }
        }

        private System.Windows.Media.Imaging.BitmapImage m_image;

        [ExcludeFromSerialization]
        public System.Windows.Media.Imaging.BitmapImage M_image
        {
            get
            {
                return m_image;
            }
            set
            {
                if (m_image != value)
                {
                    m_image = value;
                    OnPropertyChanged("M_image");
                }
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //========================================================

        public AdvertiseItem()
        {
            // Every string starts as an empty string rather than null.
            Reset();
        }


        //========================================================
        [JsonProperty(PropertyName = "name")]
        [JsonConverter(typeof(HtmlConverter))]
        public string AdvertiseName {
            get;
            set;
        }
        [JsonProperty(PropertyName = "url")]
        public string AdvertiseUrl {
            get;
            set;
        }
        [JsonProperty(PropertyName = "type")]
        public string AdverType {
            get;
            set;
        }
        [JsonProperty(PropertyName = "picUrl")]
        public string AdverPicUrl {
            get;
            set;
        }
        [JsonProperty(PropertyName = "areaCode")]
        public string AdverAreaCode {
            get;
            set;
        }
        [JsonProperty(PropertyName = "keyword")]
        public string AdverKeyWord {
            get;
            set;
        }
        [JsonProperty(PropertyName = "startDate")]
        public string AdverStartTime {
            get;
            set;
        }
        [JsonProperty(PropertyName = "endDate")]
        public string AdverEndTime {
            get;
            set;
        }
        [JsonProperty(PropertyName = "weight")]
        public string AdverWeight {
            get;
            set;
        }
        [JsonProperty(PropertyName = "id")]
        public string AdverId {
            get;
            set;
        }
        [JsonProperty(PropertyName = "pid")]
        public string AdverPid {
            get;
            set;
        }
        [JsonProperty(PropertyName = "categoryKeyword")]
        public string AdverCategoryKeyword {
            get;
            set;
        }


        protected internal class FetchImgContext {
            public const int TYPE_THUMBNAIL = 0;
            public object context;
            public int type;
        }
	     

        //------------------------------
        public Stream fetchImgThumbnail(Stream defaultImage = null, object context = null) {
            // AdverPicUrl must be an absolute URI: an empty or relative value makes the Uri
            // constructor throw UriFormatException. defaultImage is returned unchanged and never
            // read.
            ImageSource = new Uri(AdverPicUrl, UriKind.Absolute);
            return defaultImage;
        }


        public void showThumbnailImg(TBImage imgSource) 
        {
            try
            {
                // Any failure from GetImage, including a null imgSource, is caught and logged, and
                // M_image keeps its previous bitmap.
                this.M_image = imgSource.GetImage();
            }
            catch (Exception)
            {
                LogMgr.log(LogLevel.ERROR, "error");
            }
        }

        //----------------------------
        public void Reset() {
            // Clears every JSON field to an empty string and ImageSource to null. Clearing
            // ImageSource raises a change event if an address was set. M_image keeps its current
            // bitmap.
            AdvertiseName = "";
            AdvertiseUrl = "";
            AdverType = "";
            AdverPicUrl = "";
            AdverAreaCode = "";
            AdverKeyWord = "";
            AdverStartTime = "";
            AdverEndTime = "";
            AdverWeight = "";
            AdverId = "";
            AdverPid = "";
            AdverCategoryKeyword = "";

            this.ImageSource = null;
        }
    }
}
