using Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Entities
{
    /// <summary>
    /// A given DB row containing an 'about us slider' item.
    /// </summary>
    public class AboutUsSliderItem
    {
        /// <summary>
        /// Media id.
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
        /// Gets all 'about us slider' items.
        /// </summary>
        public static List<AboutUsSliderItem> GetList()
        {
            List<AboutUsSliderItem> results;

            using (Database db = new Database())
            {
                // Ordering by media_id matches the order returned by
                // AboutUsMedia.GetListForAboutUsSlider.
                results = db.Query<AboutUsSliderItem>(
                    $"SELECT * FROM {TbName} ORDER BY media_id;", new {}).ToList();
            }

            return results;
        }

        private static String TbName = "about_us_slider";
    }
}
