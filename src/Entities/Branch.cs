using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text.RegularExpressions;

namespace Core.Entities
{
    /// <summary>
    /// A given DB row containing a branch.
    /// </summary>
    public class Branch
    {
        /// <summary>
        /// Branch Id.
        /// </summary>
        [Column("id")]
        public long Id { get; set; }
        /// <summary>
        /// Branch address.
        /// </summary>
        [Column("address")]
        public String Address { get; set; }
        /// <summary>
        /// Branch short address.
        /// </summary>
        [Column("short_address")]
        public String ShortAddress { get; set; }
        /// <summary>
        /// Branch paragraph.
        /// </summary>
        [Column("paragraph")]
        public String Paragraph { get; set; }
        /// <summary>
        /// Branch 'Store info' paragraph.
        /// </summary>
        [Column("store_info_paragraph")]
        public String StoreInfoParagraph { get; set; }
        /// <summary>
        /// Branch 'Business hours' paragraph.
        /// </summary>
        [Column("business_hours_paragraph")]
        public String BusinessHoursParagraph { get; set; }
        /// <summary>
        /// Branch international site link.
        /// </summary>
        [Column("international_site_link")]
        public String InternationalSiteLink { get; set; }
        /// <summary>
        /// Branch Facebook link.
        /// </summary>
        [Column("facebook_link")]
        public String FacebookLink { get; set; }
        /// <summary>
        /// Branch Twitter link.
        /// </summary>
        [Column("twitter_link")]
        public String TwitterLink { get; set; }
        /// <summary>
        /// Branch Instagram link.
        /// </summary>
        [Column("instagram_link")]
        public String InstagramLink { get; set; }
        /// <summary>
        /// The first branch image name.
        /// </summary>
        [Column("image_1")]
        public String Image1 { get; set; }
        /// <summary>
        /// The first branch image original name.
        /// </summary>
        [Column("image_original_name_1")]
        public String ImageOriginalName1 { get; set; }
        /// <summary>
        /// The second branch image name.
        /// </summary>
        [Column("image_2")]
        public String Image2 { get; set; }
        /// <summary>
        /// The second branch image original name.
        /// </summary>
        [Column("image_original_name_2")]
        public String ImageOriginalName2 { get; set; }
        /// <summary>
        /// The third branch image name.
        /// </summary>
        [Column("image_3")]
        public String Image3 { get; set; }
        /// <summary>
        /// The third branch image original name.
        /// </summary>
        [Column("image_original_name_3")]
        public String ImageOriginalName3 { get; set; }
        /// <summary>
        /// The fourth branch image name.
        /// </summary>
        [Column("image_4")]
        public String Image4 { get; set; }
        /// <summary>
        /// The fourth branch image original name.
        /// </summary>
        [Column("image_original_name_4")]
        public String ImageOriginalName4 { get; set; }
        /// <summary>
        /// The fifth branch image name.
        /// </summary>
        [Column("image_5")]
        public String Image5 { get; set; }
        /// <summary>
        /// The fifth branch image original name.
        /// </summary>
        [Column("image_original_name_5")]
        public String ImageOriginalName5 { get; set; }
        /// <summary>
        /// The sixth branch image name.
        /// </summary>
        [Column("image_6")]
        public String Image6 { get; set; }
        /// <summary>
        /// The sixth branch image original name.
        /// </summary>
        [Column("image_original_name_6")]
        public String ImageOriginalName6 { get; set; }
        /// <summary>
        /// The seventh branch image name.
        /// </summary>
        [Column("image_7")]
        public String Image7 { get; set; }
        /// <summary>
        /// The seventh branch image original name.
        /// </summary>
        [Column("image_original_name_7")]
        public String ImageOriginalName7 { get; set; }
        /// <summary>
        /// The eighth branch image name.
        /// </summary>
        [Column("image_8")]
        public String Image8 { get; set; }
        /// <summary>
        /// The eighth branch image original name.
        /// </summary>
        [Column("image_original_name_8")]
        public String ImageOriginalName8 { get; set; }
        /// <summary>
        /// The ninth branch image name.
        /// </summary>
        [Column("image_9")]
        public String Image9 { get; set; }
        /// <summary>
        /// The ninth branch image original name.
        /// </summary>
        [Column("image_original_name_9")]
        public String ImageOriginalName9 { get; set; }
        /// <summary>
        /// The tenth branch image name.
        /// </summary>
        [Column("image_10")]
        public String Image10 { get; set; }
        /// <summary>
        /// The tenth branch image original name.
        /// </summary>
        [Column("image_original_name_10")]
        public String ImageOriginalName10 { get; set; }
        /// <summary>
        /// Branch Id that from 'brands' DB table.
        /// </summary>
        [Column("brand_id")]
        public long BrandId { get; set; }

