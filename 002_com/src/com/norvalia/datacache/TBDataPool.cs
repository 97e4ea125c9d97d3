using System.Collections.Generic;

namespace com.norvalia.datacache
{
    /// <summary>
    /// The back pool of a data provider: the items fetched from the server, each at its position
    /// in the server's list, and the last page fetched.
    /// </summary>
    public class TBDataPool
    {
        public List<object> PoolData = new List<object>();
        public int PageSize;
        public int PoolCapacity;
        public Pool_Direction Direction = Pool_Direction.POOL_DOWN;
        public int FetchStartPos;
        public int FetchCount;

        public TBDataPool()
        {
        }

        public TBDataPool(int pageSize, int poolCapacity)
        {
            PageSize = pageSize;
            PoolCapacity = poolCapacity;
        }

        public void SetPageSize(int pageSize)
        {
            PageSize = pageSize;
        }

        public void SetPoolCapacity(int poolCapacity)
        {
            PoolCapacity = poolCapacity;
        }

        public void setPoolData(List<object> data)
        {
            PoolData = data ?? new List<object>();
        }

        public List<object> getPoolData()
        {
            return PoolData;
        }

        public Pool_Direction GetDirection()
        {
            return Direction;
        }

        public void setDirection(Pool_Direction direction)
        {
            Direction = direction;
        }

        public int GetServerStartPos()
        {
            return 0;
        }

        public int GetServerCount()
        {
            return PoolData.Count;
        }

        public int GetStartPos()
        {
            return 0;
        }

        public int GetItemCount()
        {
            return PoolData.Count;
        }

        public int GetFetchStartPos()
        {
            return FetchStartPos;
        }

        public int GetFetchCount()
        {
            return FetchCount;
        }

        /// <summary>
        /// Puts a page at its server position: items already held there are replaced, the rest
        /// appended. A page past the pool's end is a downward load.
        /// </summary>
        public void AddPageIntoPool(int start, List<object> data)
        {
            if (start < 0 || data == null)
            {
                return;
            }
            if (start >= PoolData.Count)
            {
                Direction = Pool_Direction.POOL_DOWN;
            }
            FetchStartPos = start;
            FetchCount = data.Count;
            for (int i = 0; i < data.Count; i++)
            {
                if (start + i < PoolData.Count)
                {
                    PoolData[start + i] = data[i];
                }
                else
                {
                    PoolData.Add(data[i]);
                }
            }
        }
    }
}
