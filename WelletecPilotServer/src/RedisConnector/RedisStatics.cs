namespace Welletec.Pilot.RedisConnector
{
    public static class RedisStatics
    {
        /// <summary>
        /// The Redis connection string the configuration stores for the given one ("host:port[,options]").
        /// </summary>
        public static string GetRedisConnectionString(string connectionString)
        {
            return connectionString.Trim();
        }
    }
}
