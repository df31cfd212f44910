namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// An specification of which data source(s) should be used when
    /// fetching data. The default value is <see cref="ReadCacheOrNetwork"/>.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Indicates that only the cache should be checked, and if the requested
        /// data is not present, a network fetch should be started and its results
        /// returned.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Indicates that only the network should be queried. This value is only
        /// useful when requesting data that is always available from the cache.
        /// </summary>
        ReadNetworkOnly = 1
    }
}
