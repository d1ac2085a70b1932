using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.IO;
using System.Linq;
using CALLAREL.DataModel.Definitions.Extensions;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CALLAREL.DataModel.Dto
{
    /// <summary>
    /// DTO-Klasse für <see cref="EProduct"/>-Entitäten beim Re-/Exportieren.
    /// </summary>
    public class EProductExportDto
    {
        /// <summary>
        /// ID des <see cref="EProduct"/>.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.Id))]
        public Guid Id { get; set; }

        /// <summary>
        /// Name des Produktes.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.Name))]
        public string Name { get; set; }

        /// <summary>
        /// Bezeichnung der Produktbeschreibung.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.Description))]
        public string Description { get; set; }

        /// <summary>
        /// Bezeichnung des Kommentares zum Produkt.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.Comment))]
        public string Comment { get; set; }

        /// <summary>
        /// Als DTO konvertierte Marke des <see cref="EProduct"/>.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.Brand))]
        public EBrandExportDto Brand { get; set; }

        /// <summary>
        /// Liste der <see cref="ProductCategory"/>-Werte des Produktes.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.Categories))]
        public List<ProductCategory> Categories { get; set; }

        /// <summary>
        /// UTC-String des <see cref="EProduct.Created"/>-Zeitpunktes 
        /// (Format: "dd/MM/yyyy HH:mm:ss").
        /// </summary>
        [JsonPropertyName(nameof(EProduct.Created))]
        public string Created { get; set; }

        /// <summary>
        /// UTC-String des <see cref="EProduct.LastUpdated"/>-Zeitpunktes 
        /// (Format: "dd/MM/yyyy HH:mm:ss").
        /// </summary>
        [JsonPropertyName(nameof(EProduct.LastUpdated))]
        public string LastUpdated { get; set; }

        /// <summary>
        /// Das von einem <see cref="EProduct"/>-Objekt genutzte Bild konvertiert in einen
        /// <see cref="System.String"/>.
        /// </summary>
        [JsonPropertyName(nameof(ImageFileBase64))]
        public string ImageFileBase64 { get; set; }

        /// <summary>
        /// Der <see cref="EProduct.PlaceholderVisual"/>-Wert, welcher für Anzeigen im
        /// UI als Platzhalter-Icon für nicht verfügbare <see cref="EProduct.ImagePath"/>-Bilder
        /// genutzt wird.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.PlaceholderVisual))]
        public ProductVisual? PlaceholderVisual { get; set; }

        /// <summary>
        /// Geschlechtsspezifität des <see cref="EProduct"/>-Objektes. Wenn es für alle
        /// uneingeschränkt nutzbar ist <see cref="Gender.NotGenderRelevant"/>.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.GenderSpecification))]
        public Gender GenderSpecification { get; set; }

        /// <summary>
        /// Untere Grenze der Alterszielgruppe des <see cref="EProduct"/>-Objektes.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.MinAgeGroup))]
        public AgeGroup MinAgeGroup { get; set; }

        /// <summary>
        /// Obere Grenze der Alterszielgruppe des <see cref="EProduct"/>-Objektes.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.MaxAgeGroup))]
        public AgeGroup MaxAgeGroup { get; set; }

        /// <summary>
        /// Eingestellter Lichtschutzfaktor eines <see cref="ProductCategory.Sunscreen"/>-Produktes.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.SunProtectionFactor))]
        public SunProtectionFactor? SunProtectionFactor { get; set; }

        /// <summary>
        /// Liste der DTO-Klassen der <see cref="InterpretationSelection"/>-Objekte eines <see cref="EProduct"/>,
        /// welche die empfohlenen <see cref="SkinConcern"/> und den passenden <see cref="SkinTypeInterpretationRange"/>
        /// mit den Wertebereichen spezifizieren.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.UsageSelections))]
        public List<InterpretationSelectionDto> UsageSelections { get; set; }

        /// <summary>
        /// Manuell bestimmte Liste der <see cref="SkinConcern"/>-Objektklassen, welche
        /// bei Empfehlungskalkulationen für diese Produktkategorie wichtiger als der Rest sind.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.UsageConcerns))]
        public List<SkinConcern> UsageConcerns { get; set; }

        /// <summary>
        /// Liste der DTO-Klassen der <see cref="InterpretationSelection"/>-Objekte eines <see cref="EProduct"/>,
        /// welche die blockierten <see cref="SkinConcern"/> und den passenden <see cref="SkinTypeInterpretationRange"/>
        /// mit den Wertebereichen spezifizieren.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.BlockedSelections))]
        public List<InterpretationSelectionDto> BlockedSelections { get; set; }

        /// <summary>
        /// Manuell bestimmte Liste der <see cref="SkinConcern"/>-Objektklassen, welche
        /// bei Empfehlungskalkulationen ignoriert werden.
        /// </summary>
        [JsonPropertyName(nameof(EProduct.BlockedConcerns))]
        public List<SkinConcern> BlockedConcerns { get; set; }

        /// <summary>
        /// Ist das <see cref="EProduct"/>-Objekt keinem User zugeordnet und so nicht
        /// editierbar?
        /// </summary>
        [JsonPropertyName(nameof(EProduct.IsReadOnly))]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Konvertiert das Objekt und seine nicht-null-konvertierbaren Bildinhalte als Base64-<see cref="System.String"/>
        /// in ein <see cref="EProduct"/>-Objekt.
        /// </summary>
        /// <param name="imageDestinationPath">Pfad, in den die Bilder abgespeichert werden sollen.</param>
        /// <returns>Als <see cref="EProduct"/> konvertiertes <see cref="EProductExportDto"/>-Objekt.</returns>
        public EProduct ToEproduct(string imageDestinationPath = null) => DtoToEProduct(this, imageDestinationPath);

        /// <summary>
        /// Konvertiert das <see cref="EProduct"/>-Objekt in ein DTO-Objekt der Klasse <see cref="EProductExportDto"/>
        /// und konvertiert sein Bild zu einem Base64-String.
        /// </summary>
        /// <param name="eProduct">Das zu konvertierende <see cref="EProduct"/>-Objekt.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="EProductExportDto"/>.</returns>
        public static EProductExportDto EProductToDto(EProduct eProduct)
        {
            // Builds a full export copy in which the product image travels inline as Base64 rather
            // than as a path, so the JSON can be imported on a machine that lacks the original
            // file. Brand and both selection lists are converted to their own DTOs. Categories and
            // both concern lists are assigned as the same list instances, so the DTO and the
            // entity share them until serialization.
            var dto = new EProductExportDto()
            {
                Id = eProduct.Id,
                Name = eProduct.Name,
                Description = eProduct.Description,
                Comment = eProduct.Comment,
                Brand = EBrandExportDto.EBrandToDto(eProduct.Brand),
                Categories = eProduct.Categories,

                Created = eProduct.Created.ToUniversalTime().ToString(ApplicationDefinitions.CsvDateTimeFormat),
                LastUpdated = eProduct.LastUpdated.ToUniversalTime().ToString(ApplicationDefinitions.CsvDateTimeFormat),

                PlaceholderVisual = eProduct.PlaceholderVisual,
                GenderSpecification = eProduct.GenderSpecification,
                MinAgeGroup = eProduct.MinAgeGroup,
                MaxAgeGroup = eProduct.MaxAgeGroup,
                SunProtectionFactor = eProduct.SunProtectionFactor,

                UsageSelections = eProduct.UsageSelections.Select(x => InterpretationSelectionDto.InterpretationSelectionToDto(x))
                   .ToList(),
                UsageConcerns = eProduct.UsageConcerns,

                BlockedSelections = eProduct.BlockedSelections.Select(x => InterpretationSelectionDto.InterpretationSelectionToDto(x))
                   .ToList(),
                BlockedConcerns = eProduct.BlockedConcerns,

                IsReadOnly = eProduct.IsReadOnly,
                ImageFileBase64 = FileHelper.FileToBase64String(eProduct.ImagePath)
            };

            // Both timestamps are converted to UTC before formatting with the CSV date format.
            // DtoToEProduct parses them with AdjustToUniversal, so a product exported in one time
            // zone and imported in another keeps the same instant.
            return dto;
        }

        /// <summary>
        /// Konvertiert das <see cref="EProductExportDto"/>-Objekt in ein <see cref="EProduct"/>-Objekt
        /// und konvertiert den Bild-String in eine Datei, sofern vorhanden.
        /// </summary>
        /// <param name="dto">Das zu konvertierende <see cref="EProductExportDto"/>-Objekt.</param>
        /// <param name="imageDestinationPath">Pfad, in den die Bilder-Datei abgespeichert werden soll.</param>
        /// <returns>Das aus dem Argumenten erstellte <see cref="EProduct"/>.</returns>
        public static EProduct DtoToEProduct(EProductExportDto dto, string imageDestinationPath = null)
        {
            // Reverses EProductToDto. UsageSelections and BlockedSelections are enumerated
            // directly, so a JSON document without those keys leaves them null, and the Select
            // call throws an ArgumentNullException.
            var eProduct = new EProduct()
            {
                Name = dto.Name,
                Description = dto.Description,
                Comment = dto.Comment,
                Brand = EBrandExportDto.DtoToEBrand(dto.Brand),
                Categories = dto.Categories,

                PlaceholderVisual = dto.PlaceholderVisual,
                GenderSpecification = dto.GenderSpecification,
                MinAgeGroup = dto.MinAgeGroup,
                MaxAgeGroup = dto.MaxAgeGroup,
                SunProtectionFactor = dto.SunProtectionFactor,

                UsageSelections = dto.UsageSelections.Select(x => InterpretationSelectionDto.DtoToInterpretationSelection(x))
                    .ToList(),
                UsageConcerns = dto.UsageConcerns,

                BlockedSelections = dto.BlockedSelections.Select(x => InterpretationSelectionDto.DtoToInterpretationSelection(x))
                    .ToList(),
                BlockedConcerns = dto.BlockedConcerns,
            };

            // Id, creation time, last-update time and the read-only flag are set through setter
            // methods after the initializer, not inside it. The imported product keeps the
            // exported identity and timestamps and is not treated as new.
            eProduct.SetId(dto.Id);
            // ParseExact throws if Created or LastUpdated is null or does not match the CSV date
            // format exactly. For example, "03/07/2024 14:05:00" parses only as day 03 and month
            // 07.
            eProduct.SetCreated(DateTime.ParseExact(dto.Created, ApplicationDefinitions.CsvDateTimeFormat,
                null, System.Globalization.DateTimeStyles.AdjustToUniversal));
            eProduct.SetLastUpdated(DateTime.ParseExact(dto.LastUpdated, ApplicationDefinitions.CsvDateTimeFormat,
                null, System.Globalization.DateTimeStyles.AdjustToUniversal));
            eProduct.SetIsReadOnly(dto.IsReadOnly);

            // The image is written only when the DTO carries Base64 data and the caller names a
            // target folder. Otherwise ImagePath stays unset, and the UI falls back to
            // PlaceholderVisual.
            if (dto.ImageFileBase64 != null && imageDestinationPath != null)
            {
                // A fresh unique file name with the product prefix is generated for each import. A
                // file left by an earlier import of the same product is therefore never
                // overwritten.
                var uuid = FileHelper.GetUniquePathsafeShortName(
                    false,
                    ApplicationDefinitions.ProductFilePrefix,
                    null,
                    null);
                var file = Path.Combine(imageDestinationPath, uuid);

                // Invalid Base64 or a failed write is swallowed. The product is still returned,
                // just without an image. ImagePath is assigned only after the write succeeds, so
                // it never points to a file that was not written.
                try
                {
                    File.WriteAllBytes(file, Convert.FromBase64String(dto.ImageFileBase64));
                    eProduct.ImagePath = file;
                }
                catch (Exception) { }
            }

            return eProduct;
        }
    }
}
