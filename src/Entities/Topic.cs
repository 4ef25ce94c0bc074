/*
 * Maps rows of the topics table to Topic objects and offers static read, insert, update and delete
 * methods. Each method opens its own Database in a using block, runs one SQL statement on TbName
 * with values passed as parameters, and disposes it before returning.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Entities
{
    public class Topic
    {
        /// <summary>
        /// Spliced into every SQL string in this class, so changing it retargets all queries.
        /// </summary>
        private static string TbName = "topics";

        [Column("id")]
        public long Id { get; set; }

        [Column("name")]
        public string Name { get; set; }

        /*data functions*/

        public static List<Topic> GetList(long newsId = 0)
        {
            List<Topic> topics;
            using (var db = new Database())
            {
                // With newsId 0 the WHERE clause is empty and every topic is returned; with newsId
                // 5, only topics linked to news 5 through news_topics are returned.
                topics = db.Query<Topic>($"SELECT * FROM {TbName} {(newsId != 0 ? "WHERE id IN (SELECT topic_id FROM news_topics WHERE news_id = @newsId)" : "")};", new { newsId }).ToList();
            }
            return topics;
        }

        public static Topic Get(long id)
        {
            Topic topic;
            using (var db = new Database())
            {
                // FirstOrDefault yields null when no row has this id.
                topic = db.Query<Topic>($"SELECT * FROM {TbName} WHERE id = @id;", new { id }).FirstOrDefault();
            }
            return topic;
        }

        public static void Insert(Topic topic)
        {
            using (var db = new Database())
            {
                // Only Name is sent, so the passed topic's Id is ignored and not set afterward.
                db.Execute($"INSERT INTO {TbName}(name) VALUES(@name);", new { topic.Name });
            }
        }

        public static void Update(Topic topic)
        {
            using (var db = new Database())
            {
                db.Execute($"UPDATE {TbName} SET name = @name WHERE id = @id;", new { topic.Name, topic.Id });
            }
        }

        public static void Delete(long id)
        {
            using (var db = new Database())
            {
                db.Execute($"DELETE FROM {TbName} WHERE id = @id;", new { id });
            }
        }
    }
}
