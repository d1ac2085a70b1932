/*
 * Maps brand entities to and from a transfer object in the same way as EBrandDto, and also carries
 * a read-only flag. Times are converted to UTC before formatting, and parsing back with
 * AdjustToUniversal keeps them UTC. A round trip therefore preserves the instant whatever the
 * machine's time zone.
 */
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Helpers;
using CALLAREL.DataModel.Entities;
using System;
using System.IO;
using System.Text.Json.Serialization;

namespace CALLAREL.DataModel.Dto;

public class EBrandExportDto {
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

    [JsonPropertyName( "IsReadOnly" )]
    public bool IsReadOnly { get; set; }

    public EBrand ToEBrand() {
        return DtoToEBrand( this );
    }

    public static EBrandExportDto EBrandToDto( EBrand eBrand ) {
        if( eBrand == null ) {
            return null;
        }
        // ImageFileBase64 is null when ImagePath is null or points to no existing file.
        return new EBrandExportDto() {
            Id = eBrand.Id,
            Name = eBrand.Name,
            Description = eBrand.Description,
            ImageFileBase64 = File.Exists( eBrand.ImagePath ) ? FileHelper.FileToBase64String( eBrand.ImagePath ) : null,
            Created = eBrand.Created.ToUniversalTime().ToString( DateTimeParsingExtensions.DefaultSerializationDateTimeFormat ),
            LastUpdated = eBrand.LastUpdated.ToUniversalTime().ToString( DateTimeParsingExtensions.DefaultSerializationDateTimeFormat ),
            IsReadOnly = eBrand.IsReadOnly
        };
    }

    public static EBrand DtoToEBrand( EBrandExportDto dto ) {
        if( dto == null ) {
            return null;
        }
        var eBrand = new EBrand();
        //eBrand.ImagePath => Wird in anderem Kontext von außen direkt gesetzt
        eBrand.SetId( dto.Id );
        eBrand.Name = dto.Name;
        eBrand.Description = dto.Description;
        // With a null format provider the current culture is used. A null or mismatched string
        // makes ParseExact throw, and no brand is returned.
        eBrand.SetCreated( DateTime.ParseExact( dto.Created, DateTimeParsingExtensions.DefaultSerializationDateTimeFormat, null, System.Globalization.DateTimeStyles.AdjustToUniversal ) );
        eBrand.SetLastUpdated( DateTime.ParseExact( dto.LastUpdated, DateTimeParsingExtensions.DefaultSerializationDateTimeFormat, null, System.Globalization.DateTimeStyles.AdjustToUniversal ) );
        // IsReadOnly is applied through a setter method, like Id and the timestamps, rather than
        // through an object initializer.
        eBrand.SetIsReadOnly( dto.IsReadOnly );
        return eBrand;
    }
}
