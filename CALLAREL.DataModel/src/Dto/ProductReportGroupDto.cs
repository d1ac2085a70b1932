using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.Product;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace CALLAREL.DataModel.Dto
{
    /// <summary>
    /// DTO-Klasse der <see cref="ProductReportGroup"/>-Serializable.
    /// </summary>
    public class ProductReportGroupDto
    {
        /// <summary>
        /// Gibt die Kategorie an, die ein mit dieser Klasse versorgtes <see cref="ProductReportGroup"/>-Objekt
        /// deklariert.
        /// </summary>
        [JsonPropertyName(nameof(ProductReportGroup.Category))]
        public ProductCategory Category { get; set; }

        /// <summary>
        /// Gibt die Liste der Produkte an, die ein mit dieser Klasse versorgtes <see cref="ProductReportGroup"/>-Objekt
        /// deklariert.
        /// </summary>
        [JsonPropertyName(nameof(ProductReportGroup.Products))]
        public List<SessionEProductDto> Products { get; set; }

        /// <summary>
        /// Konvertiert das <see cref="ProductReportGroupDto"/>-Objekt in ein 
        /// <see cref="ProductReportGroup"/>-Objekt.
        /// </summary>
        /// <returns>Als <see cref="ProductReportGroup"/> serialisierbares
        /// <see cref="ProductReportGroupDto"/>-Objekt.</returns>
        public ProductReportGroup ToProductReportGroup() => DtoToProductReportGroup(this);

        /// <summary>
        /// Konvertiert das <see cref="ProductReportGroup"/>-Objekt in ein DTO-Objekt
        /// der Klasse <see cref="ProductReportGroupDto"/>.
        /// </summary>
        /// <param name="group">Das zu konvertierende <see cref="ProductReportGroup"/>-Objekt.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="ProductReportGroupDto"/>.</returns>
        public static ProductReportGroupDto ProductReportGroupToDto(ProductReportGroup group)
            => new ProductReportGroupDto()
            {
                Category = group.Category,
                Products = group.Products.Where(x => x is EProduct)
                    .Select(x => SessionEProductDto.EProductToDto(x as EProduct))
                    .ToList()
            };

        /// <summary>
        /// Konvertiert das <see cref="ProductReportGroupDto"/>-Objekt in ein <see cref="ProductReportGroup"/>-Objekt.
        /// </summary>
        /// <param name="dto">Das zu konvertierende <see cref="ProductReportGroupDto"/>-Objekt.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="ProductReportGroup"/>.</returns>
        public static ProductReportGroup DtoToProductReportGroup(ProductReportGroupDto dto)
        {
            // The Select is deferred, so SessionEProductDto.DtoToEProduct runs only when
            // ProductReportGroup enumerates the products. A null Products list throws immediately.
            IEnumerable<EProduct> products = dto.Products.Select(x => SessionEProductDto.DtoToEProduct(x));
            return new ProductReportGroup(dto.Category, products);
        }
    }
}
