/*
 * Hands out one process-wide MemoryCacheProvider and the IMemoryCache it holds. Instance is
 * created lazily under a double-checked lock. GetMemoryCache creates the cache with default
 * options on its first call and keeps it in _cache for later calls.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace Autodesk.Revit.CloudWorksharing.ModelData.Shares
{
    public class MemoryCacheProvider
    {
        private static readonly object LockObject = new object();

        private IMemoryCache _cache;

        private static MemoryCacheProvider _instance = null;

        public static MemoryCacheProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (LockObject)
                    {
                        if (_instance == null)
                        {
                            _instance = new MemoryCacheProvider();
                        }
                    }
                }
                return _instance;
            }
        }

        public IMemoryCache GetMemoryCache()
        {
            if (_cache == null)
            {
                _cache = new MemoryCache(new MemoryCacheOptions());
            }
            return _cache;
        }
    }
}
