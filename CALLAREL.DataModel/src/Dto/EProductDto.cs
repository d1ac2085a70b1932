/*
 * Maps product entities to a JSON transfer object and back. The brand is delegated to EBrandDto,
 * and each usage and blocked selection to InterpretationSelectionDto. Categories and concern lists
 * are assigned directly, not copied, so the DTO and the entity share the same list instances. When
 * converting back, the embedded base64 image is written to a new uniquely named file under a
 * caller-given folder, and the entity points to that file; without a folder the image is dropped.
 * EProductToDto never fills ImageFileBase64.
 */
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurementInterpretation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Serialization;

namespace CALLAREL.DataModel.Dto;

public class EProductDto {
    [JsonPropertyName( "Id" )]
    public System.Guid Id { get; set; }

    [JsonPropertyName( "Name" )]
    public string Name { get; set; }

    [JsonPropertyName( "Description" )]
    public string Description { get; set; }

    [JsonPropertyName( "Comment" )]
    public string Comment { get; set; }

    /// <summary>
    /// This is a nested brand DTO. It is null when the product has no brand, and it carries its own
    /// base64 image.
    /// </summary>
    [JsonPropertyName( "Brand" )]
    public EBrandDto Brand { get; set; }

    [JsonPropertyName( "Categories" )]
    public List<ProductCategory> Categories { get; set; }

    [JsonPropertyName( "Created" )]
    public string Created { get; set; }

    [JsonPropertyName( "LastUpdated" )]
    public string LastUpdated { get; set; }

    [JsonPropertyName( "ImageFileBase64" )]
    public string ImageFileBase64 { get; set; }

    [JsonPropertyName( "PlaceholderVisual" )]
    public ProductVisual? PlaceholderVisual { get; set; }

    [JsonPropertyName( "GenderSpecification" )]
    public Gender GenderSpecification { get; set; }

    [JsonPropertyName( "MinAgeGroup" )]
    public AgeGroup MinAgeGroup { get; set; }

    [JsonPropertyName( "MaxAgeGroup" )]
    public AgeGroup MaxAgeGroup { get; set; }

    [JsonPropertyName( "SunProtectionFactor" )]
    public SunProtectionFactor? SunProtectionFactor { get; set; }

    /// <summary>
    /// Selections are converted element by element in both directions. The lists must not be null,
    /// because Select is called on them.
    /// </summary>
    [JsonPropertyName( "UsageSelections" )]
    public List<InterpretationSelectionDto> UsageSelections { get; set; }

    [JsonPropertyName( "UsageConcerns" )]
    public List<SkinConcern> UsageConcerns { get; set; }

    [JsonPropertyName( "BlockedSelections" )]
    public List<InterpretationSelectionDto> BlockedSelections { get; set; }

    [JsonPropertyName( "BlockedConcerns" )]
    public List<SkinConcern> BlockedConcerns { get; set; }

    /// <summary>
    /// Turns the DTO into an EProduct, storing an embedded image below the given path.
    /// </summary>
    /// <returns>The converted EProduct.</returns>
    public EProduct ToEproduct( string imageDestinationPath = null ) {
        // Passing null, as the default does, leaves ImagePath unset even when the DTO holds an
        // image.
        return DtoToEProduct( this, imageDestinationPath );
    }

    public static EProductDto EProductToDto( EProduct eProduct ) {
        // Timestamps are formatted without UTC conversion. eProduct and its two selection lists
        // must not be null.
        return new EProductDto() {
            Id = eProduct.Id,
            Name = eProduct.Name,
            Description = eProduct.Description,
            Comment = eProduct.Comment,
            Brand = EBrandDto.EBrandToDto( eProduct.Brand ),
            Categories = eProduct.Categories,
            Created = eProduct.Created.ToString( DateTimeParsingExtensions.DefaultSerializationDateTimeFormat ),
            LastUpdated = eProduct.LastUpdated.ToString( DateTimeParsingExtensions.DefaultSerializationDateTimeFormat ),
            PlaceholderVisual = eProduct.PlaceholderVisual,
            GenderSpecification = eProduct.GenderSpecification,
            MinAgeGroup = eProduct.MinAgeGroup,
            MaxAgeGroup = eProduct.MaxAgeGroup,
            SunProtectionFactor = eProduct.SunProtectionFactor,
            UsageSelections = eProduct.UsageSelections.Select( d => InterpretationSelectionDto.InterpretationSelectionToDto( d ) ).ToList(),
            UsageConcerns = eProduct.UsageConcerns,
            BlockedSelections = eProduct.BlockedSelections.Select( d => InterpretationSelectionDto.InterpretationSelectionToDto( d ) ).ToList(),
            BlockedConcerns = eProduct.BlockedConcerns
        };
    }

    public static EProduct DtoToEProduct( EProductDto dto, string imageDestinationPath = null ) {
        // Id and the timestamps are set after construction through setter methods; every other
        // value is copied or converted here.
        var eProduct = new EProduct() {
            Name = dto.Name,
            Description = dto.Description,
            Comment = dto.Comment,
            Brand = EBrandDto.DtoToEBrand( dto.Brand ),
            Categories = dto.Categories,
            PlaceholderVisual = dto.PlaceholderVisual,
            GenderSpecification = dto.GenderSpecification,
            MinAgeGroup = dto.MinAgeGroup,
            MaxAgeGroup = dto.MaxAgeGroup,
            SunProtectionFactor = dto.SunProtectionFactor,
            UsageSelections = dto.UsageSelections.Select( d => InterpretationSelectionDto.DtoToInterpretationSelection( d ) ).ToList(),
            UsageConcerns = dto.UsageConcerns,
            BlockedSelections = dto.BlockedSelections.Select( d => InterpretationSelectionDto.DtoToInterpretationSelection( d ) ).ToList(),
            BlockedConcerns = dto.BlockedConcerns
        };
        eProduct.SetId( dto.Id );
        // Both strings must match the shared format exactly. Otherwise ParseExact throws and no
        // product is returned.
        eProduct.SetCreated( DateTime.ParseExact( dto.Created, DateTimeParsingExtensions.DefaultSerializationDateTimeFormat, null, System.Globalization.DateTimeStyles.AdjustToUniversal ) );
        eProduct.SetLastUpdated( DateTime.ParseExact( dto.LastUpdated, DateTimeParsingExtensions.DefaultSerializationDateTimeFormat, null, System.Globalization.DateTimeStyles.AdjustToUniversal ) );

        // Both an image and a destination folder are required. If either is missing, the product
        // keeps no image path.
        if( dto.ImageFileBase64 != null && imageDestinationPath != null ) {
            // A fresh unique name per call means that importing the same DTO twice creates two
            // separate files rather than overwriting one.
            var filename = FileHelper.GetUniquePathsafeShortName();
            var path = Path.Combine( imageDestinationPath, filename );
            try {
                File.WriteAllBytes( path, Convert.FromBase64String( dto.ImageFileBase64 ) );
                // ImagePath is assigned only after the write succeeds. Invalid base64 or a failed
                // write leaves it unset, and the product is still returned.
                eProduct.ImagePath = path;
            } catch( Exception ) {
            }
        }

        return eProduct;
    }
}
