/*
 * Web-side counterpart of the product repository factory, with the same metadata, manager,
 * product-source and editor repositories, but brand and product access goes through the web
 * repository interfaces.
 */
using CALLAREL.DataModel.Repositories;

namespace CALLAREL.DataModel.Factories
{
    /// <summary>
    /// Unlike IProductRepositoryFactory, this interface does not extend IRepositoryFactory.
    /// </summary>
    public interface IWebProductRepositoryFactory
    {
        // Allgemein
        IMetadataRepository MetadataRepository { get; }

        // StammDatenbank
        IWebBrandRepository BrandRepository { get; }
        IWebProductRepository ProductRepository { get; }

        IManagerRepository ManagerRepository { get;}
        IProductSourceRepository ProductSourceRepository { get; }
        IEditorRepository EditorRepository { get; }
    }
}
