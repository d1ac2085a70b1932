/*
 * Stores and queries products of every kind in the product database through their shared base type
 * EProductBase. Saves give an empty Id a comb Guid before writing; the multi-item saves and
 * deletes run in one session and commit once at the end, while deletes by brand or by read-only
 * flag run as bulk statements in the database. Queries by visible brands first ask the given
 * IBrandRepository for those brands and then filter products by their ids. Every method calls
 * BeginNewSession before using _unitOfWork.Session.
 */
using JALDATIX.Nhibernate.Repositories;
using JALDATIX.Nhibernate.Generators;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Products.Repositories
{
    public class EProductRepository : GenericRepository<EProductBase, Guid>, IProductRepository
    {
        public EProductRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override async Task SaveAsync(EProductBase product)
        {
            // Only an empty Id gets a new comb identifier, as for brands.
            if (product.Id == Guid.Empty)
                product.SetId(GuidCombGenerator.Generate());

            // The Id is set before the base save, so the entity is written under the key chosen
            // here; a non-empty Id passed in is kept as it is.
            await base.SaveAsync(product);
        }

        /// <summary>
        /// Saves all products in one session and commits once after the loop; if one save throws,
        /// CommitAsync is not reached.
        /// </summary>
        public async Task SaveMultipleAsync(IEnumerable<EProductBase> products)
        {
            BeginNewSession();
            // The sequence is enumerated once, inside the open session, so a lazy sequence is
            // evaluated here.
            foreach (var product in products)
            {
                if (product.Id == Guid.Empty)
                    product.SetId(GuidCombGenerator.Generate());
                await _unitOfWork.Session.SaveAsync(product);
            }
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Deletes each product through the session and commits once at the end, so all the deletes
        /// go into one commit.
        /// </summary>
        public async Task DeleteMultipleAsync(IEnumerable<EProductBase> products)
        {
            BeginNewSession();
            foreach (var product in products)
                await _unitOfWork.Session.DeleteAsync(product);
            await _unitOfWork.CommitAsync();
        }

        public async Task<IList<EProductBase>> GetByBrandsAsync(IEnumerable<EBrandBase> brands)
        {
            // The brand ids are gathered into a list before the session starts, so the Contains
            // below becomes an IN over plain ids; with no brands the list is empty and no product
            // matches.
            var brandIds = brands.Select(x => x.Id).ToList();
            BeginNewSession();
            return await _unitOfWork.Session.Query<EProductBase>().Where(x => brandIds.Contains(x.Brand.Id)).ToListAsync();
        }

        /// <summary>
        /// The products of the brands that are not hidden.
        /// </summary>
        public async Task<IList<EProductBase>> GetByActiveBrandsAsync(IBrandRepository brandRepo) =>
            await GetByBrandsAsync(await brandRepo.GetOnlyVisibleAsync());

        /// <summary>
        /// The products that are not hidden, of the brands that are not hidden.
        /// </summary>
        public async Task<IList<EProductBase>> GetOnlyActiveAsync(IBrandRepository brandRepo)
        {
            // Visible brands are fetched through the other repository before this one begins its
            // session; only then is this query built over their ids.
            var brandIds = (await brandRepo.GetOnlyVisibleAsync()).Select(x => x.Id).ToList();
            BeginNewSession();
            // Both filters run in the database. Example: brand A visible, brand B hidden, products
            // P1 of A, hidden P2 of A and P3 of B give only P1.
            return await _unitOfWork.Session.Query<EProductBase>().Where(x => !x.IsHidden && brandIds.Contains(x.Brand.Id)).ToListAsync();
        }

        public async Task DeleteByBrandAsync(EBrandBase brand)
        {
            BeginNewSession();
            // A bulk delete in the database: matching products are not loaded, so no entity-level
            // cascades or interceptors run for them; the brand is compared by its identifier.
            await _unitOfWork.Session.Query<EProductBase>().Where(x => x.Brand == brand).DeleteAsync();
            await _unitOfWork.CommitAsync();
        }

        public async Task DeleteAllReadOnlyAsync()
        {
            BeginNewSession();
            // IsReadOnly is one of the private-setter properties the product configurator maps
            // through its backing field, which is what lets it be filtered on here; the delete is
            // a bulk statement as in DeleteByBrandAsync.
            await _unitOfWork.Session.Query<EProductBase>().Where(x => x.IsReadOnly).DeleteAsync();
            await _unitOfWork.CommitAsync();
        }

        public Task<int> GetNumberProductsAsync()
        {
            BeginNewSession();
            // Counts rows of the shared table, so products of every kind are included.
            return _unitOfWork.Session.Query<EProductBase>().CountAsync();
        }

        public Task<int> GetNumberProductsByBrandAsync(EBrandBase brand)
        {
            BeginNewSession();
            return _unitOfWork.Session.Query<EProductBase>().Where(x => x.Brand == brand).CountAsync();
        }

        public Task<string> GetImagePathByIdAsync(Guid id)
        {
            BeginNewSession();
            // Only the ImagePath column is read; null both when no product has the id and when its
            // path is null.
            return _unitOfWork.Session.Query<EProductBase>().Where(x => x.Id == id).Select(x => x.ImagePath).FirstOrDefaultAsync();
        }

        public async Task<IEnumerable<Guid>> GetExistingIdsAsync(IEnumerable<Guid> ids)
        {
            var wanted = ids.ToList();
            BeginNewSession();
            // Returns those of the given ids that are stored; ids not found are dropped and
            // duplicates in the input do not repeat. Example: asking for a, b, a where only a is
            // stored gives a.
            return await _unitOfWork.Session.Query<EProductBase>().Where(x => wanted.Contains(x.Id)).Select(x => x.Id).ToListAsync();
        }

        public Task<bool> IdExistsAsync(Guid id)
        {
            BeginNewSession();
            return _unitOfWork.Session.Query<EProductBase>().AnyAsync(x => x.Id == id);
        }
    }
}
