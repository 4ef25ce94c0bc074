/*
 * Checks the Database wrapper and the column mapping that TypeMapper sets up. Tests write through
 * Execute and read back through Query, including the overload whose out value reports the row
 * count as if there were no LIMIT. They also cover an awaited ExecuteAsync, and the
 * ColumnAttributeTypeMapper and FallBackTypeMapper that decide which property a result column
 * fills.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Core.Entities;
using Dapper;
using Xunit;

namespace Core.Tests
{
    [Collection("Database")]
    public class DatabaseTests
    {
        [Fact]
        public void ExecuteAndQueryReachTheConfiguredDatabase()
        {
            // A fresh GUID tag keeps this test's rows apart from those left in the shared table by
            // others.
            string tag = Guid.NewGuid().ToString("N");
            // Execute returns the affected row count: two rows for two VALUES groups.
            Assert.Equal(2, new Database().Execute("INSERT INTO topics(name) VALUES(@a), (@b);", new { a = tag + " one", b = tag + " two" }));

            var names = new Database().Query<string>("SELECT name FROM topics WHERE name LIKE @p ORDER BY id;", new { p = tag + "%" });

            Assert.Equal(new[] { tag + " one", tag + " two" }, names);
        }

        [Fact]
        public void QueryWithTotalsGivesThePageAndTheCountOfAllRows()
        {
            string title = Guid.NewGuid().ToString("N");
            new Database().Execute("INSERT INTO awards(title) VALUES(@title), (@title), (@title);", new { title });

            // With SQL_CALC_FOUND_ROWS and LIMIT 1 the page holds one row, while totals counts all
            // three matches.
            var page = new Database().Query<Award>("SELECT SQL_CALC_FOUND_ROWS * FROM awards WHERE title = @title LIMIT 1;", new { title }, out long totals);

            Assert.Single(page);
            Assert.Equal(3, totals);
        }

        [Fact]
        public async Task ExecuteAsyncKeepsTheConnectionUntilTheStatementHasRun()
        {
            new Database().Execute("INSERT INTO topics(name) VALUES('Before');", new { });
            long id = new Database().Query<long>("SELECT MAX(id) FROM topics;", new { }).Single();

            // The sleep delays the update, so a result of one changed row shows the awaited call
            // completed only after the statement ran.
            int changed = await new Database().ExecuteAsync("DO SLEEP(0.5); UPDATE topics SET name = 'Slow' WHERE id = @id;", new { id });

            Assert.Equal(1, changed);
            Assert.Equal("Slow", Topic.Get(id).Name);
        }

        [Fact]
        public void ColumnsMapByTheirColumnAttributeElseByPropertyName()
        {
            Assert.IsType<ColumnAttributeTypeMapper<Branch>>(SqlMapper.GetTypeMap(typeof(Branch)));

            // short_address is mapped through the property's column attribute, Address and BrandId
            // by property name, and the unknown column is ignored.
            var branch = new Database().Query<Branch>("SELECT 'Short' AS short_address, 'Long' AS Address, 7 AS BrandId, 'x' AS unknown;", new { }).Single();

            Assert.Equal("Short", branch.ShortAddress);
            Assert.Equal("Long", branch.Address);
            Assert.Equal(7, branch.BrandId);
        }

        [Fact]
        public void FallBackTypeMapperAsksItsMappersInOrder()
        {
            var shortAddress = typeof(Branch).GetProperty("ShortAddress");
            var address = typeof(Branch).GetProperty("Address");
            // The three mappers are asked in order: the first throws for "broken", the second
            // knows only "a", and the third answers every column.
            var mapper = new FallBackTypeMapper(new SqlMapper.ITypeMap[]
            {
                new CustomPropertyTypeMap(typeof(Branch), (type, column) => column == "broken" ? throw new System.NotImplementedException() : null),
                new CustomPropertyTypeMap(typeof(Branch), (type, column) => column == "a" ? shortAddress : null),
                new CustomPropertyTypeMap(typeof(Branch), (type, column) => address),
            });

            Assert.Equal(shortAddress, mapper.GetMember("a").Property);
            Assert.Equal(address, mapper.GetMember("b").Property);
            // A mapper that throws is passed over, and the next one answers.
            Assert.Equal(address, mapper.GetMember("broken").Property);
        }
    }
}
