/*
 * Holds one pages row per Enums.Page value, keyed by that value, with paragraphs, two background
 * images, social links, emails and a file. GetIndex and GetAboutUs also attach slider content from
 * index_slider or about_us_slider, and return a blank Page when the row is missing. The other
 * getters wrap Get and return null in that case. UpdateIndex and UpdateAboutUs replace the slider
 * table's rows and then call Update for the page row. Update takes social links from row 1 for
 * every page other than Index and Footer.
 */
using System;
using System.Configuration;
using System.Linq;
using Dapper;

namespace Core.Entities
{
    public class Page
    {
        /// <summary>
        /// The enum value is the row key, stored in the id column as the enum's number.
        /// </summary>
        [Column("id")]
        public Enums.Page Id { get; set; }

        [Column("paragraph1")]
        public string Paragraph1 { get; set; }

        [Column("paragraph2")]
        public string Paragraph2 { get; set; }

        [Column("paragraph3")]
        public string Paragraph3 { get; set; }

        [Column("paragraph4")]
        public string Paragraph4 { get; set; }

        [Column("paragraph5")]
        public string Paragraph5 { get; set; }

        [Column("background_image_1")]
        public string BackgroundImage1 { get; set; }

        [Column("background_original_name_1")]
        public string BackgroundOriginalName1 { get; set; }

        [Column("background_image_2")]
        public string BackgroundImage2 { get; set; }

        [Column("background_original_name_2")]
        public string BackgroundOriginalName2 { get; set; }

        [Column("facebook_link")]
        public string FacebookLink { get; set; }

        [Column("twitter_link")]
        public string TwitterLink { get; set; }

        [Column("instagram_link")]
        public string InstagramLink { get; set; }

        [Column("website_link")]
        public string WebsiteLink { get; set; }

        [Column("email_1")]
        public string Email1 { get; set; }

        [Column("email_2")]
        public string Email2 { get; set; }

        [Column("email_3")]
        public string Email3 { get; set; }

        [Column("file")]
        public string File { get; set; }

        [Column("file_original_name")]
        public string FileOriginalName { get; set; }

        /// <summary>
        /// Set only by GetIndex.
        /// </summary>
        public System.Collections.Generic.List<Media> SliderMedia { get; set; }
        /// <summary>
        /// Set only by GetAboutUs.
        /// </summary>
        public System.Collections.Generic.List<AboutUsSliderItem> AboutUsSliderItems { get; set; }
        /// <summary>
        /// Media ids for a slider, inserted in array order, and read by UpdateIndex and
        /// UpdateAboutUs.
        /// </summary>
        public long[] SliderMediaIds { get; set; }

        /// <summary>
        /// Each array below lines up with SliderMediaIds by index, and UpdateAboutUs reads entry i
        /// of each one for slider item i. Each array must therefore be non-null and at least as
        /// long as SliderMediaIds, or the call throws before anything is written.
        /// </summary>
        public string[] SliderMediaNames { get; set; }
        public string[] SliderMediaSurnames { get; set; }
        public string[] SliderMediaRoles { get; set; }
        public string[] SliderMediaParagraphs { get; set; }
        public string[] SliderMediaFacebookLinks { get; set; }
        public string[] SliderMediaTwitterLinks { get; set; }
        public string[] SliderMediaInstagramLinks { get; set; }
        public string[] SliderMediaWebsiteLinks { get; set; }

        static string TbName = "pages";

        public string BackgroundImage1Url => ConfigurationManager.AppSettings["MediaUrl"] + BackgroundImage1;
        public string BackgroundImage2Url => ConfigurationManager.AppSettings["MediaUrl"] + BackgroundImage2;
        /// <summary>
        /// Concatenates the MediaUrl setting and the stored file name with no separator added.
        /// </summary>
        public string FileUrl => ConfigurationManager.AppSettings["MediaUrl"] + File;

