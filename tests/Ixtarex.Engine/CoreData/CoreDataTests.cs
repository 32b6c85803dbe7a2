/*
 * Tests the engine's data services against files kept beside these sources. Databases are loaded
 * and cached by path, changed by CRM changers and kept apart per user, and property tables copy a
 * row's cells into an object's properties. Application preferences are saved and loaded, assets
 * are read through the file system's search paths, and sequences run on their objects. Missing or
 * mistyped data is reported without stopping the object. Shared state touched here, such as the
 * cached database and the error log event, is put back or unhooked at the end of each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Ixtarex.Engine.Tests.CoreData
{
    [Collection(EngineCollection.Name)]
    public class CoreDataTests
    {
        readonly EngineFixture fixture;

        public CoreDataTests(EngineFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A data file of these tests, beside their sources.
        /// </summary>
        internal static string Data(string name, [CallerFilePath] string here = "")
        {
            // The compiler fills in the path of the calling source file, so data files are found
            // in the source tree, not in the build output.
            return Path.Combine(Path.GetDirectoryName(here), name);
        }

        [Fact]
        public void ADatabaseIsReadFromItsFileLookedUpChangedByTheCrmAndKeptPerUser()
        {
            Database database = Database.Load(Data("Units.tab"));
            // Loading the same path again returns the cached instance.
            Assert.Same(database, Database.Load(Data("Units.tab")));
            Database.Table units = database.Tables["Units"];
            Assert.Equal(new[] { "Name", "Property.Speed", "Cost" }, units.Fields);
            // Columns is the transpose of Rows: Columns[0] holds the first field, Name, of every
            // row.
            Assert.Equal(new object[] { "Scout", "Tank" }, units.Columns[0]);
            Assert.Equal(2.5f, units.Rows[0][1]);
            Assert.Equal("Scout", database.Tables["Levels"].Rows[0][1]);

            // The CRM changes the tank's cost and adds a third row; the file itself stays.
            database.ApplyChanges(new CRMDatabaseChanger(JObject.Parse(
                "{ 'Units': [ { 'Row': 2, 'AddedOrUpdatedColumnValues': { '2': 35 } }, { 'Row': 3, 'AddedOrUpdatedColumnValues': { '0': 'Jeep', '2': 15 } } ] }")));
            // CRM row numbers count from 1 and column keys are field indexes. Row 2, column '2'
            // sets Rows[1][2] (the Tank's Cost) to 35. Row 3 adds Rows[2] with columns 0 and 2,
            // which leaves column 1 null.
            units = database.Tables["Units"];
            Assert.Equal(35, units.Rows[1][2]);
            Assert.Equal(new object[] { "Jeep", null, 15 }, units.Rows[2]);

            // A user's database is apart from the shared one, and goes with the user's databases.
            var user = new Credential(CredentialType.anonymous, "player");
            // The per-user load of the same path is a separate instance, built from the file
            // without the CRM change, so the Tank's cost is still 30.
            Database own = PerUserDatabase.LoadDatabase(user, Data("Units.tab"));
            Assert.NotSame(database, own);
            Assert.Equal(30, own.Tables["Units"].Rows[1][2]);
            Credential unloaded = default(Credential);
            PerUserDatabase.UserDatabasesUnloadedEvent += c => unloaded = c;
            PerUserDatabase.UnloadDatabases(user);
            Assert.Equal(user, unloaded);
            // Unloading the user's databases raises the event with that credential and empties the
            // user's own database. The shared one stays cached.
            Assert.Empty(own.Tables);
            Assert.Same(database, Database.Load(Data("Units.tab")));
            // The shared database is cached for the rest of the run, so the test ends by applying
            // a changer with no changes, as the property-table test does after its own change.
            database.ApplyChanges(new CRMDatabaseChanger());
        }

        [Fact]
        public void APropertyTableSetsItsObjectsPropertiesFromTheRowOfItsNameAndPreferencesComeBack()
        {
            // The table component takes the row of the object's name, Scout, from Units. After one
            // frame the object's SpeedComponent has Speed 2.5, the value of Rows[0][1].
            var table = new PropertyTableComponent { DatabasePath = Data("Units.tab"), Table = "Units" };
            var speed = new SpeedComponent();
            var scout = new GameObject("Scout", speed, table);
            scout.Parent = fixture.World.Root;
            fixture.RunFrames(1);
            Assert.Equal(2.5f, speed.Speed);

            // A CRM change of the database reaches the object at once.
            Database database = Database.Load(Data("Units.tab"));
            // Row 1 is Scout's row and column '1' is its speed field. The new value reaches the
            // component at once, without a frame.
            database.ApplyChanges(new CRMDatabaseChanger(JObject.Parse("{ 'Units': { 'Row': 1, 'AddedOrUpdatedColumnValues': { '1': 4.5 } } }")));
            Assert.Equal(4.5f, speed.Speed);
            database.ApplyChanges(new CRMDatabaseChanger());
            scout.Destroy();

            // Preferences of a settings component are stored in the engine and read back into it.
            var settings = new PreferencesComponent { Volume = 3 };
            fixture.App.Settings.AddComponent(settings);
            // Volume is saved as 3, set to 0, and read back as 3 by LoadPreferences from what the
            // engine stored.
            AppPreferences.SavePreferences();
            settings.Volume = 0;
            AppPreferences.LoadPreferences();
            Assert.Equal(3, settings.Volume);
            fixture.App.Settings.RemoveComponent(settings);
        }

        [Fact]
        public void FilesUnderTheDataPathsAreReadAndReportedAndAMissingOneIsTold()
        {
            // The game definition the launcher ships stands under the data paths.
            string dataPath = FileSystemManager.SearchPaths.First();
            // The first JSON file of the first search path is then read by its bare name.
            string name = Directory.GetFiles(dataPath, "*.json").Select(Path.GetFileName).First();
            FileSystemManager.OpenedFileInfo opened = default(FileSystemManager.OpenedFileInfo);
            Action<FileSystemManager.OpenedFileInfo> onOpened = info => opened = info;
            FileSystemManager.FileOpened += onOpened;

            string text;
            using (var reader = new StreamReader(new AssetStream(name)))
            {
                text = reader.ReadToEnd();
            }
            Assert.Equal(File.ReadAllText(Path.Combine(dataPath, name)), text);
            FileSystemManager.FileOpened -= onOpened;
            // FileOpened reports the full path under the search path and a size equal to the text
            // just read.
            Assert.Equal(Path.Combine(dataPath, name), opened.Path);
            Assert.Equal(text.Length, opened.Size);
            Assert.True(TalrolinStream.Exists(name));

            // The native file system opens the same name to a non-zero handle, and it returns
            // IntPtr.Zero for a missing file.
            var handle = NativeFileSystem.OpenFile(name, 0);
            Assert.NotEqual(IntPtr.Zero, handle);
            NativeFileSystem.CloseFile(handle);

            Assert.False(TalrolinStream.Exists("no/such/file.json"));
            Assert.Equal(IntPtr.Zero, NativeFileSystem.OpenFile("no/such/file.json", 0));
            using (var missing = new AssetStream("no/such/file.json"))
            {
                // A missing asset gives a stream that is not open, rather than an exception.
                Assert.False(missing.IsOpen);
            }
        }

        [Fact]
        public void ASequenceRunsOnItsObjectAndItsBlocksFindObjectsOfTheWorld()
        {
            var sequence = new SequenceComponent { SequencePath = Data("Target.seq") };
            var target = new GameObject("SequenceTarget", sequence);
            target.Parent = fixture.World.Root;
            fixture.RunFrames(1);
            // After the first frame the sequence has not yet set its state.
            Assert.Null(sequence.State);

            // The wait of 0.25 s runs on the frames' time, then the state changes.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            // Frames are turned until the state is set, for at most five seconds of wall-clock
            // time, so a sequence that never ends fails at the assertion instead of hanging.
            while (sequence.State == null && clock.Elapsed.TotalSeconds < 5)
                fixture.RunFrames(1);
            Assert.Equal("Done", sequence.State);
            Assert.True(sequence.Time >= 0.25f);

            // The sequence's object and component blocks hold what the world has at their paths.
            Sequence loaded = SequenceLoader.LoadSequence(Data("Target.seq"));
            // A second copy of the sequence, loaded while the target lives under Root, has its
            // object and component blocks bound to the live target and its component.
            Assert.Same(target, loaded.Blocks.OfType<GameObjectBlock>().Single().OutConnections.Single().Value);
            Assert.Same(sequence, loaded.Blocks.OfType<ComponentBlock>().Single().OutConnections.Single().Value);
            target.Destroy();
        }

        [Fact]
        public void MissingDataFilesAreReportedAndTheirObjectStillStarts()
        {
            var errors = new List<string>();
            Action<LogEntry> onError = entry => errors.Add(entry.Message);
            // Error log entries are collected only while the broken object is parented and its
            // first frame runs. The handler is removed right after.
            Log.Settings.Events.Error += onError;
            var sequence = new SequenceComponent { SequencePath = "no/such.seq" };
            var table = new PropertyTableComponent { DatabasePath = "no/such.tab", Table = "Units" };
            var recorder = new RecordingComponent { Tag = "broken" };
            var broken = new GameObject("Broken", sequence, table, recorder);
            // Calls is cleared before parenting, so the start and update found below belong to
            // this frame.
            RecordingComponent.Calls.Clear();
            broken.Parent = fixture.World.Root;
            fixture.RunFrames(1);
            Log.Settings.Events.Error -= onError;

            // A relative sequence path is read under the game's data path (GameApplication as Ixtarex.Sequences' IGame).
            Assert.Contains(errors, message => message.Contains(Path.Combine(((IGame)fixture.App).GetDataPath(), "no/such.seq")));
            // A missing table file is reported by its path. The table component is left with an
            // empty database and the sequence with no state, while the recorder on the same object
            // still starts and updates.
            Assert.Contains(errors, message => message.Contains("no/such.tab"));
            Assert.Empty(table.Database.Tables);
            Assert.Null(sequence.State);
            Assert.Contains("broken:start", RecordingComponent.Calls);
            Assert.Contains("broken:update", RecordingComponent.Calls);
            broken.Destroy();
        }

        [Fact]
        public void ACellThatIsNotOfItsColumnsTypeLeavesThePropertyAndTheRowGoesOn()
        {
            // Units.tab also holds a Mistyped table. Speed keeps its value of 1, and Armor, on the
            // same row, is still set to 7.
            var table = new PropertyTableComponent { DatabasePath = Data("Units.tab"), Table = "Mistyped" };
            var speed = new SpeedComponent { Speed = 1 };
            var scout = new GameObject("Scout", speed, table);
            scout.Parent = fixture.World.Root;
            fixture.RunFrames(1);
            Assert.Equal(1f, speed.Speed);
            Assert.Equal(7, speed.Armor);
            scout.Destroy();
        }

        /// <summary>
        /// The object that the property tables fill. The tests read Speed (2.5 for Scout in Units)
        /// and Armor (7 from Mistyped) after a frame.
        /// </summary>
        public class SpeedComponent : Component
        {
            public float Speed { get; set; }
            public int Armor { get; set; }
        }

        /// <summary>
        /// A settings component whose Volume, through its slider attribute, is saved and loaded by
        /// AppPreferences.
        /// </summary>
        [AppPreferencesClass(true)]
        public class PreferencesComponent : AbstractSettingsComponent
        {
            [AppPreferencesSliderProperty("Volume", 0, 0, 10, "", "")]
            public int Volume { get; set; }
        }
    }
}
