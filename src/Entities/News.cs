/*
 * Maps the news table and its topic links in news_topics, running each query through Dapper on a
 * new Database. Writes follow a fixed order: Insert stores the row and sets news.Id, then
 * InsertNewsTopicsConnection adds one news_topics row per topic id. Update deletes the old links
 * in the same batch as the row update and then reinserts them, so TopicsIds replaces the whole
 * topic set. The list, count and neighbor readers filter or sort by publish_date, and Get is the
 * only reader that fills TopicsIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Configuration;
using Dapper;

namespace Core.Entities
{
    public class News
    {
        [Column("id")]
        public long Id { get; set; }

        [Column("background_image")]
        public string BackgroundImage { get; set; }

        [Column("background_original_name")]
        public string BackgroundOriginalName { get; set; }

        [Column("title")]
        public string Title { get; set; }


        [Column("publish_date")]
        public DateTime PublishDate { get; set; }

        [Column("short_text")]
        public string ShortText { get; set; }

        [Column("text")]
        public string Text { get; set; }

        [Column("is_featured")]
        public bool IsFeatured { get; set; }

        /// <summary>
        /// Not a column: Get fills it from news_topics, and Insert and Update write it back. After
        /// Update, null or empty leaves the item with no topics.
        /// </summary>
        public List<long> TopicsIds { get; set; }

        [Column("news_link")]
        public string Newslink { get; set; }

        /// <summary>
        /// Concatenates the MediaUrl setting and the stored file name with no separator added.
        /// </summary>
        public string BackgroundImageUrl => ConfigurationManager.AppSettings["MediaUrl"] + BackgroundImage;
        

        static string TbName = "news";

        /// <summary>
        /// A topicId of 0 skips the topic filter. Rows are sorted by publish_date ascending unless
        /// desc is set. Since ORDER BY is always present, paging only appends OFFSET/FETCH; for
        /// example, offset 0 and limit 6 return the first six. A limit of 0 returns every row and
        /// ignores offset.
        /// </summary>
        public static List<News> GetList(long topicId = 0, int offset = 0, int limit = 0, bool desc = false)
        {
            using (var db = new Database())
            {
                if (topicId == 0)
                {
                    return db.Query<News>($"SELECT * FROM {TbName} ORDER BY publish_date {(desc ? "DESC" : "")} {(limit != 0 ? "OFFSET @offset ROWS FETCH NEXT @limit ROWS ONLY" : "")};", new { limit, offset }).ToList();
                }
                return db.Query<News>($"SELECT * FROM {TbName} WHERE id IN (SELECT news_id FROM news_topics WHERE topic_id = @topicId) ORDER BY publish_date {(desc ? "DESC" : "")} {(limit != 0 ? "OFFSET @offset ROWS FETCH NEXT @limit ROWS ONLY" : "")};", new { topicId, offset, limit }).ToList();
            }
        }
        /// <summary>
        /// Year filter from Jan 1 00:00 through Dec 31 23:59:59 of the given year, newest first. A
        /// topicId of 0 skips the topic filter.
        /// </summary>
        public static List<News> GetList(int year, long topicId)
        {
            var startDate = new DateTime(year, 1, 1);
            var finishDate = new DateTime(year, 12, 31, 23, 59, 59);
            using (var db = new Database())
            {
                return db.Query<News>($"SELECT * FROM {TbName} WHERE publish_date BETWEEN @startDate AND @finishDate {(topicId != 0 ? "AND id IN (SELECT news_id FROM news_topics WHERE topic_id = @topicId)" : "")} ORDER BY publish_date DESC;", new { startDate, finishDate, topicId }).ToList();
            }
        }

        /// <summary>
        /// Reads the row on one connection and its topic ids on a second. When no row has the id it
        /// returns null before running the second query.
        /// </summary>
        public static News Get(long id)
        {
            News news;
            using (var db = new Database())
            {
                news = db.Query<News>($"SELECT * FROM {TbName} WHERE id = @id;", new { id }).FirstOrDefault();
            }
            if (news == null)
                return null;
            using (var db = new Database())
            {
                news.TopicsIds = db.Query<long>($"SELECT topic_id FROM news_topics WHERE news_id = @id;", new { id }).ToList();
            }
            return news;
        }

        /// <summary>
        /// Adds one news_topics row per topic id in a single INSERT, with the news id as a
        /// parameter and each topic id written into the SQL as a number. Null or empty TopicsIds
        /// writes nothing. It needs news.Id already set and does not remove existing links, so
        /// Update clears them first.
        /// </summary>
        public static void InsertNewsTopicsConnection(News news)
        {
            using (var db = new Database())
            {
                if (news.TopicsIds?.Count > 0)
                {
                    StringBuilder sbInsert = new StringBuilder();

                    sbInsert.Append("INSERT INTO news_topics(news_id, topic_id) VALUES");
                    foreach (var topicId in news.TopicsIds)
                        sbInsert.Append($"(@newsId, {topicId}), ");
                    // Drops the trailing ", " after the last tuple before the semicolon.
                    sbInsert.Remove(sbInsert.Length - 2, 2);
                    sbInsert.Append(";");
                    db.Execute(sbInsert.ToString(), new { newsId = news.Id });
                }
            }
        }

        /// <summary>
        /// The new id from SCOPE_IDENTITY() is stored in news.Id before the topic links are
        /// written, because InsertNewsTopicsConnection reads news.Id.
        /// </summary>
        public static void Insert(News news)
        {
            using (var db = new Database())
            {
                var id = db.Query<long>($@"INSERT INTO {TbName}(background_image, background_original_name, title, publish_date, text, is_featured, short_text,news_link) 
                    VALUES(@backgImg, @backgOrig, @title, @pubDate, @text, @featured, @shortText,@news_link);SELECT SCOPE_IDENTITY();",
                        new { backgImg = news.BackgroundImage, backgOrig = news.BackgroundOriginalName, title = news.Title, text = news.Text, featured = news.IsFeatured, shortText = news.ShortText, pubDate = news.PublishDate,news_link=news.Newslink}).FirstOrDefault();
                news.Id = id;
            }

            InsertNewsTopicsConnection(news);
        }

        /// <summary>
        /// Writes every column except id from the object. The news_topics DELETE runs in the same
        /// batch as the UPDATE, and the new links are added afterward on another connection. A
        /// failure between the two leaves the item with no topics.
        /// </summary>
        public static void Update(News news)
        {
            using (var db = new Database())
            {
                db.Execute($@"UPDATE {TbName} SET
                    background_image = @backgImg, 
                    background_original_name = @backgOrig, 
                    title = @title, 
                    text = @text, 
                    is_featured = @featured, 
                    short_text = @shortText,
                    news_link =@news_link,
                    publish_date = @pubDate WHERE id = @id;DELETE FROM news_topics WHERE news_id = @id;", new { backgImg = news.BackgroundImage, backgOrig = news.BackgroundOriginalName, title = news.Title, text = news.Text, featured = news.IsFeatured, shortText = news.ShortText, pubDate = news.PublishDate, id = news.Id,news_link=news.Newslink });
            }

            InsertNewsTopicsConnection(news);
        }

        /// <summary>
        /// Removes the topic links before the news row, in one batch.
        /// </summary>
        public static void Delete(long id)
        {
            using (var db = new Database())
            {
                db.Execute($"DELETE FROM news_topics WHERE news_id = @id;DELETE FROM {TbName} WHERE id = @id;", new { id });
            }
        }

        /// <summary>
        /// Uses the same topic filter as GetList without paging, giving the total that a paged list
        /// draws from.
        /// </summary>
        public static int Count(long topicId = 0)
        {
            using (var db = new Database())
            {
                if (topicId == 0)
                    return db.Query<int>($"SELECT COUNT(*) FROM {TbName};", new { }).FirstOrDefault();
                return db.Query<int>($"SELECT COUNT(*) FROM {TbName} WHERE id IN (SELECT news_id FROM news_topics WHERE topic_id = @topicId);", new { topicId }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Checks only the single year before currentYear: a currentYear of Y covers Jan 1 through
        /// Dec 31 23:59:59 of Y-1. It does not tell whether any older item exists.
        /// </summary>
        public static bool MoreNewsExist(int currentYear)
        {
            var startDate = new DateTime(currentYear - 1, 1, 1);
            var finishDate = new DateTime(currentYear - 1, 12, 31, 23, 59, 59);
            using (var db = new Database())
            {
                return db.Query<long>($"SELECT COUNT(*) FROM {TbName} WHERE publish_date BETWEEN @startDate AND @finishDate;", new { startDate, finishDate }).FirstOrDefault() != 0;
            }
        }

        /// <summary>
        /// Returns the nearest item strictly before publishDate, or null when there is none. Items
        /// with exactly the same publish_date are skipped both here and in GetNextOne.
        /// </summary>
        public static News GetPreviousOne(DateTime publishDate)
        {
            using(var db = new Database())
            {
                return db.Query<News>($"SELECT * FROM {TbName} WHERE publish_date < @publishDate ORDER BY publish_date DESC OFFSET 0 ROWS FETCH NEXT 1 ROW ONLY;", new { publishDate }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the nearest item strictly after publishDate, or null when there is none.
        /// </summary>
        public static News GetNextOne(DateTime publishDate)
        {
            using(var db = new Database())
            {
                return db.Query<News>($"SELECT * FROM {TbName} WHERE publish_date > @publishDate ORDER BY publish_date ASC OFFSET 0 ROWS FETCH NEXT 1 ROW ONLY;", new { publishDate }).FirstOrDefault();
            }
        }

    }
}