        /// <summary>
        /// Returns null when no row has the given id.
        /// </summary>
        public static Page Get(Enums.Page pageType)
        {
            Page page;
            using (var db = new Database())
            {
                page = db.Query<Page>($"SELECT * FROM {TbName} WHERE id = @pageType;", new { pageType }).FirstOrDefault();
            }
            return page;
        }

        /// <summary>
        /// Reads the row with id 1 first, on its own connection. Unless the page is Index or
        /// Footer, the four social link parameters take that row's values instead of the caller's,
        /// so editing another page leaves its own links unused. Null links and a null File are
        /// written as empty strings, and other fields are written as given. If row 1 is missing,
        /// updating any page other than Index or Footer throws a NullReferenceException, while
        /// those two never touch indexPage.
        /// </summary>
        public static void Update(Page page)
        {
            Page indexPage;
            using (var db = new Database())
            {
                indexPage = db.Query<Page>($"SELECT * FROM pages WHERE id = 1", new { }).FirstOrDefault();
            }
            using (var db = new Database())
            {
                // FILE is a reserved word in T-SQL, so that column name is bracketed.
                db.Execute($@"UPDATE {TbName} SET 
                    paragraph1 = @par1,
                    paragraph2 = @par2,
                    paragraph3 = @par3,
                    paragraph4 = @par4,
                    paragraph5 = @par5,
                    background_image_1 = @backgImg1,
                    background_original_name_1 = @backgroundOrig1,
                    background_image_2 = @backgImg2,
                    background_original_name_2 = @backgroundOrig2,
                    facebook_link = @fb,
                    twitter_link = @tw,
                    instagram_link = @inst,
                    website_link = @web, 
                    email_1 = @email1,
                    email_2 = @email2,
                    email_3 = @email3, 
                    [file] = @file,
                    file_original_name = @fileOrig   
                    WHERE id = @id;", new
                {
                    par1 = page.Paragraph1,
                    par2 = page.Paragraph2,
                    par3 = page.Paragraph3,
                    par4 = page.Paragraph4,
                    par5 = page.Paragraph5,
                    backgImg1 = page.BackgroundImage1,
                    backgroundOrig1 = page.BackgroundOriginalName1,
                    backgImg2 = page.BackgroundImage2,
                    backgroundOrig2 = page.BackgroundOriginalName2,
                    fb = page.Id == Enums.Page.Index || page.Id == Enums.Page.Footer ? page.FacebookLink ?? "" : indexPage.FacebookLink ?? "",
                    tw = page.Id == Enums.Page.Index || page.Id == Enums.Page.Footer ? page.TwitterLink ?? "" : indexPage.TwitterLink ?? "",
                    inst = page.Id == Enums.Page.Index || page.Id == Enums.Page.Footer ? page.InstagramLink ?? "" : indexPage.InstagramLink ?? "",
                    web = page.Id == Enums.Page.Index || page.Id == Enums.Page.Footer ? page.WebsiteLink ?? "" : indexPage.WebsiteLink ?? "",
                    email1 = page.Email1,
                    email2 = page.Email2,
                    email3 = page.Email3,
                    file = page.File==null? "": page.File,
                    fileOrig = page.FileOriginalName,
                    id = page.Id
                });
            }
        }

        /// <summary>
        /// Never returns null: a missing row gives a new blank Page with SliderMedia null, and
        /// otherwise SliderMedia is loaded sorted by media id.
        /// </summary>
        public static Page GetIndex()
        {
            Page page = Page.Get(Enums.Page.Index);
            if (page != null)
            {
                page.SliderMedia = Media.GetListForIndexSlider();
            }
            else
            {
                page = new Page();
            }
            return page;
        }

        /// <summary>
        /// Clears index_slider and, when SliderMediaIds is not null, inserts one row per id in the
        /// same batch, writing each id into the SQL as a number. Update then writes the page row on
        /// another connection.
        /// </summary>
        public static void UpdateIndex(Page page)
        {
            using (var db = new Database())
            {
                var sb = new System.Text.StringBuilder();
                sb.Append("DELETE FROM index_slider;");
                if (page.SliderMediaIds != null)
                {
                    sb.Append("INSERT INTO index_slider(media_id) VALUES");
                    foreach (var x in page.SliderMediaIds)
                        sb.Append($"({x}), ");
                    // Drops the trailing ", " after the last tuple.
                    sb.Remove(sb.Length - 2, 2);
                }
                db.Execute(sb.ToString(), new { });
            }
            Update(page);
        }

