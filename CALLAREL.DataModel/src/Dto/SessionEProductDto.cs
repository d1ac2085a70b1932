using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CALLAREL.DataModel.Dto
{
    /// <summary>
    /// DTO-Klasse für <see cref="SessionEProduct"/>-Objekte.
    /// </summary>
    public class SessionEProductDto
    {
        /// <summary>
        /// ID der Mutterklasse <see cref="EProductBase"/>.
        /// </summary>
        [JsonPropertyName(nameof(EProductBase.Id))]
        public Guid Id { get; set; }

        /// <summary>
        /// Name des Produktes.
        /// </summary>
        [JsonPropertyName(nameof(EProductBase.Name))]
        public string Name { get; set; }

        /// <summary>
        /// Bezeichnung der Produktbeschreibung.
        /// </summary>
        [JsonPropertyName(nameof(EProductBase.Description))]
        public string Description { get; set; }

        /// <summary>
        /// Bezeichnung des Kommentares zum Produkt.
        /// </summary>
        [JsonPropertyName(nameof(EProductBase.Comment))]
        public string Comment { get; set; }

        /// <summary>
        /// Name der Marke des <see cref="EProductBase"/>-Objektes.
        /// </summary>
        [JsonPropertyName(nameof(BrandName))]
        public string BrandName { get; set; }

        /// <summary>
        /// Liste der <see cref="ProductCategory"/>-Werte des Produktes.
        /// </summary>
        [JsonPropertyName(nameof(EProductBase.Categories))]
        public List<ProductCategory> Categories { get; set; }

        /// <summary>
        /// Pfad des von einem <see cref="EProductBase"/>-Objekt genutzten Bildes.
        /// </summary>
        [JsonPropertyName(nameof(ImagePath))]
        public string ImagePath { get; set; }

        /// <summary>
        /// Der <see cref="EProductBase.PlaceholderVisual"/>-Wert, welcher für Anzeigen im
        /// UI als Platzhalter-Icon für nicht verfügbare <see cref="EProductBase.Image"/>-Objekte
        /// genutzt wird.
        /// </summary>
        [JsonPropertyName(nameof(EProductBase.PlaceholderVisual))]
        public ProductVisual? PlaceholderVisual { get; set; }

        /// <summary>
        /// Eingestellter Lichtschutzfaktor eines <see cref="ProductCategory.Sunscreen"/>-Produktes.
        /// </summary>
        [JsonPropertyName(nameof(EProductBase.SunProtectionFactor))]
        public SunProtectionFactor? SunProtectionFactor { get; set; }

        /// <summary>
        /// Konvertiert das Objekt in ein <see cref="EProduct"/>-Objekt.
        /// </summary>
        /// <returns>Als <see cref="EProduct"/> konvertiertes <see cref="SessionEProductDto"/>-Objekt.</returns>
        public EProduct ToEproduct() => DtoToEProduct(this);

        /// <summary>
        /// Konvertiert das <see cref="EProduct"/>-Objekt in ein DTO-Objekt der Klasse <see cref="SessionEProductDto"/>.
        /// </summary>
        /// <param name="eProduct">Das zu konvertierende <see cref="EProduct"/>-Objekt.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="SessionEProductDto"/>.</returns>
        public static SessionEProductDto EProductToDto(EProduct eProduct)
            => new SessionEProductDto()
            {
                Id = eProduct.Id,
                Name = eProduct.Name,
                Description = eProduct.Description,
                Comment = eProduct.Comment,
                BrandName = eProduct.Brand.Name,
                Categories = eProduct.Categories,
                ImagePath = eProduct.ImagePath,
                PlaceholderVisual = eProduct.PlaceholderVisual,
                SunProtectionFactor = eProduct.SunProtectionFactor
            };

        /// <summary>
        /// Konvertiert das <see cref="SessionEProductDto"/>-Objekt in ein <see cref="EProduct"/>-Objekt.
        /// </summary>
        /// <param name="dto">Das zu konvertierende <see cref="SessionEProductDto"/>-Objekt.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="EProduct"/>.</returns>
        public static EProduct DtoToEProduct(SessionEProductDto dto)
        {
            // This is a lightweight snapshot for sessions and reports. It carries no timestamps,
            // target groups, selections or read-only flag. The image is referenced by path rather
            // than embedded, so the file must exist where the path points.
            var eProduct = new EProduct()
            {
                Name = dto.Name,
                Description = dto.Description,
                Comment = dto.Comment,
            };

            // Only the brand name survives the round trip. The brand here is a new EBrand holding
            // only a Name, not the originally stored brand. EProductToDto reads
            // eProduct.Brand.Name, so exporting a product without a brand throws a
            // NullReferenceException.
            eProduct.Brand = new EBrand() { Name = dto.BrandName };
            eProduct.Categories = dto.Categories;
            eProduct.ImagePath = dto.ImagePath;
            eProduct.PlaceholderVisual = dto.PlaceholderVisual;
            eProduct.SunProtectionFactor = dto.SunProtectionFactor;
            // The exported Id is restored so the reconstructed product can be matched with the
            // stored product of the same Id.
            eProduct.SetId(dto.Id);

            return eProduct;
        }
    }
}
