/*
 * Converts brand entities to and from a JSON-shaped transfer object. The brand image is embedded
 * as base64 text, and timestamps are carried as strings in the shared serialization format.
 * EBrandToDto reads the image file from disk, but DtoToEBrand never writes one, so the returned
 * entity has no image path.
 */
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Entities;
using System;
using System.IO;
using System.Text.Json.Serialization;

namespace CALLAREL.DataModel.Dto;

public class EBrandDto {
    [JsonPropertyName( "Id" )]
    public System.Guid Id { get; set; }

    [JsonPropertyName( "Name" )]
    public string Name { get; set; }

    [JsonPropertyName( "Description" )]
    public string Description { get; set; }

    [JsonPropertyName( "ImageFileBase64" )]
    public string ImageFileBase64 { get; set; }

    [JsonPropertyName( "Created" )]
    public string Created { get; set; }

    [JsonPropertyName( "LastUpdated" )]
    public string LastUpdated { get; set; }

    public EBrand ToEBrand() {
        return DtoToEBrand( this );
    }

    public static EBrandDto EBrandToDto( EBrand eBrand ) {
        // A null entity maps to a null DTO, so a product without a brand serializes with a null
        // Brand.
        if( eBrand == null ) {
            return null;
        }
        // File.Exists returns false for a null or missing path, which leaves ImageFileBase64 null.
        // Timestamps are formatted as stored, without UTC conversion.
        return new EBrandDto() {
            Id = eBrand.Id,
            Name = eBrand.Name,
            Description = eBrand.Description,
            ImageFileBase64 = File.Exists( eBrand.ImagePath ) ? FileHelper.FileToBase64String( eBrand.ImagePath ) : null,
            Created = eBrand.Created.ToString( DateTimeParsingExtensions.DefaultSerializationDateTimeFormat ),
            LastUpdated = eBrand.LastUpdated.ToString( DateTimeParsingExtensions.DefaultSerializationDateTimeFormat )
        };
    }

    public static EBrand DtoToEBrand( EBrandDto dto ) {
        if( dto == null ) {
            return null;
        }
        var eBrand = new EBrand();
        //eBrand.ImagePath => Wird in anderem Kontext von außen direkt gesetzt
        eBrand.SetId( dto.Id );
        eBrand.Name = dto.Name;
        eBrand.Description = dto.Description;
        // AdjustToUniversal yields UTC values. ParseExact throws if Created or LastUpdated is null
        // or does not match the format, so a hand-built DTO must fill both.
        eBrand.SetCreated( DateTime.ParseExact( dto.Created, DateTimeParsingExtensions.DefaultSerializationDateTimeFormat, null, System.Globalization.DateTimeStyles.AdjustToUniversal ) );
        eBrand.SetLastUpdated( DateTime.ParseExact( dto.LastUpdated, DateTimeParsingExtensions.DefaultSerializationDateTimeFormat, null, System.Globalization.DateTimeStyles.AdjustToUniversal ) );
        return eBrand;
    }
}
