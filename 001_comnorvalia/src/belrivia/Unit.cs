/*
 * Describes a list entry that carries a picture URL, an optional large image and downloaded image
 * bytes, and tracks where its picture data lives. In Invisible, the store state moves between
 * remote, fetching, local and cached only when a subclass hook reports success. The base hooks log
 * a message and return false, so on their own they never change the state. setImgData stores the
 * thumbnail bytes, and getImage wraps any byte array in a stream.
 */
using System;
using Newtonsoft.Json;
using com.norvalia.communication;
using com.norvalia.common;
using System.IO;
using System.Windows;

namespace com.norvalia.belrivia
{
    public class Unit : PageUnit
    {
        /// <summary>
        /// Readiness values for picReady and bigImgReady. setImgData is what moves picReady to
        /// PIC_READY_LOCAL.
        /// </summary>
        private static int PIC_READY_REMOTE = 0;
        private static int PIC_READY_FETCHING = 1;
        private static int PIC_READY_LOCAL = 2;
        private static int PIC_READY_FAILED = 3;

        /// <summary>
        /// Thumbnail bytes, set by setImgData and returned by getImgData.
        /// </summary>
        internal byte[] m_ImgData;
        internal byte[] m_BigImgData;

        /// <summary>
        /// 条目图片，可选项，在具体的子类定义
        /// </summary>
        [JsonProperty(PropertyName = "imgUrl"), JsonConverter(typeof(ADPixSizeConverter))]
        public string pic="";
        /// <summary>
        /// 限时折扣时，保存原始图片
        /// </summary>
        public string bigImg="";
        /// <summary>
        /// 条目图片下载后本地存储引用的rId，可选项，在具体的子类定义
        /// </summary>

        private int bigImgReady = PIC_READY_REMOTE;
        private int picReady = PIC_READY_REMOTE;
        public int thumbRID = -1;
        /// <summary>
        /// m_storeState takes StoreState values and m_visibleState takes VisbileState values.
        /// InitBlock gives both their starting values.
        /// </summary>
        protected internal int m_storeState;
        protected internal int m_visibleState;


        /// <summary>
        /// Holder for the four store-state constants. An instance only keeps a reference to the
        /// owning Unit.
        /// </summary>
        public class StoreState
        {
            public const int STATE_SS_REMOTE = 0;

            public const int STATE_SS_FETCHING = 1;

            public const int STATE_SS_LOCAL = 2;

            public const int STATE_SS_CACHED = 3;

            private Unit enclosingInstance;

            public StoreState(Unit enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }

            private void InitBlock(Unit enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            public Unit Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }
            }
        }
        public class VisbileState
        {
            /// <summary>
            /// All three visible-state constants are 0, so both Visible and Invisible leave
            /// m_visibleState at 0.
            /// </summary>
            public const int STATE_VS_INIT = 0;

            public const int STATE_VS_BACKGROUND = 0;

            public const int STATE_VS_FORGRAOUD = 0;

            private Unit enclosingInstance;

            public VisbileState(Unit enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }

            private void InitBlock(Unit enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            public Unit Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }
            }
        }

        /// <summary>
        /// Context for an image fetch. type tells whether the fetch is for the thumbnail or the big
        /// image, and context keeps the caller's object.
        /// </summary>
        protected internal class FetchImgContext
        {
            public const int TYPE_THUMBNAIL = 0;
            public const int TYPE_BIGIMAGE = 1;
            internal Object context;
            internal int type;
            public FetchImgContext(Unit enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }

            private void InitBlock(Unit enclosingInstance)
            {
            }
        }

        public Unit()
        {
            InitBlock();
        }

        /// <summary>
        /// This property and the pic field share one value, so a JSON pic_path key and an imgUrl
        /// key both end up in pic. ADPixSizeConverter applies only through imgUrl.
        /// </summary>
        [JsonProperty(PropertyName = "pic_path")]
        public String Pic
        {
            get
            {
                return this.pic;
            }
            set
            {
                // Assigns only on change; an equal value leaves the field as it is.
                if (this.pic != value)
                {
                    this.pic = value;
                }
            }
        }

        private void InitBlock()
        {
            m_storeState = StoreState.STATE_SS_REMOTE;
            m_visibleState = VisbileState.STATE_VS_INIT;
        }
        public virtual byte[] getImgData()
        {
            return m_ImgData;
        }

        /// <summary>
        /// 主动通知条目实体加载条形码图像下载完成，需要调整条目状态
        /// </summary>
        /// <param name="data"></param>
        public virtual void setImgData(byte[] data)
        {
            // A null array clears the stored bytes but leaves picReady at its previous value. A
            // non-null array marks the picture local.
            m_ImgData = data;
            if (m_ImgData != null)
            {
                picReady = PIC_READY_LOCAL;
            }
        }

        /// <summary>
        /// Returns a stream over the given array positioned at 0. It returns null when data is null
        /// or the stream cannot be created. Callers pass whichever bytes they want shown.
        /// </summary>
        public virtual MemoryStream getImage(byte[] data)
        {
            MemoryStream ms = null;

            if (data == null)
            {
                return null;
            }
            byte[] tmp = data;
            try
            {
                if (tmp != null)
                {
                    ms = new MemoryStream(tmp);
                    ms.Seek(0, SeekOrigin.Begin);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                LogMgr.log(0, "ex getImage");
                return null;
            }
            tmp = null;

            return ms;
        }

        public virtual void setStoteState(int state)
        {
            // Writes under a lock on this instance, the same lock getStoreState takes.
            lock (this)
            {
                m_storeState = state;
            }
        }

        public virtual int getStoreState(int state)
        {
            lock (this)
            {
                return m_storeState;
            }
        }

        /// <summary>
        /// Tries one transition based on the current store state. FETCHING becomes REMOTE if
        /// onCancelFetching succeeds, LOCAL becomes CACHED if onStorToCache succeeds, CACHED
        /// becomes LOCAL if onLoadFromCache succeeds, and REMOTE stays as it is. A hook that
        /// returns false leaves the state unchanged.
        /// </summary>
        public virtual void Invisible()
        {
            m_visibleState = 0;
            switch (m_storeState)
            {
                case StoreState.STATE_SS_FETCHING:
                    if (onCancelFetching())
                    {
                        m_storeState = StoreState.STATE_SS_REMOTE;
                    }
                    break;
                case StoreState.STATE_SS_LOCAL:
                    if (onStorToCache())
                    {
                        m_storeState = StoreState.STATE_SS_CACHED;
                    }
                    break;
                case StoreState.STATE_SS_CACHED:
                    if (onLoadFromCache())
                    {
                        m_storeState = StoreState.STATE_SS_LOCAL;
                    }
                    break;
                case StoreState.STATE_SS_REMOTE:
                    break;
                default:
                    break;
            }
        }

        public virtual void Visible()
        {
            m_visibleState = VisbileState.STATE_VS_INIT;
        }

        /// <summary>
        /// Subclasses override these three hooks and return true only when the step succeeded,
        /// because Invisible changes the store state on true.
        /// </summary>
        public virtual Boolean onLoadFromCache()
        {
            //to be implemented in child-class
            LogMgr.log(2, "sub class should implements this");
            return false;
        }

        public virtual Boolean onCancelFetching()
        {
            //to be implemented in child-class
            LogMgr.log(2, "sub class should implements this");
            return false;
        }

        public virtual Boolean onStorToCache()
        {
            //to be implemented in child-class
            LogMgr.log(2, "sub class should implements this");
            return false;
        }
    }
}
