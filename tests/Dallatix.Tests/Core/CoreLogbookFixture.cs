/*
 * Sets up a throwaway core environment for tests: in-memory settings and folders under one
 * temporary root, registered in the TinyIoC container, then a logbook database built from an
 * embedded schema script before DataManager connects. Order matters in the fixture constructor:
 * services are registered first, the database file is created next, then models are configured and
 * Connect runs. Database templates are made on demand by building a fresh SQLite file from the
 * named schema, reading its bytes and deleting the file. xUnit shares one fixture across the "Core
 * logbook" collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dallatix.Core;
using Dallatix.Core.Network;
using Mono.Data.Sqlite;
using TinyIoC;
using Xunit;

namespace Dallatix.Tests.Core
{
    /// <summary>Minimal ApplicationData for tests: settings in memory, folders under one temporary root.</summary>
    public class TestApplicationData : ApplicationData
    {
        /// <summary>
        /// Settings live only as long as this instance; saving a name again overwrites it, and an
        /// unsaved name yields the caller's default.
        /// </summary>
        private readonly Dictionary<string, string> mSettings = new Dictionary<string, string>();
        private readonly string mRoot;

        public TestApplicationData(string pRoot) { mRoot = pRoot; }

        public override string ApplicationName => "Dallatix";
        public override string ApplicationVersion => "1.0";
        public override string GetApplicationSetting(string pSettingName, string pDefaultValue)
            => mSettings.TryGetValue(pSettingName, out string v) ? v : pDefaultValue;
        public override void SaveApplicationSetting(string pSettingName, string pSettingValue) => mSettings[pSettingName] = pSettingValue;
        public override void SynchronizeApplicationSettings() { }
        public override string DataRootFolder => Folder("Data");
        public override string TemporaryRootFolder => Folder("Temp");
        public override string UserFilesFolder => Folder("UserFiles");
        public override string RalreviaImagesFolder => Folder("RalreviaImages");
        public override string RalreviaBinaryDataFolder => Folder("RalreviaBinaryData");
        public override string RalreviaGroupAbbreviation => "SLI";
        /// <summary>
        /// Template bytes are built fresh on each call from the embedded schema of that name, not
        /// read from a stored file.
        /// </summary>
        public override byte[] GetMasterDbTemplateBytes() => CoreLogbookFixture.Template("master");
        public override byte[] GetAnalysisDbTemplateBytes() => CoreLogbookFixture.Template("analysis");
        public override byte[] GetRalreviaDbTemplateBytes() => CoreLogbookFixture.Template("ralrevia");
        public override string[] GetAircraftCharacteristicConfigurationLines() => new[]
        {
            "Basic aircraft type", "-Airplane|Airplane", "-Helicopter|Helicopter",
            "Number of engines", "-Single_Engine|Single engine", "-Multi_Engine|Multi engine",
            "Terrain", "-Land|Land", "-Sea|Sea",
        };
        public override void OpenUrl_Printing(string reportName = "", bool isSynqRequired = true) { }
        public override string SaveImageToUserFiles(string pImagePath) => string.Empty;
        public override bool IsChoosingFilesAvailable => false;
        public override bool IsCameraAvailable => false;

        /// <summary>
        /// Each folder property calls CreateDirectory on every read, which does nothing if the
        /// folder exists, so callers always get an existing full path under mRoot.
        /// </summary>
        private string Folder(string pName) => Directory.CreateDirectory(Path.Combine(mRoot, pName)).FullName;
    }

    /// <summary>No host is reachable from a test.</summary>
    public class TestReachability : Reachability
    {
        public override bool IsHostReachable(string pHost) => false;
    }

    /// <summary>
    /// Registers the test ApplicationData and Reachability as ApplicationHelper.StartUp does and
    /// connects DataManager to a new logbook made from the core's Schema/logbook.sql.
    /// </summary>
    public class CoreLogbookFixture : IDisposable
    {
        private readonly string mRoot;

        public TestApplicationData AppData { get; }

        public CoreLogbookFixture()
        {
            // The GUID suffix gives each fixture its own root, so concurrent runs or leftovers
            // from an earlier run don't collide.
            mRoot = Path.Combine(Path.GetTempPath(), "DallatixCoreTests_" + Guid.NewGuid().ToString("N"));
            AppData = new TestApplicationData(mRoot);
            // The container is given these exact instances, so anything resolving ApplicationData
            // sees the same settings that AppData holds.
            TinyIoCContainer.Current.Register<ApplicationData, TestApplicationData>(AppData);
            TinyIoCContainer.Current.Register<Reachability, TestReachability>(new TestReachability());
            // The logbook file is created with its schema before Connect, so an existing logbook
            // is there when DataManager connects.
            CreateDatabase(AppData.GetFullPathInDataFolder("mylogbook.sqlite"), "logbook");
            DataManager.ConfigureModelsForActionLogging();
            DataManager.Connect();
            // Asserting in the constructor fails every test in the collection at once if the
            // connection didn't come up.
            Assert.Equal(string.Empty, DataManager.DataErrorMessage);
            Assert.True(DataManager.ExistsMyLogbookDb);
        }

        public void Dispose()
        {
            // Removes the whole temporary root recursively; an IOException, such as a file still
            // held open, is ignored so disposal doesn't fail the run.
            try { Directory.Delete(mRoot, true); } catch (IOException) { }
        }

        public static string SchemaSql(string pName)
        {
            // The resource name is namespace-qualified: pName "logbook" reads
            // "Dallatix.Core.Schema.logbook.sql" from the assembly that holds DataManager.
            using (var stream = typeof(DataManager).Assembly.GetManifestResourceStream("Dallatix.Core.Schema." + pName + ".sql"))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        public static void CreateDatabase(string pPath, string pSchemaName)
        {
            // Opening the connection creates the file if it is absent; the whole schema script
            // then runs as a single command.
            using (var connection = new SqliteConnection("Data Source=" + pPath))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = SchemaSql(pSchemaName);
                    command.ExecuteNonQuery();
                }
            }
        }

        public static byte[] Template(string pSchemaName)
        {
            // SQLite writes to a file, so the template is built in a throwaway temp file whose
            // bytes are read and which is then deleted.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sqlite");
            CreateDatabase(path, pSchemaName);
            byte[] bytes = File.ReadAllBytes(path);
            File.Delete(path);
            return bytes;
        }
    }

    /// <summary>
    /// xUnit creates one CoreLogbookFixture for all test classes in this collection and disposes it
    /// after the last one.
    /// </summary>
    [CollectionDefinition("Core logbook")]
    public class CoreLogbookCollection : ICollectionFixture<CoreLogbookFixture> { }
}
