/*
 * Keeps Instagram posts in the instagram table, one row per post with its link, caption, text,
 * image link and a video flag. BulkInsert replaces the whole table in one batch, and Insert and
 * DeleteAll offer the same two steps separately. GetList returns the rows in id order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;

namespace Core.Entities
{
    public class Instagram
    {
        [Column("id")]
        public long Id { get; set; }

        [Column("link")]
        public string Link { get; set; }

        [Column("caption")]
        public string Caption { get; set; }

        [Column("text")]
        public string Text { get; set; }

        [Column("img_link")]
        public string ImgLink { get; set; }

        [Column("is_video")]
        public bool IsVideo { get; set; }

        public static List<Instagram> GetList()
        {
            using (var db = new Database())
            {
                return db.Query<Instagram>("SELECT * FROM instagram ORDER BY id ASC;", new { }).ToList();
            }
        }

        public static Instagram Get(long id)
        {
            using (var db = new Database())
            {
                return db.Query<Instagram>("SELECT * FROM instagram WHERE id = @id;", new { id }).FirstOrDefault();
            }
        }

        public static void DeleteAll()
        {
            using (var db = new Database())
            {
                db.Execute("DELETE FROM instagram;", new { });
            }
        }

        public static void Insert(Instagram photo)
        {
            using (var db = new Database())
            {
                db.Execute("INSERT INTO instagram(link, caption, text, img_link, is_video) VALUES(@link, @caption, @text, @imgLink, @isVideo);", 
                    new { link = photo.Link, caption = photo.Caption, text = photo.Text, imgLink = photo.ImgLink, isVideo = photo.IsVideo });
            }
        }
        /// <summary>
        /// Builds literal SQL and starts a new INSERT statement every 100 rows, which keeps each
        /// VALUES list well under SQL Server's 1000-row limit; for example, 250 photos give
        /// statements of 100, 100 and 50 rows. Before each new statement, the trailing ", " of the
        /// previous one is replaced by ";". The DELETE and all inserts go in one Execute, so an
        /// empty list only clears the table.
        /// </summary>
        public static void BulkInsert(List<Instagram> photos)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            for (int i = 0; i < photos.Count; i++)
            {
                if (i % 100 == 0)
                {
                    if (i != 0)
                    {
                        str.Remove(str.Length - 2, 2);
                        str.Append(";");
                    }
                    str.Append("INSERT INTO instagram(link, img_link, text, caption, is_video) VALUES");
                }
                // Each text value is wrapped as N'...' after Escape, and IsVideo is written as 1
                // or 0.
                str.Append($"(N'{Escape(photos[i].Link)}', N'{Escape(photos[i].ImgLink)}', N'{Escape(photos[i].Text)}', N'{Escape(photos[i].Caption)}', {(photos[i].IsVideo ? 1 : 0)}), ");
            }
            if (photos.Count > 0)
            {
                str.Remove(str.Length - 2, 2);
                str.Append(";");
            }
            using (var db = new Database())
            {
                db.Execute($"DELETE FROM instagram;{str.ToString()}", new { });
            }
        }

        /// <summary>
        /// Doubles single quotes so that a value fits inside a Unicode (N'...') SQL string literal.
        /// Null becomes an empty string.
        /// </summary>
        private static string Escape(string value) => (value ?? "").Replace("'", "''");
    }
}
