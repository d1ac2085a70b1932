/*
 * Groups the product-database repositories behind one factory, so callers reach metadata, brands,
 * products, managers, product sources and editors through a single object. It also inherits the
 * members of IRepositoryFactory.
 */
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DataModel.Factories
{
    public interface IProductRepositoryFactory : IRepositoryFactory
    {
        // Allgemein
        IMetadataRepository MetadataRepository { get; }

        // StammDatenbank
        IBrandRepository BrandRepository { get; }
        IProductRepository ProductRepository { get; }
        IManagerRepository ManagerRepository { get; }

        IProductSourceRepository ProductSourceRepository { get; }
        IEditorRepository EditorRepository { get; }
    }
}
