using System.Data.Common;
using Core;
using MySqlConnector;
using Xunit;

// The tests share one database, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Core.Tests
{
    /// <summary>
    /// The caller's start, done once: the ADO.NET provider of the connection string is registered
    /// and the entities' column mappers are set.
    /// </summary>
    public class DatabaseFixture
    {
        public DatabaseFixture()
        {
            DbProviderFactories.RegisterFactory("MySqlConnector", MySqlConnectorFactory.Instance);
            TypeMapper.Initialize("Core.Entities");
        }
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<DatabaseFixture>
    {
    }
}