        /// <summary>
        /// Never returns null: a missing row gives a new blank Page with AboutUsSliderItems null.
        /// </summary>
        public static Page GetAboutUs()
        {
            Page page = Page.Get(Enums.Page.AboutUs);
            if (page != null)
            {
                page.AboutUsSliderItems = AboutUsSliderItem.GetList();
            }
            else
            {
                page = new Page();
            }
            return page;
        }

        /// <summary>
        /// Rebuilds about_us_slider, with the DELETE and one multi-row INSERT in one batch. Each
        /// media id is written into the SQL as a number, and each text field is a numbered
        /// parameter (name0, surname0, ..., name1, ...), so row i binds entry i of each array. For
        /// example, two ids give 16 parameters. Update then writes the page row.
        /// </summary>
        public static void UpdateAboutUs(Page page)
        {
            using (var db = new Database())
            {
                var sb = new System.Text.StringBuilder();
                var parameters = new DynamicParameters();
                sb.Append("DELETE FROM about_us_slider;");
                if (page.SliderMediaIds != null)
                {
                    sb.Append($@"INSERT INTO about_us_slider(media_id, name, surname, role, paragraph, facebook_link, twitter_link, instagram_link, website_link) VALUES");
                    for (int i = 0; i < page.SliderMediaIds.Length; i++)
                    {
                        sb.Append($@"(
                        {page.SliderMediaIds[i]}, 
                        @name{i}, 
                        @surname{i}, 
                        @role{i}, 
                        @paragraph{i}, 
                        @facebook{i}, 
                        @twitter{i}, 
                        @instagram{i}, 
                        @website{i}
                        ), ");
                        // Null entries are stored as empty strings, not NULL.
                        parameters.Add($"name{i}", page.SliderMediaNames[i] ?? "");
                        parameters.Add($"surname{i}", page.SliderMediaSurnames[i] ?? "");
                        parameters.Add($"role{i}", page.SliderMediaRoles[i] ?? "");
                        parameters.Add($"paragraph{i}", page.SliderMediaParagraphs[i] ?? "");
                        parameters.Add($"facebook{i}", page.SliderMediaFacebookLinks[i] ?? "");
                        parameters.Add($"twitter{i}", page.SliderMediaTwitterLinks[i] ?? "");
                        parameters.Add($"instagram{i}", page.SliderMediaInstagramLinks[i] ?? "");
                        parameters.Add($"website{i}", page.SliderMediaWebsiteLinks[i] ?? "");
                    }
                    // Drops the trailing ", " after the last tuple.
                    sb.Remove(sb.Length - 2, 2);
                }
                db.Execute(sb.ToString(), parameters);
            }
            Update(page);
        }

        /// <summary>
        /// This wrapper and the ones below return null when the row is missing, unlike GetIndex and
        /// GetAboutUs.
        /// </summary>
        public static Page GetBrands()
        {
            return Page.Get(Enums.Page.Brands);
        }

        /// <summary>
        /// Writes only the page row, so no slider table changes.
        /// </summary>
        public static void UpdateBrandsPage(Page page)
        {
            Page.Update(page);
        }

        public static Page GetNews()
        {
            return Page.Get(Enums.Page.News);
        }

        public static Page GetAwards()
        {
            return Page.Get(Enums.Page.Awards);
        }

        public static Page GetGallery()
        {
            return Page.Get(Enums.Page.Gallery);
        }

        public static Page GetInquire()
        {
            return Page.Get(Enums.Page.Inquire);
        }

        public static Page GetFooter()
        {
            return Page.Get(Enums.Page.Footer);
        }
    }
}
