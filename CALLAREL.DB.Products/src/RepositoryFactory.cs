/*
 * Builds the six repositories of the product database once, handing each the same
 * NhibernateUnitOfWork, and exposes them under their data-model interfaces.
 */
using JALDATIX.Nhibernate.UnitOfWork;
using CALLAREL.DataModel.Factories;
using CALLAREL.DataModel.Repositories;
using CALLAREL.DB.Products.Repositories;

namespace CALLAREL.DB.Products
{
    /// <summary>
    /// The repositories of the product database, all on one unit of work.
    /// </summary>
    public class RepositoryFactory : IProductRepositoryFactory
    {
        /// <summary>
        /// All repositories receive this one unitOfWork and so share its Session property; the
        /// product queries that take an IBrandRepository can be given BrandRepository from here.
        /// </summary>
        public RepositoryFactory(NhibernateUnitOfWork unitOfWork)
        {
            MetadataRepository = new MetadataRepository(unitOfWork);
            BrandRepository = new EBrandRepository(unitOfWork);
            ProductRepository = new EProductRepository(unitOfWork);
            ManagerRepository = new EManagerRepository(unitOfWork);
            ProductSourceRepository = new EProductSourceRepository(unitOfWork);
            EditorRepository = new EEditorRepository(unitOfWork);
        }

        public IMetadataRepository MetadataRepository { get; }
        public IBrandRepository BrandRepository { get; }
        public IProductRepository ProductRepository { get; }
        public IManagerRepository ManagerRepository { get; }
        public IProductSourceRepository ProductSourceRepository { get; }
        public IEditorRepository EditorRepository { get; }
    }
}
