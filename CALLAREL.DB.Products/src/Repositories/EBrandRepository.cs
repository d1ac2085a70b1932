/*
 * Stores and queries brand entities through the generic NHibernate repository, adding id
 * assignment on save and brand-specific filters. Some methods call BeginNewSession and query
 * _unitOfWork.Session directly, while others reuse the base GetAllAsync and filter in memory.
 */
using JALDATIX.Nhibernate.Generators;
using JALDATIX.Nhibernate.Repositories;
using JALDATIX.Nhibernate.UnitOfWork;
using NHibernate.Linq;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DB.Products.Repositories
{
    public class EBrandRepository : GenericRepository<EBrandBase, Guid>, IBrandRepository
    {
        public EBrandRepository(NhibernateUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override async Task SaveAsync(EBrandBase brand)
        {
            // A brand with an empty Guid gets an id from GuidCombGenerator before the base save; a
            // brand with an id keeps it.
            if (brand.Id == Guid.Empty)
            {
                brand.SetId(GuidCombGenerator.Generate());
            }

            await base.SaveAsync(brand);
        }

        public async Task<List<EBrandBase>> GetOnlyVisibleAsync()
        {
            // Loads every brand and drops hidden ones in memory, whereas GetOnlyVisible filters
            // inside the query.
            IList<EBrandBase> brands = await GetAllAsync();
            List<EBrandBase> result = new List<EBrandBase>();
            foreach (var item in brands)
            {
                if (item.IsHidden == false)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        public List<EBrandBase> GetOnlyVisible()
        {
            BeginNewSession();
            return _unitOfWork.Session.Query<EBrandBase>().Where(x => !x.IsHidden).ToList();
        }

        public async Task<bool> HasAnyProductsAsync(EBrandBase brand)
        {
            BeginNewSession();
            // A brand counts as in use when at least one product references it; zero matches return
            // false.
            int count = await _unitOfWork.Session.Query<EProductBase>().Where(x => x.Brand == brand).CountAsync();
            return count > 0;
        }

        public async Task DeleteAllReadOnlyAsync()
        {
            // Loads all brands and deletes only read-only ones, one DeleteAsync each; an empty
            // list deletes nothing.
            var brands = await GetAllAsync();
            foreach (var brand in brands)
            {
                if (brand.IsReadOnly)
                {
                    await DeleteAsync(brand);
                }
            }
        }

        public async Task<bool> IdExistsAsync(Guid id)
        {
            BeginNewSession();
            // Counts matches instead of loading the entity; any count above zero means the id
            // exists.
            var count = await _unitOfWork.Session.Query<EBrandBase>().Where(x => x.Id == id).CountAsync();
            return count > 0;
        }
    }
}
