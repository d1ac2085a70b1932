/*
 * Creates a new embedded Firebird database in its own temporary folder for each test instance,
 * with a CLIENTS table, and deletes the folder again in Dispose. The tests insert rows through
 * Execute, which opens a fresh connection for each statement. They then send the table through
 * readClientTable, clientTableToCustomerList and an XML file written by SerializeToFile and read
 * back by DeSerializeFromFile. The first test checks which rows survive and how their fields
 * arrive. The second checks that one bad row makes the whole conversion throw.
 */
using System;
using System.IO;
using System.Linq;
using DataMigration.DataModel;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace ImportData.Tests
{
    public class ClientTableTests : IDisposable
    {
        /// <summary>
        /// A GUID per instance gives each test its own folder and database file, because xUnit
        /// builds a new class instance for every test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string connectionString;

        public ClientTableTests()
        {
            Directory.CreateDirectory(folder);
            // Unpooled, so each connection detaches when it closes: clearing the pools afterwards can
            // leave the embedded engine spinning in the detach.
            connectionString = "User=SYSDBA;Password=masterkey;ServerType=1;Charset=UTF8;ClientLibrary=libfbclient.so.2;Pooling=false;Database=" + Path.Combine(folder, "legacy.fdb");
            // The database file has to exist before Execute can open a connection to create the
            // table in it.
            FbConnection.CreateDatabase(connectionString);
            // COMMENT is quoted because it is a reserved word in Firebird SQL. InsertClient fills
            // the columns by position, so their order here has to match its value list.
            Execute("create table CLIENTS (ID integer, USERDEFID integer, SALUTAT integer, FIRSTNAME varchar(40), LASTNAME varchar(40), "
                + "STREET varchar(40), CITY varchar(40), ZIPCODE varchar(10), LAND varchar(40), PHONE varchar(20), MOBILE varchar(20), "
                + "EMAIL varchar(40), BDYEAR integer, BDMONTH integer, BDDAY integer, \"COMMENT\" varchar(80), SKINTYPE integer, INUSE integer)");
        }

        public void Dispose()
        {
            // The delete is recursive because the folder holds both the database file and the XML
            // export.
            Directory.Delete(folder, true);
        }

        private void Execute(string sql)
        {
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The land and phone arguments go into the SQL as they are, so callers pass a quoted
        /// literal or the bare word null to store SQL NULL. USERDEFID is 100 + id, so client 4 gets
        /// 104.
        /// </summary>
        private void InsertClient(int id, string firstName, int bdMonth, string land = "'Austria'", string phone = "'0123'")
        {
            Execute($"insert into CLIENTS values ({id}, {100 + id}, 1, '{firstName}', 'Berg', 'Main St 1', 'Graz', '8010', {land}, {phone}, '0664', "
                + $"'{firstName}@example.com', 1980, {bdMonth}, 17, 'note {id}', 2, 1)");
        }

        [Fact]
        public void LegacyClients_SkipAnonymousAndInvalidBirthdays_AndAreWrittenAndReadBack()
        {
            // Client 1 has a NULL land, client 2 the first name "Anonymous Guest", client 3 the
            // month 13 and client 4 is a complete row.
            InsertClient(1, "Anna", 5, land: "null");
            InsertClient(2, "Anonymous Guest", 5);
            InsertClient(3, "Carl", 13);
            InsertClient(4, "Dora", 2);
            string file = Path.Combine(folder, "clients.xml");

            VanillaClient.SerializeToFile(ClientTable.clientTableToCustomerList(ClientTable.readClientTable(connectionString)), file);

            var clients = VanillaClient.DeSerializeFromFile(file);
            // Only clients 1 and 4 are expected back, in the order they were inserted.
            Assert.Equal(new[] { "Anna", "Dora" }, clients.Select(c => c.FirstName));
            Assert.Equal(new[] { "1", "4" }, clients.Select(c => c.ID));
            Assert.Equal("104", clients[1].UserDefID);
            Assert.Null(clients[0].Land);
            Assert.Equal("Austria", clients[1].Land);
            // The birthday is built from BDYEAR 1980, BDMONTH 2 and BDDAY 17 of client 4.
            Assert.Equal(new DateTime(1980, 2, 17), clients[1].Birthday);
            Assert.Equal("note 4", clients[1].Comment);
        }

        [Fact]
        public void NullOutsideLand_AbortsTheWholeExport()
        {
            InsertClient(1, "Anna", 5);
            InsertClient(2, "Ben", 5, phone: "null");

            // A NULL phone is expected to throw for the whole table, unlike the NULL land that the
            // first test accepts, so no list is returned at all.
            Assert.Throws<InvalidCastException>(() => ClientTable.clientTableToCustomerList(ClientTable.readClientTable(connectionString)));
        }
    }
}
