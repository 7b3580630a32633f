/*
 * Round-trip tests for the settings and serialization helpers, each working in its own temporary
 * directory. They cover saving and reloading a BaseSettings subclass and a null result for missing
 * files. They also cover null rejection in JSON writing, XML files and blank XML text, and
 * password-protected zip archives with JSON or XML entries. Within the zip cases they check the
 * key size, exact versus case-insensitive entry lookup, and that a failed XML write leaves the old
 * archive readable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlbeLix.Helper;
using AlbeLix.Models;
using Xunit;

namespace EasyBackup.Tests.AlbeLix
{
    /// <summary>
    /// Adds a list property so the round trip covers a collection beside the inherited BaseSettings
    /// fields.
    /// </summary>
    public class TestSettings : BaseSettings
    {
        public TestSettings() { }

        public TestSettings(string path) : base(path) { }

        /// <summary>
        /// Starts as an empty list, so Add works on a newly built object.
        /// </summary>
        public List<string> Folders { get; set; } = new List<string>();
    }

    /// <summary>
    /// Plain public get/set properties, usable by both the XML and the JSON helpers.
    /// </summary>
    public class Payload
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }

    // XmlSerializer refuses a type without a parameterless constructor.
    public class NotXmlSerializable
    {
        public NotXmlSerializable(int value) { }
    }

    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Created in the constructor and removed in Dispose, so every test starts with no files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "albelix-" + Guid.NewGuid());

        public SettingsTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// This helper hides System.IO.File inside the class, which is why the file API is written
        /// out in full below.
        /// </summary>
        private string File(string name) => Path.Combine(_dir, name);

        [Fact]
        public void SavedSettingsLoadBackAndSaveAgainToTheLoadedFile()
        {
            var path = File("AppSettings.json");
            // MainWindowHeight is deliberately left unset so the load can show it comes back as
            // null.
            var settings = new TestSettings(path) { Language = "de-DE", MainWindowWidth = 800, IsAutomaticUpdateEnabled = false };
            settings.Folders.Add(@"C:\Users\a\Documents");
            settings.Folders.Add(@"D:\Pictures");
            settings.Save();

            var loaded = BaseSettings.Load<TestSettings>(path);
            Assert.Equal("de-DE", loaded.Language);
            Assert.Equal(800, loaded.MainWindowWidth);
            Assert.Null(loaded.MainWindowHeight);
            Assert.False(loaded.IsAutomaticUpdateEnabled);
            // The list must come back complete and in the same order.
            Assert.Equal(new[] { @"C:\Users\a\Documents", @"D:\Pictures" }, loaded.Folders);

            // Load gives the object its path, so Save writes back to the same file.
            loaded.Folders.Add("E:");
            loaded.Save();
            // Two folders plus "E:" gives 3, which is only possible if Save on the loaded object
            // wrote to the same path.
            Assert.Equal(3, BaseSettings.Load<TestSettings>(path).Folders.Count);
        }

        [Fact]
        public void LoadOfAMissingFileGivesNull()
        {
            Assert.Null(BaseSettings.Load<TestSettings>(File("missing.json")));
            // The non-generic Load also returns null for a missing file instead of throwing.
            Assert.Null(BaseSettings.Load(File("missing.json")));
        }

        [Fact]
        public void JsonSerializeToFileRefusesNullAndKeepsTheFile()
        {
            var path = File("keep.json");
            System.IO.File.WriteAllText(path, "{}");
            // A null object is refused before the file is touched, so the existing "{}" must still
            // be there.
            Assert.Throws<ArgumentNullException>(() => SerializationHelper.JsonSerializeToFile(null, path));
            Assert.Equal("{}", System.IO.File.ReadAllText(path));
        }

        [Fact]
        public void XmlRoundTripsThroughFileAndRejectsBlankText()
        {
            var path = File("payload.xml");
            SerializationHelper.XmlSerializeToFile(new Payload { Name = "job", Count = 3 }, path);
            var back = SerializationHelper.XmlDeserializeFromFile<Payload>(path);
            Assert.Equal("job", back.Name);
            Assert.Equal(3, back.Count);
            // Whitespace-only XML text is rejected with ArgumentException instead of being parsed.
            Assert.Throws<ArgumentException>(() => SerializationHelper.XmlDeserializeFromString<Payload>("  "));
        }

        [Fact]
        public void ZippedJsonRoundTripsWithPasswordAndMissesUnknownEntry()
        {
            var zip = File("data.zip");
            // The non-ASCII "ä" checks that the text encoding survives the zip and JSON round
            // trip.
            ZippedJsonSerializationHelper.SerializeToFileInZip(new Payload { Name = "ä job", Count = 7 }, "payload.json", zip, "secret");
            var back = ZippedJsonSerializationHelper.DeserializeFromFileInZip<Payload>("payload.json", zip, "secret");
            Assert.Equal("ä job", back.Name);
            Assert.Equal(7, back.Count);
            // An AESKeySize of 256 on the first entry shows the password turns on AES-256
            // encryption.
            using (var archive = new ICSharpCode.SharpZipLib.Zip.ZipFile(zip))
                Assert.Equal(256, archive[0].AESKeySize);
            // The entry name must match exactly, case included.
            Assert.Null(ZippedJsonSerializationHelper.DeserializeFromFileInZip<Payload>("PAYLOAD.json", zip, "secret"));
        }

        [Fact]
        public void ZippedXmlRoundTripsIgnoringNameCase()
        {
            var zip = File("data.zip");
            ZippedXmlSerializationHelper.SerializeToFileInZip(new Payload { Name = "job", Count = 2 }, "payload.xml", zip, "pw");
            // The upper-case name still finds "payload.xml", unlike the JSON helper, which needs
            // an exact match.
            var back = (Payload) ZippedXmlSerializationHelper.DeserializeFromFileInZip(typeof(Payload), "PAYLOAD.XML", zip, "pw");
            Assert.Equal("job", back.Name);
            Assert.Equal(2, back.Count);
            // An entry name that is not in the archive gives null, not an exception.
            Assert.Null(ZippedXmlSerializationHelper.DeserializeFromFileInZip(typeof(Payload), "other.xml", zip, "pw"));
        }

        [Fact]
        public void ZippedXmlKeepsTheOldFileWhenSerializationFails()
        {
            var zip = File("data.zip");
            // This overload takes no password.
            ZippedXmlSerializationHelper.SerializeToFileInZip(new Payload { Name = "old" }, "payload.xml", zip);
            // ThrowsAny also accepts subclasses of InvalidOperationException, which XmlSerializer
            // raises for a type without a parameterless constructor.
            Assert.ThrowsAny<InvalidOperationException>(() =>
                ZippedXmlSerializationHelper.SerializeToFileInZip(new NotXmlSerializable(1), "payload.xml", zip));
            // Reading "old" back proves the failed write left the earlier archive in place and
            // readable.
            Assert.Equal("old", ((Payload) ZippedXmlSerializationHelper.DeserializeFromFileInZip(typeof(Payload), "payload.xml", zip)).Name);
        }
    }
}
