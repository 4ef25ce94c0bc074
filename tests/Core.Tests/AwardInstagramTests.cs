/*
 * Exercises the Award and Instagram entities against the shared test database. Each test writes
 * rows through the entity's static methods, then reads them back to check ordering, paging, column
 * round-trips and deletion. Award counts are measured against a starting count because other tests
 * leave rows behind. The Instagram tests rely on BulkInsert and DeleteAll clearing the whole
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Entities;
using Xunit;

namespace Core.Tests
{
    /// <summary>
    /// Joins the Database collection, so DatabaseFixture registers the provider and column mappers
    /// before any query here runs.
    /// </summary>
    [Collection("Database")]
    public class AwardInstagramTests
    {
        [Fact]
        public void InsertGetUpdateCountAndDeleteAwards()
        {
            int before = Award.Count();
            Award.Insert(new Award { Title = "Best chef", Paragraph = "2024", Image = "cup.png", ImageOriginalName = "Cup.png" });
            Award.Insert(new Award { Title = "Best venue", Paragraph = "2025", Image = "star.png" });
            // GetList with no arguments is expected newest first, so the second insert comes ahead
            // of the first.
            List<Award> newestFirst = Award.GetList();

            Assert.Equal(before + 2, Award.Count());
            Assert.Equal(before + 2, newestFirst.Count);
            Assert.Equal(new[] { "Best venue", "Best chef" }, newestFirst.Take(2).Select(a => a.Title));
            // A one-row page that skips one row of the newest-first order lands on "Best chef".
            Assert.Equal(new[] { "Best chef" }, Award.GetList(1, 1).Select(a => a.Title));
            Award award = Award.Get(newestFirst[1].Id);
            // ImageUrl is expected to be the stored Image name under /media/.
            Assert.Equal(new[] { "2024", "Cup.png", "/media/cup.png" }, new[] { award.Paragraph, award.ImageOriginalName, award.ImageUrl });

            award.Title = "Best chef of the year";
            Award.Update(award);
            Assert.Equal("Best chef of the year", Award.Get(award.Id).Title);

            Award.Delete(award.Id);
            Assert.Null(Award.Get(award.Id));
            // Only one of the two inserted awards is deleted, so the count ends one above the
            // start.
            Assert.Equal(before + 1, Award.Count());
        }

        [Fact]
        public void InsertGetListAndDeleteAllPosts()
        {
            Instagram.Insert(new Instagram { Link = "https://instagram.example/p/1", Caption = "Dinner", Text = "Tonight", ImgLink = "1.jpg", IsVideo = true });

            Instagram post = Instagram.GetList().Last();
            Assert.Equal(new[] { "https://instagram.example/p/1", "Dinner", "Tonight", "1.jpg" }, new[] { post.Link, post.Caption, post.Text, post.ImgLink });
            Assert.True(post.IsVideo);
            Assert.Equal("Dinner", Instagram.Get(post.Id).Caption);

            // DeleteAll empties the table, as the next assertion checks.
            Instagram.DeleteAll();
            Assert.Empty(Instagram.GetList());
        }

        [Fact]
        public void BulkInsertReplacesTheTableWithEveryPostQuotedAsWritten()
        {
            // The stale row shows that BulkInsert replaces the table instead of appending to it.
            Instagram.Insert(new Instagram { Link = "stale" });
            // Apostrophes in Text and Caption check that values are quoted as written; post 0 has
            // a null Caption and odd indexes are videos.
            var photos = Enumerable.Range(0, 250).Select(i => new Instagram { Link = "p/" + i, ImgLink = i + ".jpg", Text = "it's #" + i, Caption = i == 0 ? null : "c'" + i, IsVideo = i % 2 == 1 }).ToList();

            Instagram.BulkInsert(photos);

            List<Instagram> stored = Instagram.GetList();
            // Stored rows are expected in input order, with the stale row gone.
            Assert.Equal(photos.Select(p => p.Link), stored.Select(p => p.Link));
            Assert.Equal(photos.Select(p => p.IsVideo), stored.Select(p => p.IsVideo));
            Assert.Equal("it's #249", stored[249].Text);
            Assert.Equal("c'100", stored[100].Caption);
            // A null Caption is expected to come back as an empty string.
            Assert.Equal("", stored[0].Caption);

            // Even an empty list clears the table.
            Instagram.BulkInsert(new List<Instagram>());
            Assert.Empty(Instagram.GetList());
        }
    }
}