        /// <summary>
        /// Builds the first image URL from server filesystem path and image name.
        /// </summary>
        public string Image1Url
        {
            // Same prefix rule as the other ImageNUrl properties: MediaUrl must end with a
            // separator, and an empty slot yields only the prefix.
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image1;
        }
        /// <summary>
        /// Builds the second image URL from server filesystem path and image name.
        /// </summary>
        public string Image2Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image2;
        }
        /// <summary>
        /// Builds the third image URL from server filesystem path and image name.
        /// </summary>
        public string Image3Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image3;
        }
        /// <summary>
        /// Builds the fourth image URL from server filesystem path and image name.
        /// </summary>
        public string Image4Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image4;
        }
        /// <summary>
        /// Builds the fifth image URL from server filesystem path and image name.
        /// </summary>
        public string Image5Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image5;
        }
        /// <summary>
        /// Builds the sixth image URL from server filesystem path and image name.
        /// </summary>
        public string Image6Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image6;
        }
        /// <summary>
        /// Builds the seventh image URL from server filesystem path and image name.
        /// </summary>
        public string Image7Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image7;
        }
        /// <summary>
        /// Builds the eighth image URL from server filesystem path and image name.
        /// </summary>
        public string Image8Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image8;
        }
        /// <summary>
        /// Builds the ninth image URL from server filesystem path and image name.
        /// </summary>
        public string Image9Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image9;
        }
        /// <summary>
        /// Builds the tenth image URL from server filesystem path and image name.
        /// </summary>
        public string Image10Url
        {
            get => ConfigurationManager.AppSettings["MediaUrl"] + Image10;
        }

        /// <summary>
        /// Gets all the DB rows that contain branches.
        /// </summary>
        public static List<Branch> GetList()
        {
            List<Branch> results;

            using (Database db = new Database())
            {
                results = db.Query<Branch>(
                    $"SELECT * FROM {TbName};",
                    new {}).ToList();
            }

            return results;
        }
        /// <summary>
        /// Gets all the DB rows that contain branches from certain brand.
        /// </summary>
        /// <param name="brandId">Brand Id.</param>
        public static List<Branch> GetList(long brandId)
        {
            List<Branch> results;

            using (Database db = new Database())
            {
                // Sorting by ShortAddress happens in memory after the query, not in SQL.
                results = (from o in db.Query<Branch>(
                    $"SELECT * FROM {TbName} WHERE brand_id = @brandId;", new {brandId}) orderby o.ShortAddress select o).ToList();
            }

            return results;
        }


        /// <summary>
        /// Delete a branch image.
        /// </summary>
        /// <param name="id">Branch Id.</param>
        /// <param name="col1">Image column name.</param>
        /// <param name="col2">Image original name column name.</param>
        /// <remarks>Be careful.</remarks>
        public static bool DeleteBranchImage(Int64 id, string col1, string col2)
        {
            // Column names are concatenated into the SQL, so both must pass this whitelist first.
            // The two columns are not checked to belong to the same image slot.
            if (!IsImageColumn(col1) || !IsImageColumn(col2))
                return false;

            try
            {
                using (Database db = new Database())
                {
                    // The columns are set to empty strings rather than NULL, and a nonexistent id
                    // still returns true.
                    db.Execute($"Update {TbName} set " + col1 + "='', " + col2 + "=''"+
                      $"   WHERE id = @id;",
                      new { id });

                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private static bool IsImageColumn(string column)
        {
            // This allows image_1 to image_10 and image_original_name_1 to image_original_name_10
            // only. The anchors reject anything extra, e.g. "image_11" or "image_1;".
            return column != null && Regex.IsMatch(column, "^image_(original_name_)?([1-9]|10)$");
        }
        /// <summary>
        /// Gets a branch from DB with corresponding Id.
        /// </summary>
        /// <param name="id">Id.</param>
        public static Branch Get(long id)
        {
            Branch result;

            using (Database db = new Database())
            {
                result = db.Query<Branch>(
                    $"SELECT * FROM {TbName} WHERE id = @id;",
                    new { id }).FirstOrDefault();
            }

            return result;
        }
        /// <summary>
        /// Inserts a branch into DB.
        /// </summary>
        /// <param name="branch">Branch parameters.</param>
        public static long Insert(Branch branch)
        {
            long result;

            using (Database db = new Database())
            {
                // SCOPE_IDENTITY() returns the id generated in this batch; FirstOrDefault yields 0
                // if no id comes back.
                result = db.Query<long>(
                    $"INSERT INTO {TbName}(address, short_address, paragraph, store_info_paragraph, business_hours_paragraph, international_site_link, facebook_link,\r\n" +
                    $"                    twitter_link, instagram_link, image_1, image_original_name_1, image_2, image_original_name_2, image_3, image_original_name_3,"+
                    $" image_4, image_original_name_4, image_5, image_original_name_5, image_6, image_original_name_6, image_7, image_original_name_7, image_8, image_original_name_8, "+
                    $"image_9, image_original_name_9, image_10, image_original_name_10,brand_id) VALUES(@address, @shortAddress,\r\n" +
                    $"                    @par, @storePar, @busPar, @site, @fb, @tw, @inst, @im1, @imOr1, @im2, @imOr2, @im3, @imOr3, @im4, @imOr4, @im5, @imOr5, @im6, @imOr6,"+
                    $" @im7, @imOr7, @im8, @imOr8, @im9, @imOr9, @im10, @imOr10,@brand_id);SELECT SCOPE_IDENTITY();",
                    new
                    {
                      address = branch.Address, shortAddress= branch.ShortAddress, par = branch.Paragraph, storePar = branch.StoreInfoParagraph, busPar = branch.BusinessHoursParagraph, 
                      site = branch.InternationalSiteLink, fb = branch.FacebookLink, tw = branch.TwitterLink, inst = branch.InstagramLink, im1 = branch.Image1, imOr1 = branch.ImageOriginalName1, 
                      im2 = branch.Image2, imOr2 = branch.ImageOriginalName2, im3 = branch.Image3, imOr3 = branch.ImageOriginalName3, im4 = branch.Image4, imOr4 = branch.ImageOriginalName4, 
                      im5 = branch.Image5, imOr5 = branch.ImageOriginalName5, im6 = branch.Image6, imOr6 = branch.ImageOriginalName6, im7 = branch.Image7, imOr7 = branch.ImageOriginalName7, 
                      im8 = branch.Image8, imOr8 = branch.ImageOriginalName8, im9 = branch.Image9, imOr9 = branch.ImageOriginalName9, im10 = branch.Image10, 
                      imOr10 = branch.ImageOriginalName10,brand_id = branch.BrandId,
                    }).FirstOrDefault();
            }

            return result;
        }
        /// <summary>
        /// Updates a branch.
        /// </summary>
        /// <param name="branch">Branch parameters.</param>
        public static void Update(Branch branch)
        {
            using (Database db = new Database())
            {
                // Every image slot is overwritten, so the caller must pass the current values for
                // images it does not want cleared.
                db.Execute($"UPDATE {TbName} SET " +
                  $@"
                    address = @address,
                    short_address = @shortAddress,
                    paragraph = @par,
                    store_info_paragraph = @storePar,
                    business_hours_paragraph = @busPar,
                    international_site_link = @site,
                    facebook_link = @fb,
                    twitter_link = @tw,
                    instagram_link = @inst,
                    image_1 = @im1,
                    image_original_name_1 = @imOr1,
                    image_2 = @im2,
                    image_original_name_2 = @imOr2,
                    image_3 = @im3,
                    image_original_name_3 = @imOr3,
                    image_4 = @im4,
                    image_original_name_4 = @imOr4,
                    image_5 = @im5,
                    image_original_name_5 = @imOr5, 
                    image_6 = @im6,
                    image_original_name_6 = @imOr6,
                    image_7 = @im7,
                    image_original_name_7 = @imOr7,
                    image_8 = @im8,
                    image_original_name_8 = @imOr8,
                    image_9 = @im9,
                    image_original_name_9 = @imOr9,
                    image_10 = @im10,
                    image_original_name_10 = @imOr10,
                  brand_id =@brand_id WHERE id = @id;",
                  new
                  {
                    address = branch.Address,shortAddress= branch.ShortAddress, par = branch.Paragraph, storePar = branch.StoreInfoParagraph, busPar = branch.BusinessHoursParagraph, site = branch.InternationalSiteLink, fb = branch.FacebookLink,
                    tw = branch.TwitterLink, inst = branch.InstagramLink, im1 = branch.Image1, imOr1 = branch.ImageOriginalName1, im2 = branch.Image2, imOr2 = branch.ImageOriginalName2,
                    im3 = branch.Image3, imOr3 = branch.ImageOriginalName3, im4 = branch.Image4, imOr4 = branch.ImageOriginalName4, im5 = branch.Image5, imOr5 = branch.ImageOriginalName5,
                    im6 = branch.Image6, imOr6 = branch.ImageOriginalName6, im7 = branch.Image7, imOr7 = branch.ImageOriginalName7, im8 = branch.Image8, imOr8 = branch.ImageOriginalName8,
                    im9 = branch.Image9, imOr9 = branch.ImageOriginalName9, im10 = branch.Image10, imOr10 = branch.ImageOriginalName10, id = branch.Id,brand_id = branch.BrandId
                  });
            }
        }
        /// <summary>
        /// Deletes a branch.
        /// </summary>
        /// <param name="id">Id.</param>
        public static void Delete(long id)
        {
            using (Database db = new Database())
            {
                db.Execute($"DELETE FROM {TbName} WHERE id = @id;",
                  new { id });
            }
        }

        private static String TbName = "branches";
    }
}
