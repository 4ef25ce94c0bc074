/*
 * Maps rows of the brands table to Brand objects and runs each query through Dapper on a new
 * Database per call. Reads take a brand's branches from the brands_branches table. Insert and
 * Update instead write the brand id into branches.brand_id for each id in BranchesIds.
 * InsertBrandsBranchesConnection adds brands_branches rows and needs brand.Id already set, for
 * example by Insert. GetList and Count apply the same branch filter, so for a given branchId the
 * count equals the length of the unpaged list.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Dapper;

namespace Core.Entities
{
    /// <summary>
    /// The [Column] attributes pair each property with a snake_case column of the table, while
    /// BranchesIds and Branches have no column and are set only in code.
    /// </summary>
    public class Brand
    {
        [Column("id")]
        public long Id { get; set; }

        [Column("paragraph_title")]
        public string Title { get; set; }

        [Column("paragraph")]
        public string Paragraph { get; set; }

        [Column("background_image")]
        public string BackgroundImage { get; set; }

        [Column("background_original_name")]
        public string BackgroundOriginalName { get; set; }

        [Column("logo")]
        public string Logo { get; set; }

        [Column("logo_original_name")]
        public string LogoOriginalName { get; set; }

        [Column("facebook_link")]
        public string FacebookLink { get; set; }

        [Column("twitter_link")]
        public string TwitterLink { get; set; }

        [Column("instagram_link")]
        public string InstagramLink { get; set; }

        [Column("website_link")]
        public string WebsiteLink { get; set; }

        /// <summary>
        /// Stored in the section column as the enum value, which Dapper sends as its underlying
        /// number.
        /// </summary>
        [Column("section")]
        public Enums.BrandSection Section { get; set; }

        [Column("max_width")]
        public int MaxWidth { get; set; }

        [Column("max_height")]
        public int MaxHeight { get; set; }

        [Column("redirect_link")]
        public string RedirectLink { get; set; }

        /// <summary>
        /// Get fills this from brands_branches, while Insert and Update read it as the set of
        /// branches whose brand_id should become this brand's id.
        /// </summary>
        public List<long> BranchesIds { get; set; }
        public List<Branch> Branches { get; set; }

        /// <summary>
        /// Table name spliced into each query of the class, while brands_branches and branches are
        /// written out literally.
        /// </summary>
        static string TbName = "brands";

        /// <summary>
        /// Concatenates the MediaUrl setting and the stored file name with no separator added, so
        /// with BackgroundImage null the result is the setting alone.
        /// </summary>
        public string BackgroundImageUrl => ConfigurationManager.AppSettings["MediaUrl"] + BackgroundImage;
        public string LogoUrl => ConfigurationManager.AppSettings["MediaUrl"] + Logo;

        /// <summary>
        /// A branchId of 0 returns all brands, and any other value keeps only brands linked to that
        /// branch in brands_branches. A limit of 0 turns paging off, ignores offset and leaves the
        /// row order to the database. Otherwise rows are sorted by id, which SQL Server requires
        /// for OFFSET/FETCH, and offset rows are skipped; for example, offset 20 and limit 10
        /// return the 21st to 30th brands.
        /// </summary>
        public static List<Brand> GetList(long branchId = 0, int offset = 0, int limit = 0)
        {
            using (var db = new Database())
            {
                if (branchId != 0)
                    return db.Query<Brand>($"SELECT * FROM {TbName} WHERE id IN (SELECT brand_id FROM brands_branches WHERE branch_id = @branchId) {(limit != 0 ? "ORDER BY id OFFSET @offset ROWS FETCH NEXT @limit ROWS ONLY" : "")};", new { branchId, limit, offset }).ToList();
                return db.Query<Brand>($"SELECT * FROM {TbName} {(limit != 0 ? "ORDER BY id OFFSET @offset ROWS FETCH NEXT @limit ROWS ONLY" : "")};", new { limit, offset }).ToList();
            }
        }

        /// <summary>
        /// Reads the brand row first, then its branch ids, over two separate connections. The
        /// second step writes to the object returned by the first. Returns null when no brand has
        /// the id.
        /// </summary>
        public static Brand Get(long id)
        {
            Brand brand;
            using (var db = new Database())
            {
                brand = db.Query<Brand>($"SELECT * FROM {TbName} WHERE id = @id;", new { id }).FirstOrDefault();
            }
            if (brand == null)
                return null;
            using (var db = new Database())
            {
                // ToList gives an empty list, not null, when the brand has no links.
                brand.BranchesIds = db.Query<long>($"SELECT branch_id FROM brands_branches WHERE brand_id = @id;", new { id }).ToList();
            }
            return brand;
        }

        /// <summary>
        /// Overwrites every mapped column except id with the object's values, so fields left null
        /// are written as NULL. The second statement in the same batch sets brand_id on each branch
        /// whose id is in BranchesIds. Branches not in the list keep their current brand_id.
        /// </summary>
        public static void Update(Brand brand)
        {
            using (var db = new Database())
            {
                db.Execute($@"UPDATE {TbName} SET 
                    background_image = @backImg, 
                    background_original_name = @backOrig, 
                    logo = @logo, 
                    logo_original_name = @logoOrig, 
                    facebook_link = @fb, 
                    twitter_link = @tw, 
                    instagram_link = @inst, 
                    website_link = @website, 
                    section = @section, 
                    max_width = @width, 
                    max_height = @height, 
                    paragraph = @par, 
                    paragraph_title = @title,
                    redirect_link = @redirect WHERE id = @id; UPDATE branches SET brand_id = @id WHERE id IN @ids;",
                    new
                    {
                        backImg = brand.BackgroundImage,
                        backOrig = brand.BackgroundOriginalName,
                        logo = brand.Logo,
                        logoOrig = brand.LogoOriginalName,
                        fb = brand.FacebookLink,
                        tw = brand.TwitterLink,
                        inst = brand.InstagramLink,
                        website = brand.WebsiteLink,
                        section = brand.Section,
                        width = brand.MaxWidth,
                        height = brand.MaxHeight,
                        par = brand.Paragraph,
                        title = brand.Title,
                        id = brand.Id,
                        ids = brand.BranchesIds,
                        redirect = brand.RedirectLink
                    });
            }
        }

        /// <summary>
        /// Adds one brands_branches row per entry in BranchesIds in a single INSERT, with the brand
        /// id as a parameter and each branch id written into the SQL as a number. Null or empty
        /// BranchesIds writes nothing, because null?.Count &gt; 0 is false. Existing rows are not
        /// removed first.
        /// </summary>
        public static void InsertBrandsBranchesConnection(Brand brand)
        {
            using (var db = new Database())
            {
                if (brand.BranchesIds?.Count > 0)
                {
                    var sbInsert = new System.Text.StringBuilder();

                    sbInsert.Append("INSERT INTO brands_branches(brand_id, branch_id) VALUES");
                    foreach (var branchId in brand.BranchesIds)
                        sbInsert.Append($"(@brandId, {branchId}), ");
                    // Drops the trailing ", " after the last tuple, so "(@brandId, 5), (@brandId,
                    // 7), " ends as "(@brandId, 7)" before the semicolon.
                    sbInsert.Remove(sbInsert.Length - 2, 2);
                    sbInsert.Append(";");
                    db.Execute(sbInsert.ToString(), new { brandId = brand.Id });
                }
            }
        }

        /// <summary>
        /// Inserts the row and reads the new id back with SCOPE_IDENTITY() in the same batch, then
        /// stores it in brand.Id for later calls. A second connection then points the branches
        /// listed in BranchesIds at that id. brands_branches is not written here.
        /// </summary>
        public static void Insert(Brand brand)
        {
            using (var db = new Database())
            {
                var id = db.Query<long>($@"INSERT INTO {TbName}(background_image, background_original_name, logo, logo_original_name, facebook_link, twitter_link, instagram_link,
                    website_link, section, max_width, max_height, paragraph, paragraph_title, redirect_link) VALUES(@backImg, @backOrig, @logo, @logoOrig, @fb, @tw, @inst, @website, @section, @width, @height,
                    @par, @title, @redirect);SELECT SCOPE_IDENTITY();",
                        new
                        {
                            backImg = brand.BackgroundImage,
                            backOrig = brand.BackgroundOriginalName,
                            logo = brand.Logo,
                            logoOrig = brand.LogoOriginalName,
                            fb = brand.FacebookLink,
                            tw = brand.TwitterLink,
                            inst = brand.InstagramLink,
                            website = brand.WebsiteLink,
                            section = brand.Section,
                            width = brand.MaxWidth,
                            height = brand.MaxHeight,
                            par = brand.Paragraph,
                            title = brand.Title,
                            redirect = brand.RedirectLink
                        }).FirstOrDefault();
                brand.Id = id;
            }
            using(var db = new Database())
            {
                db.Execute($"UPDATE branches SET brand_id = @brandId WHERE id IN @ids;", new { brandId = brand.Id, ids = brand.BranchesIds });
            }
        }

        /// <summary>
        /// Uses the same branch filter as GetList without paging, giving the total that a paged
        /// list for that branch draws from.
        /// </summary>
        public static int Count(long branchId = 0)
        {
            using (var db = new Database())
            {
                if (branchId == 0)
                    return db.Query<int>($"SELECT COUNT(*) FROM {TbName};", new { }).FirstOrDefault();
                return db.Query<int>($"SELECT COUNT(*) FROM {TbName} WHERE id IN (SELECT brand_id FROM brands_branches WHERE branch_id = @branchId);", new { branchId }).FirstOrDefault();
            }
        }

        /// <summary>
        /// In one batch, deletes the branches rows whose brand_id is this brand before deleting the
        /// brand row itself.
        /// </summary>
        public static void Delete(long id)
        {
            using (var db = new Database())
            {
                db.Execute($"DELETE FROM branches WHERE brand_id = @id;DELETE FROM {TbName} WHERE id = @id;", new { id });
            }
        }
    }
}
