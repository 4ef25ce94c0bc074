/*
 * Reads and writes rows of the media table, which holds uploaded files by stored name and an
 * optional video link. The three readers that return many rows set VideoThumbnail on each row that
 * has a link. They do this by taking a video id out of the link and putting it into a YouTube
 * thumbnail address. GetList(ids) and Get leave VideoThumbnail null. Url and VideoType are
 * computed from Name on each access.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Dapper;

namespace Core.Entities
{
    public class Media
    {
        [Column("id")]
        public long Id { get; set; }

        [Column("name")]
        public string Name { get; set; }

        [Column("original_name")]
        public string OriginalName { get; set; }

        /// <summary>
        /// Stored in the type column as the enum value, and GetAllImages filters on it.
        /// </summary>
        [Column("type")]
        public Enums.MediaType MediaType { get; set; }

        [Column("link")]
        public string Link { get; set; }

        /// <summary>
        /// Concatenates the MediaUrl setting and the file name with no separator added.
        /// </summary>
        public string Url => ConfigurationManager.AppSettings["MediaUrl"] + Name;
        /// <summary>
        /// Builds a MIME type from the file extension: "clip.mp4" gives "video/mp4", and a name
        /// with no extension gives "video/". A null Name throws, because GetExtension returns null
        /// and Replace is then called on it.
        /// </summary>
        public string VideoType => "video/" + Path.GetExtension(Name).Replace(".", "");
        /// <summary>
        /// Not a column: only the list readers below set it, from Link.
        /// </summary>
        public string VideoThumbnail { get; set; }

        static string TbName = "media";

        /// <summary>
        /// Dapper expands ids into an IN list, and the rows come back in no set order.
        /// </summary>
        public static List<Media> GetList(List<long> ids)
        {
            using (var db = new Database())
            {
                return db.Query<Media>($"SELECT * FROM {TbName} WHERE id IN @ids;", new { ids }).ToList();
            }
        }

        /// <summary>
        /// Returns the media named in index_slider sorted by media id, not by the order of the
        /// index_slider rows.
        /// </summary>
        public static List<Media> GetListForIndexSlider()
        {
            List<Media> result;
            using (var db = new Database())
            {
                result = db.Query<Media>($"SELECT * FROM {TbName} WHERE id IN (SELECT media_id FROM index_slider) ORDER BY id;", new { }).ToList();
            }

            foreach (var item in result)
            {
                if (!string.IsNullOrEmpty(item.Link))
                {
                    string ytImgUrl = @"https://img.youtube.com/vi/{0}/0.jpg";

                    string videoId = item.Link.Contains("v=") ? item.Link.Substring(item.Link.IndexOf("v=") + 2) : item.Link.Substring(item.Link.LastIndexOf('/') + 1);

                    // Cuts the id at the first "&", so "abc&t=5" becomes "abc".
                    if (videoId.Contains("&"))
                    {
                        videoId = videoId.Substring(0, videoId.IndexOf("&"));
                    }

                    item.VideoThumbnail = string.Format(ytImgUrl, videoId);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns only rows of type Image, by id, and a thumbnail is still derived for any of them
        /// that carries a link.
        /// </summary>
        public static List<Media> GetAllImages()
        {
            List<Media> result;
            using (var db = new Database())
            {
                result = db.Query<Media>($"SELECT * FROM {TbName} WHERE type = @mediaType ORDER BY id;", new { mediaType = Enums.MediaType.Image }).ToList();
            }

            foreach (var item in result)
            {
                if (!string.IsNullOrEmpty(item.Link))
                {
                    string ytImgUrl = @"https://img.youtube.com/vi/{0}/0.jpg";

                    string videoId = item.Link.Contains("v=") ? item.Link.Substring(item.Link.IndexOf("v=") + 2) : item.Link.Substring(item.Link.LastIndexOf('/') + 1);

                    if (videoId.Contains("&"))
                    {
                        videoId = videoId.Substring(0, videoId.IndexOf("&"));
                    }

                    item.VideoThumbnail = string.Format(ytImgUrl, videoId);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns every row by id, with the same thumbnail step as the two readers above.
        /// </summary>
        public static List<Media> GetAll()
        {
            List<Media> result;
            using (var db = new Database())
            {
                result = db.Query<Media>($"SELECT * FROM {TbName} ORDER BY id;", new { }).ToList();
            }

            foreach(var item in result)
            {
                if (!string.IsNullOrEmpty(item.Link))
                {
                    string ytImgUrl = @"https://img.youtube.com/vi/{0}/0.jpg";

                    string videoId = item.Link.Contains("v=") ? item.Link.Substring(item.Link.IndexOf("v=") + 2) : item.Link.Substring(item.Link.LastIndexOf('/') + 1);

                    if (videoId.Contains("&"))
                    {
                        videoId = videoId.Substring(0, videoId.IndexOf("&"));
                    }

                    item.VideoThumbnail = string.Format(ytImgUrl, videoId);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the id from SCOPE_IDENTITY() in the same batch and, unlike Brand.Insert and
        /// News.Insert, does not write it to media.Id.
        /// </summary>
        public static long Insert(Media media)
        {
            using (var db = new Database())
            {
                return db.Query<long>($"INSERT INTO {TbName}(name, original_name, type, link) VALUES(@name, @origName, @type, @link);SELECT SCOPE_IDENTITY();", new {
                    name = media.Name,
                    origName = media.OriginalName,
                    type = media.MediaType,
                    link = media.Link
                }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Removes only the media row, leaving index_slider and about_us_slider untouched.
        /// </summary>
        public static void Delete(long id)
        {
            using (var db = new Database())
            {
                db.Execute($"DELETE FROM {TbName} WHERE id = @id;", new { id });
            }
        }

        public static Media Get(long id)
        {
            using (var db = new Database())
            {
                return db.Query<Media>($"SELECT * FROM {TbName} WHERE id = @id;", new { id }).FirstOrDefault();
            }
        }
    }
}
