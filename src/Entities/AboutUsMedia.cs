using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Entities
{
    /// <summary>
    /// A given DB row containing an 'About Us' media item.
    /// </summary>
    public class AboutUsMedia
    {
        /// <summary>
        /// Media Id.
        /// </summary>
        [Column("media_id")]
        public long MediaId { get; set; }
        /// <summary>
        /// Person name.
        /// </summary>
        [Column("name")]
        public String Name { get; set; }
        /// <summary>
        /// Person surname.
        /// </summary>
        [Column("surname")]
        public String Surname { get; set; }
        /// <summary>
        /// Person role.
        /// </summary>
        [Column("role")]
        public String Role { get; set; }
        /// <summary>
        /// Paragraph to display.
        /// </summary>
        [Column("paragraph")]
        public String Paragraph { get; set; }
        /// <summary>
        /// Facebook link.
        /// </summary>
        [Column("facebook_link")]
        public String FacebookLink { get; set; }
        /// <summary>
        /// Twitter link.
        /// </summary>
        [Column("twitter_link")]
        public String TwitterLink { get; set; }
        /// <summary>
        /// Instagram link.
        /// </summary>
        [Column("instagram_link")]
        public String InstagramLink { get; set; }
        /// <summary>
        /// Website link.
        /// </summary>
        [Column("website_link")]
        public String WebsiteLink { get; set; }
        /// <summary>
        /// Media DB row linked by <see cref="MediaId"/>.
        /// </summary>
        public Media Media { get; set; }

        /// <summary>
        /// Gets all DB rows for 'About Us' media items and links each with its <see cref="Media"/>.
        /// </summary>
        public static List<AboutUsMedia> GetListForAboutUsSlider()
        {
            List<AboutUsMedia> resultsAboutUsMedia;

            using (Database db = new Database())
            {
                // Ordering by media_id sets the slider order.
                resultsAboutUsMedia = db.Query<AboutUsMedia>(
                    $"SELECT * FROM {TbName} ORDER BY media_id;", new { }).ToList();
            }

            // A second Database instance is needed because each one disposes its connection after
            // a single query.
            using (Database db = new Database())
            {
                List<Media> resultsMedia = db.Query<Media>(
                    $"SELECT * FROM media WHERE id IN (SELECT media_id FROM {TbName});", new { }).ToList();

                foreach (var itemAboutUsMedia in resultsAboutUsMedia)
                    foreach (var itemMedia in resultsMedia)
                        if (itemMedia.Id == itemAboutUsMedia.MediaId)
                        {
                            itemAboutUsMedia.Media = itemMedia;
                            // Removing a media row after its match shrinks later scans, and the
                            // break right after keeps the foreach valid despite the removal. Each
                            // media row therefore links to at most one slider row.
                            resultsMedia.Remove(itemMedia);
                            break;
                        }
            }

            foreach (var item in resultsAboutUsMedia)
            {
                // Item.Media is null for a slider row whose media_id has no media row, or whose
                // media row was already matched to an earlier slider row; such a row is skipped.
                if(!String.IsNullOrEmpty(item.Media?.Link))
                {
                    string ytImgUrl = "https://img.youtube.com/vi/{0}/0.jpg";
                    // The "v=" query value is taken as the video code; a short link without "v="
                    // gives its last path segment.
                    String code = item.Media.Link.Contains("v=") ? item.Media.Link.Substring(item.Media.Link.IndexOf("v=") + 2) : item.Media.Link.Substring(item.Media.Link.LastIndexOf('/') + 1);
                    if(code.Contains("&"))
                        code = code.Substring(0, code.IndexOf("&"));
                    item.Media.VideoThumbnail = String.Format(ytImgUrl, code);
                }
            }

            return resultsAboutUsMedia;
        }

        private static String TbName = "about_us_slider";
    }
}
