/*
 * Tests the Page entity, whose rows are fixed by an Enums.Page id, and the slider data kept with
 * the index and about-us pages. Tests write through the update methods and read back through the
 * per-page getters. They check media URLs, which pages keep their own social links, how nulls are
 * stored, slider order and thumbnails, and the empty page returned when a row is missing. Since
 * all tests reuse the same rows, each one writes what it then checks.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Entities;
using Xunit;

namespace Core.Tests
{
    [Collection("Database")]
    public class PageTests
    {
        /// <summary>
        /// Returns the new media id for use in slider id lists.
        /// </summary>
        static long AddMedia(string name, Enums.MediaType type, string link = null)
        {
            return Media.Insert(new Media { Name = name, OriginalName = "original " + name, MediaType = type, Link = link });
        }

        [Fact]
        public void UpdateSavesAPageAndEachGetterReadsItsOwnRow()
        {
            // Each getter below is expected to return the row of its own page id.
            Page.UpdateBrandsPage(new Page { Id = Enums.Page.Brands, Paragraph1 = "Our brands", BackgroundImage1 = "b1.jpg", BackgroundImage2 = "b2.jpg", File = "menu.pdf", Email1 = "info@example.com" });

            Page brands = Page.GetBrands();
            Assert.Equal("Our brands", brands.Paragraph1);
            Assert.Equal("info@example.com", brands.Email1);
            // Image and file names come back as URLs under /media/.
            Assert.Equal("/media/b1.jpg", brands.BackgroundImage1Url);
            Assert.Equal("/media/b2.jpg", brands.BackgroundImage2Url);
            Assert.Equal("/media/menu.pdf", brands.FileUrl);
            Assert.Equal(Enums.Page.News, Page.GetNews().Id);
            Assert.Equal(Enums.Page.Awards, Page.GetAwards().Id);
            Assert.Equal(Enums.Page.Gallery, Page.GetGallery().Id);
            Assert.Equal(Enums.Page.Inquire, Page.GetInquire().Id);
            Assert.Equal(Enums.Page.Footer, Page.GetFooter().Id);
            Assert.Equal(Enums.Page.Index, Page.Get(Enums.Page.Index).Id);
        }

        [Fact]
        public void SocialLinksAreKeptOnlyForIndexAndFooterAndNullsAreStoredEmpty()
        {
            // The index page's null TwitterLink is expected to be stored as an empty string.
            Page.Update(new Page { Id = Enums.Page.Index, FacebookLink = "fb/index", TwitterLink = null, InstagramLink = "ig/index", WebsiteLink = "web/index" });
            Page.Update(new Page { Id = Enums.Page.Footer, FacebookLink = "fb/footer", TwitterLink = "tw/footer", InstagramLink = "ig/footer", WebsiteLink = "web/footer" });
            // The news page's null File is expected to be stored as an empty string too.
            Page.Update(new Page { Id = Enums.Page.News, FacebookLink = "fb/news", TwitterLink = "tw/news", InstagramLink = "ig/news", WebsiteLink = "web/news", File = null });

            Page index = Page.Get(Enums.Page.Index), footer = Page.GetFooter(), news = Page.GetNews();
            Assert.Equal(new[] { "fb/index", "", "ig/index", "web/index" }, new[] { index.FacebookLink, index.TwitterLink, index.InstagramLink, index.WebsiteLink });
            Assert.Equal(new[] { "fb/footer", "tw/footer", "ig/footer", "web/footer" }, new[] { footer.FacebookLink, footer.TwitterLink, footer.InstagramLink, footer.WebsiteLink });
            // Only the index and footer pages keep their own social links; the news page reads the
            // index page's links instead.
            Assert.Equal(new[] { "fb/index", "", "ig/index", "web/index" }, new[] { news.FacebookLink, news.TwitterLink, news.InstagramLink, news.WebsiteLink });
            Assert.Equal("", news.File);
        }

        [Fact]
        public void UpdateIndexReplacesTheSliderAndGetIndexReadsItInMediaOrder()
        {
            long image = AddMedia("slide.jpg", Enums.MediaType.Image);
            long video = AddMedia("clip.mp4", Enums.MediaType.Video, "https://www.youtube.com/watch?v=AbC123&t=42");
            // The slider ids are given video first.
            Page.UpdateIndex(new Page { Id = Enums.Page.Index, Paragraph1 = "Welcome", SliderMediaIds = new[] { video, image } });

            Page index = Page.GetIndex();

            Assert.Equal("Welcome", index.Paragraph1);
            // GetIndex returns the slider in media order, image first.
            Assert.Equal(new[] { image, video }, index.SliderMedia.Select(m => m.Id));
            // Only the video's link gives a thumbnail; the image without a link gets null.
            Assert.Null(index.SliderMedia[0].VideoThumbnail);
            Assert.Equal("https://img.youtube.com/vi/AbC123/0.jpg", index.SliderMedia[1].VideoThumbnail);

            // An update with no slider ids clears the slider.
            Page.UpdateIndex(new Page { Id = Enums.Page.Index, Paragraph1 = "Welcome" });
            Assert.Empty(Page.GetIndex().SliderMedia);
        }

        [Fact]
        public void GetIndexAndGetAboutUsGiveAnEmptyPageWhenTheRowIsMissing()
        {
            // Two page rows are deleted here and put back in finally, so other tests still find
            // them.
            new Database().Execute("DELETE FROM pages WHERE id IN (1, 2);", new { });
            try
            {
                Page index = Page.GetIndex(), aboutUs = Page.GetAboutUs();

                // With the row missing, both getters return a new empty Page: its slider lists are
                // null and its Id is the enum's zero value.
                Assert.Null(index.SliderMedia);
                Assert.Null(aboutUs.AboutUsSliderItems);
                Assert.Equal((Enums.Page)0, index.Id);
            }
            finally
            {
                new Database().Execute("INSERT INTO pages(id) VALUES (1), (2);", new { });
            }
        }

        [Fact]
        public void UpdateAboutUsReplacesTheSliderFromItsParallelArrays()
        {
            long person = AddMedia("anna.jpg", Enums.MediaType.Image);
            long video = AddMedia("talk.mp4", Enums.MediaType.Video, "https://www.youtube.com/watch?v=Xy9");
            // The about-us slider comes as parallel arrays, with each entry matched to the media
            // id at the same index; the video comes first.
            Page.UpdateAboutUs(new Page
            {
                Id = Enums.Page.AboutUs,
                Paragraph1 = "About us",
                SliderMediaIds = new[] { video, person },
                SliderMediaNames = new[] { "Ben", "Anna" },
                SliderMediaSurnames = new[] { "Berg", null },
                SliderMediaRoles = new[] { "Chef", "Owner" },
                SliderMediaParagraphs = new[] { "Cooks", "Founded it" },
                SliderMediaFacebookLinks = new[] { "fb/ben", null },
                SliderMediaTwitterLinks = new string[] { null, null },
                SliderMediaInstagramLinks = new[] { "ig/ben", "ig/anna" },
                SliderMediaWebsiteLinks = new[] { "web/ben", "web/anna" },
            });

            Page page = Page.GetAboutUs();
            List<AboutUsMedia> people = AboutUsMedia.GetListForAboutUsSlider();

            Assert.Equal("About us", page.Paragraph1);
            // Items are expected in media order, so Anna, tied to the image added first, leads.
            Assert.Equal(new[] { "Anna", "Ben" }, page.AboutUsSliderItems.Select(i => i.Name));
            Assert.Equal(new[] { "Anna", "Ben" }, AboutUsSliderItem.GetList().Select(i => i.Name));
            AboutUsSliderItem anna = page.AboutUsSliderItems[0];
            // Anna's null surname and null Facebook and Twitter links are stored as empty strings.
            Assert.Equal(new[] { "", "Owner", "Founded it", "", "", "ig/anna", "web/anna" }, new[] { anna.Surname, anna.Role, anna.Paragraph, anna.FacebookLink, anna.TwitterLink, anna.InstagramLink, anna.WebsiteLink });
            // GetListForAboutUsSlider pairs each item with its media row, in the same order.
            Assert.Equal(new[] { person, video }, people.Select(p => p.Media.Id));
            Assert.Equal(new[] { "Anna", "Ben" }, people.Select(p => p.Name));
            Assert.Null(people[0].Media.VideoThumbnail);
            Assert.Equal("https://img.youtube.com/vi/Xy9/0.jpg", people[1].Media.VideoThumbnail);
        }
    }
}
