using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Core.Entities
{
    /// <summary>
    /// A given DB row containing an award.
    /// </summary>
    public class Award
    {
        /// <summary>
        /// Award Id.
        /// </summary>
        [Column("id")]
        public long Id { get; set; }
        /// <summary>
        /// Award image name.
        /// </summary>
        [Column("image")]
        public String Image { get; set; }
        /// <summary>
        /// Award image original name.
        /// </summary>
        [Column("image_original_name")]
        public String ImageOriginalName { get; set; }
        /// <summary>
        /// Award title.
        /// </summary>
        [Column("title")]
        public String Title { get; set; }
        /// <summary>
        /// Award paragraph.
        /// </summary>
        [Column("paragraph")]
        public String Paragraph { get; set; }

        /// <summary>
        /// Builds picture URL from server filesystem path and image name.
        /// </summary>
        public string ImageUrl
        {
            // MediaUrl is used as a prefix with no separator added, so it must end with a slash. A
            // null Image gives just the prefix.
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image;
        }

        /// <summary>
        /// Gets awards list from DB.
        /// </summary>
        /// <param name="offset">Offset.</param>
        /// <param name="limit">Limit of results.</param>
        public static List<Award> GetList(int offset = 0, int limit = 0)
        {
            List<Award> results;

            using (Database db = new Database())
            {
                // A limit of 0 means no paging, so offset is ignored unless a limit is set.
                // OFFSET/FETCH also requires the ORDER BY that precedes it.
                results = db.Query<Award>(
                    $"SELECT * FROM {TbName} ORDER BY id DESC {(limit != 0 ? "OFFSET @offset ROWS " +
                    $"FETCH NEXT @limit ROWS ONLY" : "")};",
                    new { limit, offset }).ToList();
            }

            return results;
        }
        /// <summary>
        /// Gets an award by Id.
        /// </summary>
        /// <param name="id">Id.</param>
        public static Award Get(long id)
        {
            Award result;

            using (Database db = new Database())
            {
                // A missing id returns null.
                result = db.Query<Award>(
                    $"SELECT * FROM {TbName} WHERE id = @id;",
                    new {id}).FirstOrDefault();
            }

            return result;
        }
        /// <summary>
        /// Counts all awards in DB.
        /// </summary>
        public static Int32 Count()
        {
            Int32 result;

            using (Database db = new Database())
            {
                // An empty table still yields one row with 0.
                result = db.Query<Int32>(
                    $"SELECT COUNT(*) FROM {TbName};",
                    new { }).FirstOrDefault();
            }

            return result;
        }
        /// <summary>
        /// Inserts an award in DB.
        /// </summary>
        /// <param name="award">Awards parameters.</param>
        public static void Insert(Award award)
        {
            using (Database db = new Database())
            {
                // The id is omitted so the database assigns it; Award.Id is ignored here.
                db.Execute($"INSERT INTO {TbName}(image, image_original_name, title, paragraph) " +
                  $"VALUES(@img, @imgOrig, @title, @par);",
                  new {img = award.Image, imgOrig = award.ImageOriginalName, title = award.Title,
                      par = award.Paragraph});
            }
        }
        /// <summary>
        /// Updates award.
        /// </summary>
        /// <param name="award">Award parameters.</param>
        public static void Update(Award award)
        {
            using (Database db = new Database())
            {
                // Every column is overwritten, so null properties clear the stored values.
                db.Execute($"UPDATE {TbName} SET " +
                  $@"
                    image = @img, 
                    image_original_name = @imgOrig, 
                    title = @title, 
                    paragraph = @par WHERE id = @id;",
                  new {
                      img = award.Image, imgOrig = award.ImageOriginalName,
                      title = award.Title, par = award.Paragraph, id = award.Id
                  });
            }
        }
        /// <summary>
        /// Deletes an award from DB.
        /// </summary>
        /// <param name="id">Id.</param>
        public static void Delete(long id)
        {
            using (Database db = new Database())
            {
                db.Execute($"DELETE FROM {TbName} WHERE id = @id;",
                  new { id});
            }
        }

        private static String TbName = "awards";
    }
}
