using System.Collections.Generic;
using System.Threading.Tasks;
using DataMigration.DataModel;

namespace JALDATIX.Standard.Services
{
  /// <summary>
  /// Reads the customers of legacy software installed on this machine.
  /// </summary>
  public interface IDataMigrationService
  {
    /// <summary>
    /// The legacy programs whose customer data is found here.
    /// </summary>
    IEnumerable<LegacySoftware> CheckForAvailableData();

    /// <summary>
    /// Exports the customers of <paramref name="software"/> into a file in
    /// <paramref name="tempFolder"/> and reads them back.
    /// </summary>
    Task<IEnumerable<VanillaClient>> ImportClientsFromLegacySoftwareAsync(LegacySoftware software, string tempFolder);
  }
}
