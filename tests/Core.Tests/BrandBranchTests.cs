/*
 * Tests brands and branches together, since a brand's BranchesIds is kept through each branch's
 * BrandId. The helpers insert a branch, or insert a brand and then call
 * InsertBrandsBranchesConnection to link its listed branches. The tests check round-tripping,
 * relinking on Update, removal of branches on Delete, filtering and paging by branch, and which
 * column pairs DeleteBranchImage accepts.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Entities;
using Xunit;

namespace Core.Tests
{
    [Collection("Database")]
    public class BrandBranchTests
    {
        /// <summary>
        /// Fills image slots 1 and 10 only, leaving the others empty, and returns the id that
        /// Branch.Insert gives back.
        /// </summary>
        static long AddBranch(string shortAddress, long brandId = 0)
        {
            return Branch.Insert(new Branch { Address = "Long " + shortAddress, ShortAddress = shortAddress, Image1 = "front.jpg", ImageOriginalName1 = "Front.jpg", Image10 = "back.jpg", BrandId = brandId });
        }

        /// <summary>
        /// Brand.Insert is expected to set brand.Id, which the linking call then needs, so the two
        /// calls must stay in this order.
        /// </summary>
        static Brand AddBrand(string title, List<long> branchesIds)
        {
            var brand = new Brand { Title = title, Paragraph = "About " + title, Logo = "logo.png", BackgroundImage = "bg.jpg", Section = Enums.BrandSection.JointVenture, MaxWidth = 200, MaxHeight = 100, BranchesIds = branchesIds };
            Brand.Insert(brand);
            Brand.InsertBrandsBranchesConnection(brand);
            return brand;
        }

        [Fact]
        public void InsertGetUpdateAndDeleteABrand()
        {
            long branch = AddBranch("Brand st. 1");
            Brand brand = AddBrand("Pasta", new List<long> { branch });

            Assert.NotEqual(0, brand.Id);
            // The link is stored on the branch side: the branch's BrandId now holds the brand's
            // id.
            Assert.Equal(brand.Id, Branch.Get(branch).BrandId);
            Brand stored = Brand.Get(brand.Id);
            Assert.Equal(new[] { "Pasta", "About Pasta" }, new[] { stored.Title, stored.Paragraph });
            Assert.Equal(Enums.BrandSection.JointVenture, stored.Section);
            Assert.Equal(new[] { 200, 100 }, new[] { stored.MaxWidth, stored.MaxHeight });
            // BranchesIds is rebuilt from the linked branches when the brand is read.
            Assert.Equal(new[] { branch }, stored.BranchesIds);
            Assert.Equal("/media/logo.png", stored.LogoUrl);
            Assert.Equal("/media/bg.jpg", stored.BackgroundImageUrl);

            long other = AddBranch("Brand st. 2");
            stored.Title = "Pizza";
            stored.RedirectLink = "https://pizza.example.com";
            stored.BranchesIds = new List<long> { other };
            // Update with a new BranchesIds is expected to link the other branch to this brand.
            Brand.Update(stored);
            Brand updated = Brand.Get(brand.Id);
            Assert.Equal(new[] { "Pizza", "https://pizza.example.com" }, new[] { updated.Title, updated.RedirectLink });
            Assert.Equal(brand.Id, Branch.Get(other).BrandId);

            Brand.Delete(brand.Id);
            // Both branches are expected gone after the brand is deleted, including the one linked
            // before the update.
            Assert.Null(Branch.Get(branch));
            Assert.Null(Branch.Get(other));
            // A raw query checks the brands row itself.
            Assert.Null(new Database().Query<Brand>("SELECT * FROM brands WHERE id = @id;", new { brand.Id }).FirstOrDefault());
        }

        [Fact]
        public void ABrandMayHaveNoBranchListAndAMissingIdGivesNull()
        {
            // A null branch list must be accepted by both the linking call and Update.
            Brand brand = AddBrand("Alone", null);
            Brand.Update(brand);

            // With no linked branches, Get gives an empty list rather than null.
            Assert.Empty(Brand.Get(brand.Id).BranchesIds);
            // No row has id -1, so Get returns null.
            Assert.Null(Brand.Get(-1));
        }

        [Fact]
        public void GetListAndCountFilterByBranchAndPageByLimit()
        {
            long branch = AddBranch("Shared st. 1");
            Brand first = AddBrand("First", new List<long> { branch });
            Brand second = AddBrand("Second", new List<long> { branch });
            // A brand with no branches must not show up under the branch filter.
            AddBrand("Elsewhere", new List<long>());
            int all = Brand.Count();

            // Brands sharing the branch come back in the order they were added.
            Assert.Equal(new[] { first.Id, second.Id }, Brand.GetList(branch).Select(b => b.Id));
            Assert.Equal(2, Brand.Count(branch));
            // Skipping one match and taking one gives the second brand.
            Assert.Equal(new[] { second.Id }, Brand.GetList(branch, 1, 1).Select(b => b.Id));
            Assert.Equal(all, Brand.GetList().Count);
            // Branch 0 turns the filter off: a limit of 2 gives two rows, and skip 1 with limit 1
            // gives the second row of the full list.
            Assert.Equal(2, Brand.GetList(0, 0, 2).Count);
            Assert.Equal(Brand.GetList().Skip(1).First().Id, Brand.GetList(0, 1, 1).Single().Id);
        }

        [Fact]
        public void InsertGetUpdateListAndDeleteBranches()
        {
            long brand = AddBrand("Sorted", new List<long>()).Id;
            // B street is added before A street, so sorting by short address can be told apart
            // from insertion order.
            long b = AddBranch("B street", brand), a = AddBranch("A street", brand);

            Branch stored = Branch.Get(a);
            Assert.Equal(new[] { "Long A street", "A street", "Front.jpg" }, new[] { stored.Address, stored.ShortAddress, stored.ImageOriginalName1 });
            // An empty image slot gives just the /media/ prefix.
            Assert.Equal(new[] { "/media/front.jpg", "/media/", "/media/back.jpg" }, new[] { stored.Image1Url, stored.Image2Url, stored.Image10Url });
            // The brand's branches are expected sorted by ShortAddress, A before B.
            Assert.Equal(new[] { a, b }, Branch.GetList(brand).Select(x => x.Id));
            Assert.Contains(Branch.GetList(), x => x.Id == b);

            stored.ShortAddress = "C street";
            stored.Image5 = "side.jpg";
            Branch.Update(stored);
            // Renaming A street to C street moves it after B street, so the sort follows the
            // stored ShortAddress.
            Assert.Equal(new[] { b, a }, Branch.GetList(brand).Select(x => x.Id));
            Assert.Equal("side.jpg", Branch.Get(a).Image5);

            Branch.Delete(a);
            Assert.Null(Branch.Get(a));
            Assert.Equal(new[] { b }, Branch.GetList(brand).Select(x => x.Id));
        }

        [Fact]
        public void DeleteBranchImageClearsOnlyImageSlots()
        {
            long id = AddBranch("Image st. 1");

            // Only a matching image_N and image_original_name_N pair is accepted, here for N of 1
            // and 10.
            Assert.True(Branch.DeleteBranchImage(id, "image_1", "image_original_name_1"));
            Assert.True(Branch.DeleteBranchImage(id, "image_10", "image_original_name_10"));
            // Mismatched numbers, a non-image column, extra characters, null and slot 0 all return
            // false.
            foreach (var (col1, col2) in new[] { ("image_11", "image_original_name_1"), ("image_1", "address"), ("image_1;", "image_2"), (null, "image_2"), ("image_0", "image_2") })
                Assert.False(Branch.DeleteBranchImage(id, col1, col2));

            Branch branch = Branch.Get(id);
            // The two accepted calls cleared their columns to empty strings, while the address
            // stayed.
            Assert.Equal(new[] { "", "", "" }, new[] { branch.Image1, branch.ImageOriginalName1, branch.Image10 });
            Assert.Equal("Long Image st. 1", branch.Address);
        }
    }
}
