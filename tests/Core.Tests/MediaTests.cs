/*
 * Tests the Media entity: rows are inserted and read back through Get, GetList by ids, GetAll and
 * GetAllImages. The checks cover the URL, video type and thumbnail each row derives, and that
 * Delete removes the row from every list.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Entities;
using Xunit;

namespace Core.Tests
{
    [Collection("Database")]
    public class MediaTests
    {
        [Fact]
        public void InsertGetListAndDeleteMedia()
        {
            long image = Media.Insert(new Media { Name = "hall.jpg", OriginalName = "Hall.JPG", MediaType = Enums.MediaType.Image });
            // The link carries v=Tour1 among other query parameters, and only that video id is
            // expected in the thumbnail.
            long video = Media.Insert(new Media { Name = "tour.mp4", OriginalName = "Tour.mp4", MediaType = Enums.MediaType.Video, Link = "https://www.youtube.com/watch?v=Tour1&list=x" });

            Media stored = Media.Get(image);
            Assert.Equal(new[] { "hall.jpg", "Hall.JPG" }, new[] { stored.Name, stored.OriginalName });
            Assert.Equal(Enums.MediaType.Image, stored.MediaType);
            Assert.Equal("/media/hall.jpg", stored.Url);
            // A .mp4 name gives the video type video/mp4.
            Assert.Equal("video/mp4", Media.Get(video).VideoType);
            // The ids are sorted here because GetList's own order is not part of the check.
            Assert.Equal(new[] { image, video }, Media.GetList(new List<long> { image, video }).Select(m => m.Id).OrderBy(id => id));
            Assert.Equal("https://img.youtube.com/vi/Tour1/0.jpg", Media.GetAll().Single(m => m.Id == video).VideoThumbnail);
            Assert.Contains(Media.GetAll(), m => m.Id == image);

            Media.Delete(image);

            Assert.Null(Media.Get(image));
            Assert.DoesNotContain(Media.GetAll(), m => m.Id == image);
        }

        [Fact]
        public void GetAllImagesLeavesOutVideosButWorksOutThumbnailsOfLinkedImages()
        {
            long image = Media.Insert(new Media { Name = "logo.png", MediaType = Enums.MediaType.Image, Link = "https://www.youtube.com/watch?v=Img7" });
            long video = Media.Insert(new Media { Name = "ad.mp4", MediaType = Enums.MediaType.Video });

            List<Media> images = Media.GetAllImages();

            Assert.DoesNotContain(images, m => m.Id == video);
            // A thumbnail is worked out from the link even for an image row.
            Assert.Equal("https://img.youtube.com/vi/Img7/0.jpg", images.Single(m => m.Id == image).VideoThumbnail);
            Assert.All(images, m => Assert.Equal(Enums.MediaType.Image, m.MediaType));
        }
    }
}
