/*
 * Holds the enums for the data-cache layer: cache kind, pool direction, storage strategy and
 * data-provider state. The alias names at the end of each enum share values with the earlier
 * names.
 */
namespace com.norvalia.datacache
{
    public enum DataCacheType
    {
        INVALID = -1,
        //持久性缓存
        PERSIST_FILE = 0,
        //临时性缓存
        TEMP_FILE = 1,

        // 同义名
        CACHE_INVALID = INVALID,
        DCT_NONE_CACHE = INVALID,
        CT_END = INVALID,
        /// <summary>
        /// DCT_ALL, BOTH and the memory-plus-flash name all equal PERSIST_FILE, so they select only
        /// that one cache kind.
        /// </summary>
        DCT_ALL = PERSIST_FILE,
        BOTH = PERSIST_FILE,
        DATACACHE_MemorycacheAndFlashstorage = PERSIST_FILE,
        /// <summary>
        /// MEM_CACHE equals TEMP_FILE (1).
        /// </summary>
        MEM_CACHE = TEMP_FILE
    }

    public enum Pool_Direction 
    {
        POOL_UP = 0,//上溯
        POOL_DOWN = 1,//下拉
        POOL_UNKNOWN = 2,
        /// <summary>
        /// PD_FORWARD equals POOL_DOWN, and TB_POOL_BOTH equals POOL_UNKNOWN (2).
        /// </summary>
        PD_FORWARD = POOL_DOWN,
        TB_POOL_BOTH = POOL_UNKNOWN
    }

    public enum Store_Strategy
    {
        DP_SS_PERSIST = 0,//持久化存储
        DP_SS_MEM = 1//内存存储
    }

    public enum TBDPState
    {
        DPS_INIT = 0,//初始化
        DPS_PREPARING = 1, //准备中
        DPS_PREPARED = 2,//准备完毕
        DPS_MORE_PREPARING = 3,//更多数据准备中
        DPS_FAILED = 4,//失败
        /// <summary>
        /// DP_LOADING and DPS_BUSY both equal DPS_PREPARING (1).
        /// </summary>
        DP_LOADING = DPS_PREPARING,
        DPS_BUSY = DPS_PREPARING
    }
}
