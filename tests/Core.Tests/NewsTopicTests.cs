/*
 * Tests News articles and Topics, which are linked through each article's TopicsIds. Helpers add a
 * topic with a unique GUID name and an article with every field set. The tests check
 * round-tripping and relinking of topics, null topic lists, topic filtering, sorting and paging,
 * lookups by year and by publish date, and that deleting a topic or an article removes its links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Entities;
using Xunit;

namespace Core.Tests
{
    [Collection("Database")]
    public class NewsTopicTests
    {
        static long AddTopic()
        {
            // The GUID name lets the new topic's id be found again with Single, since no other row
            // shares it.
            string name = Guid.NewGuid().ToString("N");
            Topic.Insert(new Topic { Name = name });
            return Topic.GetList().Single(t => t.Name == name).Id;
        }

        static News AddNews(string title, DateTime publishDate, params long[] topics)
        {
            var news = new News { Title = title, PublishDate = publishDate, ShortText = "Short", Text = "Text of " + title, IsFeatured = true, BackgroundImage = "news.jpg", Newslink = "https://news.example.com", TopicsIds = topics.ToList() };
            // News.Insert is expected to set news.Id, which callers use afterwards.
            News.Insert(news);
            return news;
        }

        [Fact]
        public void InsertGetUpdateAndDeleteAnArticleWithItsTopics()
        {
            long first = AddTopic(), second = AddTopic();
            News news = AddNews("Opening", new DateTime(2021, 5, 6, 10, 0, 0), first, second);

            News stored = News.Get(news.Id);
            Assert.Equal(new[] { "Opening", "Short", "Text of Opening", "https://news.example.com" }, new[] { stored.Title, stored.ShortText, stored.Text, stored.Newslink });
            Assert.Equal(new DateTime(2021, 5, 6, 10, 0, 0), stored.PublishDate);
            Assert.True(stored.IsFeatured);
            Assert.Equal("/media/news.jpg", stored.BackgroundImageUrl);
            Assert.Equal(new[] { first, second }, stored.TopicsIds.OrderBy(id => id));

            stored.Title = "Grand opening";
            stored.TopicsIds = new List<long> { second };
            News.Update(stored);
            News updated = News.Get(news.Id);
            Assert.Equal("Grand opening", updated.Title);
            // Update replaces the topic links rather than adding to them, so the first topic has
            // no articles left.
            Assert.Equal(new[] { second }, updated.TopicsIds);
            Assert.Equal(0, News.Count(first));

            News.Delete(news.Id);
            // Deleting the article also removes its topic links.
            Assert.Equal(0, News.Count(second));
            Assert.Empty(new Database().Query<long>("SELECT id FROM news WHERE id = @id;", new { news.Id }));
        }

        [Fact]
        public void AnArticleMayHaveNoTopicListAndAMissingIdGivesNull()
        {
            long topic = AddTopic();
            News news = AddNews("Untagged", new DateTime(2022, 3, 3), topic);
            // Updating with a null TopicsIds clears the article's links, and Get then gives an
            // empty list.
            news.TopicsIds = null;
            News.Update(news);
            News.Insert(new News { Title = "Bare", PublishDate = new DateTime(2022, 3, 4) });

            Assert.Empty(News.Get(news.Id).TopicsIds);
            // GetNextOne gives the article published right after the given date, here the one a
            // day later.
            Assert.Equal("Bare", News.GetNextOne(news.PublishDate).Title);
            Assert.Null(News.Get(-1));
        }

        [Fact]
        public void GetListFiltersByTopicSortsAndPages()
        {
            long topic = AddTopic();
            News old = AddNews("Old", new DateTime(2019, 1, 1), topic), mid = AddNews("Mid", new DateTime(2019, 6, 1), topic), last = AddNews("New", new DateTime(2019, 12, 1), topic);
            AddNews("Other topic", new DateTime(2019, 7, 1), AddTopic());

            // Without desc the list runs oldest first.
            Assert.Equal(new[] { old.Id, mid.Id, last.Id }, News.GetList(topic).Select(n => n.Id));
            Assert.Equal(new[] { last.Id, mid.Id, old.Id }, News.GetList(topic, desc: true).Select(n => n.Id));
            // With desc, skipping the newest and taking one gives Mid.
            Assert.Equal(new[] { mid.Id }, News.GetList(topic, 1, 1, true).Select(n => n.Id));
            Assert.Equal(3, News.Count(topic));
            // Topic 0, as with no topic, covers all articles.
            Assert.Equal(News.Count(), News.GetList().Count);
            Assert.Equal(2, News.GetList(0, 0, 2).Count);
        }

        [Fact]
        public void YearListsNeighboursAndMoreNewsExistFollowPublishDates()
        {
            long topic = AddTopic();
            // Second has no topic and falls late on the last day of 1995, right at the year
            // boundary.
            News first = AddNews("First", new DateTime(1995, 3, 1), topic), second = AddNews("Second", new DateTime(1995, 12, 31, 15, 0, 0));
            News later = AddNews("Later", new DateTime(1996, 1, 1), topic);

            // With topic 0 every 1995 article is listed, newest first; with a topic only that
            // topic's articles are.
            Assert.Equal(new[] { second.Id, first.Id }, News.GetList(1995, 0).Select(n => n.Id));
            Assert.Equal(new[] { first.Id }, News.GetList(1995, topic).Select(n => n.Id));
            // Expected true for 1996 since 1995 articles exist, and false for 1995 since none in
            // the test data is older.
            Assert.True(News.MoreNewsExist(1996));
            Assert.False(News.MoreNewsExist(1995));
            Assert.Equal(second.Id, News.GetPreviousOne(later.PublishDate).Id);
            Assert.Equal(second.Id, News.GetNextOne(first.PublishDate).Id);
            // Nothing is published before the first article, so GetPreviousOne returns null.
            Assert.Null(News.GetPreviousOne(first.PublishDate));
        }

        [Fact]
        public void InsertGetListUpdateAndDeleteTopics()
        {
            long topic = AddTopic(), other = AddTopic();
            News news = AddNews("Tagged", new DateTime(2020, 2, 2), topic);

            Assert.Equal(new[] { topic }, Topic.GetList(news.Id).Select(t => t.Id));
            Assert.Contains(Topic.GetList(), t => t.Id == other);

            Topic.Update(new Topic { Id = topic, Name = "Renamed" });
            Assert.Equal("Renamed", Topic.Get(topic).Name);

            Topic.Delete(topic);
            Assert.Null(Topic.Get(topic));
            // Deleting a topic also removes it from the articles that used it.
            Assert.Empty(Topic.GetList(news.Id));
        }
    }
}
