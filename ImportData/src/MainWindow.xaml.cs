/*
 * Reads client rows from a Firebird database file, maps them to VanillaClient objects and
 * serializes the list to a second file. The export starts from the export button or, in
 * SemiAutomatic and FullAutomatic modes, from Window_Loaded. readClientsFromVanillaDB checks the
 * database path, reads the table on a worker thread, maps the rows on the UI thread and writes the
 * file on another worker thread. A shared running flag blocks overlapping runs. Every failure goes
 * through readClientsFromVanillaDB_failed, which clears that flag and, in SemiAutomatic mode,
 * unlocks the window so the user can retry.
 */
using DataMigration.DataModel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace ImportData
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Window_Loaded reads this to decide whether the export starts on its own, and
        /// readClientsFromVanillaDB reads it to decide whether the window closes afterwards.
        /// </summary>
        public enum AutomationMode
        {
            Manual, // user must approve on some UI stuff
            SemiAutomatic, // only serialize automatically, but open the window without having to click on some button and close after serialization has finished
            FullAutomatic // user only sees serialization window

        }

        /// <summary>
        /// readClientsFromVanillaDB copies the database path text box into this field before
        /// ConnectionString is read.
        /// </summary>
        public string Database;
        public string User = "SYSDBA";
        public string Password = "masterkey";
        public string ServerType = "1";
        /// <summary>
        /// Built again on every read, so it uses whatever Database holds when the table is read;
        /// for Database C:\a.fdb it contains "Database=C:\a.fdb".
        /// </summary>
        private string ConnectionString => $"User={User};Password={Password};Database={Database};ServerType={ServerType};Charset=UTF8";
    }

    /// <summary>
    /// The legacy CLIENTS table: its columns, its reading and the mapping of its rows, apart from
    /// the window so that they run without WPF.
    /// </summary>
    public static partial class ClientTable
    {
        /// <summary>
        /// Pairs a CLIENTS column name with its DbType; rowToVanillaClient indexes rows by ColName.
        /// </summary>
        public class ColumnPair
        {
            public string ColName;
            private DbType ColType;

            public ColumnPair(string colName, DbType colType)
            {
                ColName = colName;
                ColType = colType;
            }

        }

        // nested static members of outer type
        public static class C
        {
            /// <summary>
            /// These names must match the CLIENTS columns exactly, because the DataRow string
            /// indexer throws when a column is absent; the Int32 entries are unboxed with int casts
            /// in rowToVanillaClient.
            /// </summary>
            public static ColumnPair ID = new ColumnPair("ID", DbType.Int32);
            public static ColumnPair UserDefID = new ColumnPair("USERDEFID", DbType.Int32);
            public static ColumnPair Salutat = new ColumnPair("SALUTAT", DbType.Int32);
            public static ColumnPair FirstName = new ColumnPair("FIRSTNAME", DbType.String);
            public static ColumnPair LastName = new ColumnPair("LASTNAME", DbType.String);
            public static ColumnPair Street = new ColumnPair("STREET", DbType.String);
            public static ColumnPair City = new ColumnPair("CITY", DbType.String);
            public static ColumnPair Zip = new ColumnPair("ZIPCODE", DbType.String);
            public static ColumnPair Land = new ColumnPair("LAND", DbType.String);
            public static ColumnPair Phone = new ColumnPair("PHONE", DbType.String);
            public static ColumnPair Mobile = new ColumnPair("MOBILE", DbType.String);
            public static ColumnPair Email = new ColumnPair("EMAIL", DbType.String);
            public static ColumnPair BDyear = new ColumnPair("BDYEAR", DbType.Int32);
            public static ColumnPair BDmonth = new ColumnPair("BDMONTH", DbType.Int32);
            public static ColumnPair BDday = new ColumnPair("BDDAY", DbType.Int32);
            public static ColumnPair Comment = new ColumnPair("COMMENT", DbType.String);
            public static ColumnPair SkinType = new ColumnPair("SKINTYPE", DbType.Int32);
            public static ColumnPair InUse = new ColumnPair("INUSE", DbType.Int32);
        }
    }

    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Must be set before the window loads, since Window_Loaded reads it only once to decide
        /// whether to start automatically.
        /// </summary>
        private AutomationMode _UsedAutomationMode;
        public AutomationMode UsedAutomationMode
        {
            get => _UsedAutomationMode;
            set => _UsedAutomationMode = value;
        }

        /// <summary>
        /// Each of these three is true for exactly one mode.
        /// </summary>
        public bool IsUsedAutomationModeManual => _UsedAutomationMode == AutomationMode.Manual;
        public bool IsUsedAutomationModeSemiAutomatic => _UsedAutomationMode == AutomationMode.SemiAutomatic;
        public bool IsUsedAutomationModeFullAutomatic => _UsedAutomationMode == AutomationMode.FullAutomatic;

        /// <summary>
        /// Takes the same path as an automatic start, so the running flag also blocks a second
        /// click while an export is in progress.
        /// </summary>
        private void btn_StartExport_Click(object sender, RoutedEventArgs e)
        {
            readClientsFromVanillaDB();
        }

        private void btn_DeserializeClients_Click(object sender, RoutedEventArgs e)
        {
            VanillaClient.DeSerializeFromFile(textBox_FileNamePath_SerializedFile.Text);
        }

        /// <summary>
        /// ShowDialog returns a nullable bool, so only an explicit true counts; if the user
        /// cancels, the text box keeps its old path.
        /// </summary>
        private void btn_Browse_FileNamePath_VanillaDB_Click(object sender, RoutedEventArgs e)
        {
            var form = new OpenFileDialog();
            if(form.ShowDialog() == true )
            {
                textBox_FileNamePath_VanillaDB.Text = form.FileName;
            }
        }

        private void btn_Browse_FileNamePath_SerializedFile_Click(object sender, RoutedEventArgs e)
        {
            // A save dialog lets the user name an output file that does not exist yet.
            var form = new SaveFileDialog();
            if(form.ShowDialog() == true)
            {
                textBox_FileNamePath_SerializedFile.Text = form.FileName;
            }
        }

        /// <summary>
        /// Manual mode waits for the button. The other two modes lock the grid so the paths cannot
        /// change during the run, then start the export at once.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            switch (_UsedAutomationMode)
            {
                case AutomationMode.SemiAutomatic:
                    grid_Main.IsEnabled = false;
                    readClientsFromVanillaDB();
                    break;
                case AutomationMode.FullAutomatic:
                    grid_Main.IsEnabled = false;
                    readClientsFromVanillaDB();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// All reads and writes of this flag happen on the UI thread, so a plain bool is enough to
        /// stop a second run from starting while the first is suspended at an await.
        /// </summary>
        bool flagSerializationRunning = false;
        /// <summary>
        /// Because this is async void, nothing can await it; every exception is caught here instead
        /// of reaching the caller.
        /// </summary>
        private async void readClientsFromVanillaDB()      
        {
            try
            {
                // Returns before setting the flag, so a rejected call leaves the running export's
                // state untouched.
                if (flagSerializationRunning) return;

                flagSerializationRunning = true;

                // either a fixed path or what the user provided
                string dbFileName = textBox_FileNamePath_VanillaDB.Text;
                // ConnectionString reads Database, so this assignment has to come before the table
                // read below.
                Database = dbFileName;

                // File.Exists is false for an empty path too, so an empty text box ends in this
                // message.
                if (!File.Exists(Database))
                {
                    MessageBox.Show("The specified data base file (\"" + Database + "\") could not be found. If you want to import the customer data from a different database file, please specify that file with the \"Browse\" function.");
                    readClientsFromVanillaDB_failed();
                    return;
                }

                // Runs on a worker thread so the window stays responsive.
                DataTable dt = await Task.Run(() => ClientTable.readClientTable(ConnectionString));

                // Runs on the UI thread. Rows that map to null (anonymized names or invalid birth
                // dates) are left out of the list.
                List<VanillaClient> customers = ClientTable.clientTableToCustomerList(dt); // converts rows to VanillaClient objects
                // The output path is read here on the UI thread, because WPF controls cannot be
                // read from the worker thread that writes the file.
                string fileNameVanillaClients = textBox_FileNamePath_SerializedFile.Text;
                await Task.Run(() =>  VanillaClient.SerializeToFile(customers, fileNameVanillaClients));

                // Reached only after the read, the mapping and the write have all completed.
                System.Environment.ExitCode = Constants.EXITCODE_SUCCESS;

                // In Manual mode the window stays open and the flag is cleared below, so the user
                // can export again.
                if (_UsedAutomationMode == AutomationMode.FullAutomatic || _UsedAutomationMode == AutomationMode.SemiAutomatic)
                    this.Close();

                flagSerializationRunning = false;
            }
            catch (Exception xcp)
            {
                // An exception thrown inside either Task.Run is rethrown at its await and ends up
                // here, along with cast failures from the row mapping.
                MessageBox.Show("An error occured while trying to read the saved customer data. Exception message: " + xcp.Message);
                readClientsFromVanillaDB_failed();
            }
        }

        /// <summary>
        /// SemiAutomatic re-enables the grid for a retry but keeps the output path locked;
        /// FullAutomatic leaves the grid disabled; all modes clear the running flag.
        /// </summary>
        private void readClientsFromVanillaDB_failed()
        {
            if (_UsedAutomationMode == AutomationMode.SemiAutomatic)
            {
                grid_Main.IsEnabled = true;
                textBox_FileNamePath_SerializedFile.IsEnabled = false;
                btn_Browse_FileNamePath_SerializedFile.IsEnabled = false;
                btn_StartExport.IsEnabled = true;
            }
            flagSerializationRunning = false;
        }
    }

    public static partial class ClientTable
    {
        // Reads the whole table. Fill opens and closes the connection itself. FillSchema goes first
        // so the column types come from the table rather than being inferred from the data.
        internal static DataTable readClientTable(string connectionString)
        {
            // The same name labels the DataTable and is used in the SELECT statement.
            string tableName = "CLIENTS";

            // Uses the provider factory so that the connection, command and adapter are built
            // through the generic Db* types.
            FirebirdSql.Data.FirebirdClient.FirebirdClientFactory dbFactory = FirebirdSql.Data.FirebirdClient.FirebirdClientFactory.Instance;

            DataTable dt = new DataTable(tableName);
            using (DbConnection cnn = dbFactory.CreateConnection())
            {
                cnn.ConnectionString = connectionString;

                using (DbCommand cmd = dbFactory.CreateCommand())
                {
                    cmd.Connection = cnn;
                    cmd.CommandText = @"Select * From " + tableName;

                    using (DbDataAdapter da = dbFactory.CreateDataAdapter())
                    {
                        da.SelectCommand = cmd;
                        da.FillSchema(dt, System.Data.SchemaType.Source);
                        da.Fill(dt);
                    }
                }
            }
            // The DataTable holds no connection, so it stays usable after the using blocks have
            // disposed the connection and the adapter.
            return dt;
        }

        // Convert old clients' table to list of ready-to-use VanillaClients
        internal static List<VanillaClient> clientTableToCustomerList(DataTable dt)
        {
            // Kept rows stay in the order the adapter returned them.
            List<VanillaClient> res = new List<VanillaClient>();

            foreach(DataRow row in dt.Rows)
            {
                // A row is kept only when the mapping returns non-null; the object that gets added
                // comes from a second call on the same row.
                if (rowToVanillaClient(row) != null)
                    res.Add(rowToVanillaClient(row));
            }

            return res;
        }

        /// <summary>
        /// Returns null for rows to skip. A DBNull in any column other than LAND makes its cast
        /// throw InvalidCastException, which ends the whole export.
        /// </summary>
        private static VanillaClient rowToVanillaClient(DataRow row)
        {
            string firstName = (string)row[C.FirstName.ColName];
            string lastName = (string)row[C.LastName.ColName];
            string street = (string)row[C.Street.ColName];
            string city = (string)row[C.City.ColName];
            string zip = (string)row[C.Zip.ColName];

            // Matches without regard to case, so "Anonymous" becomes "anonymous", contains
            // "anonym", and the row is skipped.
            if (firstName.ToLower().Contains("anonym"))
                return null;

            string land;
            var currValue = row[C.Land.ColName];
            // LAND is the only column checked for DBNull; a missing value becomes null instead of
            // failing the cast.
            if (currValue.GetType() == typeof(DBNull))
            {
                land = null;
            }
            else
            {
                land = (string)currValue;
            }

            string phone = (string)row[C.Phone.ColName];
            string mobile = (string)row[C.Mobile.ColName];
            string email = (string)row[C.Email.ColName];
            string comment = (string)row[C.Comment.ColName];
            // These unboxing casts need the columns to arrive as Int32, which FillSchema sets from
            // the source table.
            int id = (int)row[C.ID.ColName];
            int userDefId = (int)row[C.UserDefID.ColName];
            int salutat = (int)row[C.Salutat.ColName];

            int bdYear = (int)row[C.BDyear.ColName];
            int bdMonth = (int)row[C.BDmonth.ColName];
            int bdDay = (int)row[C.BDday.ColName];
            int skinType = (int)row[C.SkinType.ColName];
            int inUse = (int)row[C.InUse.ColName];


            DateTime bday;
            try
            {
                // The DateTime constructor throws for impossible dates such as year 0, month 13 or
                // 1990-02-30, and the row is then dropped rather than failing the export.
                bday = new DateTime(bdYear, bdMonth, bdDay);
            }
            catch (Exception)
            {
                return null;
            }

            // ID and UserDefID become strings, so an id of 42 becomes "42".
            return new VanillaClient()
            {
                FirstName = firstName,
                LastName = lastName,
                Street = street,
                City = city,
                Zip = zip,
                Land = land,
                Phone = phone,
                Mobile = mobile,
                Email = email,
                Comment = comment,
                ID = "" + id,
                UserDefID = "" + userDefId,
                Salutat = salutat,
                Birthday = bday,
                SkinType = skinType,
                InUse = inUse
            };

        }
    }
}
