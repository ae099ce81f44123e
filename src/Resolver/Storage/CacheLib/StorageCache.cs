/*
 * Holds values in memory by key for as long as the cache object lives; the constructor takes a
 * logger and accounts but keeps neither. Add keeps the first value stored for a key, while Set
 * replaces it.
 */
using System.Collections.Generic;
using Common.Internal;
using Common.IxtelinCentral.Accounts;

namespace Resolver.Storage.CacheLib
{
    /// <summary>
    /// Keeps stored items in memory by key.
    /// </summary>
    public class StorageCache<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();

        public StorageCache(ITextLogger logger, IAccounts accounts)
        {
        }

        public void Add(TKey key, TValue value)
        {
            // A repeat Add for the same key is ignored rather than throwing.
            if (!_cache.ContainsKey(key))
            {
                _cache.Add(key, value);
            }
        }

        public void Set(TKey key, TValue value)
        {
            _cache[key] = value;
        }

        public bool Get(TKey key, out TValue value)
        {
            return _cache.TryGetValue(key, out value);
        }

        public void Delete(TKey key)
        {
            _cache.Remove(key);
        }
    }
}
