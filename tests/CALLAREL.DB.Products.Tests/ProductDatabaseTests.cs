/*
 * Tests the product database end to end through the repository factory of a DBContext opened on a
 * file. The tests save brands, products, managers, product sources and editors, then read them
 * back, count them, filter them by visibility and delete them. Each test gets a fresh folder from
 * the constructor and opens the same file one or more times with Open. A later Open creates a new
 * DBContext on that file, and the tests read data back "after reopening" through it. SaveBrand and
 * SaveProduct return the instance they saved, so later queries can use its Id. Dispose deletes the
 * folder with the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Factories;
using Xunit;

namespace CALLAREL.DB.Products.Tests
{
    /// <summary>
    /// Each test works on its own database file in a temp folder, deleted at the end.
    /// </summary>
    public class ProductDatabaseTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance of the class per test, so each test gets its own folder and
        /// never shares a database file. The Guid in format N has no dashes.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "products-" + Guid.NewGuid().ToString("N"));
        private readonly string path;

        public ProductDatabaseTests()
        {
            Directory.CreateDirectory(folder);
            path = Path.Combine(folder, "products.fdb");
        }

        // The pooled connections are left open: clearing the pools after a failed mapping hangs
        // in the embedded client, and the files go anyway.
        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Each call builds a new DBContext on the same file and hands back only its repository
        /// factory; the context itself is neither kept nor disposed here.
        /// </summary>
        private IProductRepositoryFactory Open() => new DBContext(path).RepositoryFactory;

        private static async Task<EBrand> SaveBrand(IProductRepositoryFactory db, string name, bool hidden = false)
        {
            var brand = new EBrand { Name = name, IsHidden = hidden };
            await db.BrandRepository.SaveAsync(brand);
            return brand;
        }

        private static async Task<EProduct> SaveProduct(IProductRepositoryFactory db, EBrand brand, string name, bool hidden = false)
        {
            // ImagePath is derived from the name, e.g. "B1" gives "B1.png"; hidden defaults to
            // false, as in SaveBrand.
            var product = new EProduct { Name = name, Brand = brand, IsHidden = hidden, ImagePath = name + ".png" };
            await db.ProductRepository.SaveAsync(product);
            return product;
        }

        [Fact]
        public async Task BrandsAndProducts_AreReadBackAfterReopening()
        {
            var db = Open();
            var brand = await SaveBrand(db, "Alpha");
            // Unlike SaveProduct, this sets its own ImagePath and a one-item category list, so
            // both can be checked after reopening.
            var product = new EProduct { Name = "Cream", Brand = brand, ImagePath = "cream.png", Categories = new List<ProductCategory> { ProductCategory.Cleansing } };
            await db.ProductRepository.SaveAsync(product);

            var reopened = Open();
            var brands = await reopened.BrandRepository.GetAllAsync();
            // Assert.Single fails on zero brands or on more than one, so saving the product with
            // its brand must not have stored the brand a second time.
            Assert.Equal("Alpha", Assert.Single(brands).Name);
            Assert.True(await reopened.BrandRepository.IdExistsAsync(brand.Id));
            var read = (EProduct)await reopened.ProductRepository.GetByIdAsync(product.Id);
            Assert.Equal("Cream", read.Name);
            Assert.Equal("Alpha", read.Brand.Name);
            Assert.Equal(ProductCategory.Cleansing, Assert.Single(read.Categories));
            Assert.Equal("cream.png", await reopened.ProductRepository.GetImagePathByIdAsync(product.Id));
            // Of the two ids passed, only the saved product's exists, so the fresh Guid is
            // filtered out and the result is that one id.
            Assert.Equal(new[] { product.Id }, await reopened.ProductRepository.GetExistingIdsAsync(new[] { product.Id, Guid.NewGuid() }));
        }

        [Fact]
        public async Task ActiveQueries_ReturnOnlyProductsOfVisibleBrands()
        {
            var db = Open();
            var visible = await SaveBrand(db, "Visible");
            var hidden = await SaveBrand(db, "Hidden", hidden: true);
            await SaveProduct(db, visible, "Shown");
            await SaveProduct(db, visible, "Hidden product", hidden: true);
            await SaveProduct(db, hidden, "Of hidden brand");

            // There are three products: "Shown" and "Hidden product" under the visible brand, and
            // "Of hidden brand" under the hidden one. This query keeps the products of visible
            // brands even when a product is itself hidden, so it gives two. OrderBy makes the
            // comparison independent of query order.
            var byActiveBrands = await db.ProductRepository.GetByActiveBrandsAsync(db.BrandRepository);
            Assert.Equal(new[] { "Hidden product", "Shown" }, byActiveBrands.Select(x => x.Name).OrderBy(x => x));
            // This query also drops hidden products, which leaves only "Shown".
            var active = await db.ProductRepository.GetOnlyActiveAsync(db.BrandRepository);
            Assert.Equal("Shown", Assert.Single(active).Name);
            Assert.Equal("Visible", Assert.Single(db.BrandRepository.GetOnlyVisible()).Name);
        }

        [Fact]
        public async Task Counts_AndHasAnyProducts_GoByBrand()
        {
            var db = Open();
            var alpha = await SaveBrand(db, "Alpha");
            var beta = await SaveBrand(db, "Beta");
            // Both products go under alpha, so the counts are 2 for alpha, 0 for beta and 2 in
            // all, and only alpha has any products.
            await db.ProductRepository.SaveMultipleAsync(new[] { new EProduct { Name = "A1", Brand = alpha }, new EProduct { Name = "A2", Brand = alpha } });

            Assert.Equal(2, await db.ProductRepository.GetNumberProductsByBrandAsync(alpha));
            Assert.Equal(0, await db.ProductRepository.GetNumberProductsByBrandAsync(beta));
            Assert.Equal(2, await db.ProductRepository.GetNumberProductsAsync());
            Assert.True(await db.BrandRepository.HasAnyProductsAsync(alpha));
            Assert.False(await db.BrandRepository.HasAnyProductsAsync(beta));
        }

        [Fact]
        public async Task Deletes_RemoveOnlyTheirProductsAndBrands()
        {
            var db = Open();
            var alpha = await SaveBrand(db, "Alpha");
            var beta = await SaveBrand(db, "Beta");
            await SaveProduct(db, alpha, "A1");
            var b1 = await SaveProduct(db, beta, "B1");
            var b2 = await SaveProduct(db, beta, "B2");
            // B2 is marked read-only and the change is written with UpdateAsync, so
            // DeleteAllReadOnlyAsync removes it and nothing else.
            b2.SetAsReadOnly();
            await db.ProductRepository.UpdateAsync(b2);

            await db.ProductRepository.DeleteAllReadOnlyAsync();
            Assert.False(await db.ProductRepository.IdExistsAsync(b2.Id));
            // A1 goes with alpha and B2 is already gone, which leaves B1 as the only product.
            await db.ProductRepository.DeleteByBrandAsync(alpha);
            Assert.Equal("B1", Assert.Single(await db.ProductRepository.GetAllAsync()).Name);
            await db.ProductRepository.DeleteAsync(b1);
            // B1 was just deleted, so no products remain; alpha is the only read-only brand, so
            // deleting read-only brands leaves Beta alone.
            alpha.SetIsReadOnly(true);
            await db.BrandRepository.UpdateAsync(alpha);
            await db.BrandRepository.DeleteAllReadOnlyAsync();
            Assert.Equal("Beta", Assert.Single(await db.BrandRepository.GetAllAsync()).Name);
        }

        [Fact]
        public async Task FailedSave_IsRolledBack_SoDisposeDoesNotRetryIt()
        {
            // The context is kept in a variable, unlike in Open, so that its UnitOfWork can be
            // disposed after the failed save.
            var context = new DBContext(path);
            var brand = await SaveBrand(context.RepositoryFactory, "Alpha");
            // The name is longer than its 255-character column, so the flush in Commit fails.
            await Assert.ThrowsAnyAsync<Exception>(() => SaveProduct(context.RepositoryFactory, brand, new string('x', 300)));

            // The test fails if Dispose throws after the rolled-back save. A fresh context then
            // shows that the brand saved before the failure is still there, and alone.
            context.UnitOfWork.Dispose();
            Assert.Equal("Alpha", Assert.Single(await Open().BrandRepository.GetAllAsync()).Name);
        }

        [Fact]
        public async Task ManagersSourcesAndEditors_AreStoredWithTheirBrands()
        {
            var db = Open();
            var alpha = await SaveBrand(db, "Alpha");
            var beta = await SaveBrand(db, "Beta");
            // The manager is looked up again by its UserId. The product source is found by its
            // access code "CODE", and both brands are attached to it.
            var manager = new EManager("Manager", Guid.NewGuid());
            await db.ManagerRepository.SaveOrUpdateAsync(manager);
            var source = new EProductSource("Source", Guid.NewGuid(), "secret", "login", "CODE", manager) { Brands = new List<EBrandBase> { alpha, beta } };
            await db.ProductSourceRepository.SaveOrUpdateAsync(source);
            var editor = new EEditor("Editor", Guid.NewGuid(), source, new[] { alpha });
            await db.EditorRepository.SaveOrUpdateAsync(editor);
            // A brand can be given to several editors.
            await db.EditorRepository.SaveOrUpdateAsync(new EEditor("Second editor", Guid.NewGuid(), source, new[] { alpha, beta }));

            var reopened = Open();
            Assert.True(await reopened.ManagerRepository.ExistsByUserIdAsync(manager.UserId));
            Assert.Equal("Manager", (await reopened.ManagerRepository.GetByUserIdAsync(manager.UserId)).Name);
            var read = await reopened.ProductSourceRepository.GetByAccessCodeAsync("CODE");
            Assert.Equal(new[] { "Alpha", "Beta" }, read.Brands.Select(x => x.Name).OrderBy(x => x));
            Assert.Equal("Manager", read.Manager.Name);
            Assert.True(await reopened.ProductSourceRepository.HasAnyBrandsByIdAsync(source.Id));
            Assert.Equal(source.Id, Assert.Single(await reopened.ProductSourceRepository.GetAllByManagerAsync(manager)).Id);
            Assert.Equal(source.Id, (await reopened.ProductSourceRepository.GetByEditorAsync(editor)).Id);
            // Ordering by name puts "Editor" (Alpha only) before "Second editor" (Alpha and Beta),
            // so index 0 has one brand and index 1 has two.
            var editors = (await reopened.EditorRepository.GetAllByProductSourceAsync(source)).OrderBy(x => x.Name).ToList();
            Assert.Equal("Alpha", Assert.Single(editors[0].Brands).Name);
            Assert.Equal(2, editors[1].Brands.Count);
            Assert.Equal("Source", editors[0].ProductSource.Name);
            Assert.True(await reopened.EditorRepository.HasAnyEditorByProductSource(source));
        }
    }
}
