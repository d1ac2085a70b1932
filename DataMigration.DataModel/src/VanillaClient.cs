using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using CALLAREL.DataModel.Entities;

namespace DataMigration.DataModel
{
  /// <summary>
  /// A customer as the legacy software stored it; ImportData writes a list of them to a file that
  /// the program reads back.
  /// </summary>
  public class VanillaClient
  {
    public string ID { get; set; }

    public string UserDefID { get; set; }

    public int Salutat { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string Street { get; set; }

    public string City { get; set; }

    public string Zip { get; set; }

    public string Land { get; set; }

    public string Phone { get; set; }

    public string Mobile { get; set; }

    public string Email { get; set; }

    public DateTime Birthday { get; set; }

    public string Comment { get; set; }

    public int SkinType { get; set; }

    public int InUse { get; set; }

    private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<VanillaClient>));

    /// <summary>
    /// Writes <paramref name="clients"/> as XML, replacing the file.
    /// </summary>
    public static void SerializeToFile(List<VanillaClient> clients, string filePath)
    {
      using (var stream = File.Create(filePath))
      {
        Serializer.Serialize(stream, clients);
      }
    }

    public static List<VanillaClient> DeSerializeFromFile(string filePath)
    {
      using (var stream = File.OpenRead(filePath))
      {
        return (List<VanillaClient>)Serializer.Deserialize(stream);
      }
    }

    /// <summary>
    /// A new customer with the legacy data; the customer number becomes the code, the mobile
    /// number stands in for a missing phone number. The legacy salutation code is not mapped to a
    /// gender.
    /// </summary>
    public ESubject ToESubject()
    {
      return new ESubject
      {
        Code = UserDefID,
        FirstName = FirstName,
        LastName = LastName,
        StreetAndNumber = Street,
        PostalCode = Zip,
        City = City,
        Country = Land,
        Email = Email,
        PhoneNumber = string.IsNullOrWhiteSpace(Phone) ? Mobile : Phone,
        BirthDate = Birthday,
        Remark = Comment
      };
    }
  }
}
