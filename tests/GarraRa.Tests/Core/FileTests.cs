/*
 * Exercises the file helpers against a fresh temporary folder: configuration saving and loading,
 * XML serialization with revision commands, relative, unique and translated paths, application
 * folders, a recent-file list and temporary files. The constructor creates a folder named by a new
 * GUID, and Dispose deletes it recursively. Most tests therefore write only inside their own
 * folder. The exceptions are the bare-name config file in the current folder and the per-user
 * application-data folder, which those tests delete themselves.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using GarraRa.IO;
using GarraRa.XML;
using GarraRa.XML.Reviser;
using Xunit;

namespace GarraRa.Tests.Core
{
    public class FileTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one class instance per test, so a GUID per instance gives each test its
        /// own folder.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public FileTests() { Directory.CreateDirectory(m_dir); }
        public void Dispose() { Directory.Delete(m_dir, true); }

        /// <summary>
        /// Serialized type for the config and XML tests. Inits counts calls to Init, so a test can
        /// see whether the reader initialized the object it built.
        /// </summary>
        public class Show : IInitable
        {
            public string Title;
            public int Cues;
            public int Inits;
            public void Init() { Inits++; }
        }

        // C10
        [Fact]
        public void ConfigManagerSavesLoadsAndReportsChanges()
        {
            // The sub folder does not exist yet, so the test relies on Save creating it before
            // writing.
            var file = Path.Combine(m_dir, "sub", "config.xml");
            var config = new ConfigManager<Show>(file);
            Assert.False(config.Exists);
            config.Data = new Show { Title = "Test", Cues = 3 };
            config.Save();
            int changed = 0;
            // A second manager on the same path shows the data came back from disk, not from the
            // first instance.
            var loaded = new ConfigManager<Show>(file);
            loaded.Changed += (s, e) => changed++;
            loaded.Load();
            loaded.NotifyChange();
            Assert.Equal("Test", loaded.Data.Title);
            Assert.Equal(3, loaded.Data.Cues);
            // Load and NotifyChange together raise one Changed event.
            Assert.Equal(1, changed);

            // A bare file name has no folder part, which checks that Save and Exists work without
            // a directory; File.Delete removes the file afterwards.
            var name = "config-" + Guid.NewGuid() + ".xml";  // in the current folder
            var plain = new ConfigManager<Show>(name) { Data = new Show() };
            plain.Save();
            Assert.True(plain.Exists);
            File.Delete(name);
        }

        // C11
        [Fact]
        public void XmlSerializerRevisesAndInitsWhatItReads()
        {
            var file = Path.Combine(m_dir, "show.xml");
            var serializer = new XmlSerializer<Show>(new LogBuffer(null, -1));
            serializer.Serialize(file, new Show { Title = "Old", Cues = 5 });
            // Commands added after writing apply to the next read. Deleting /Show/Cues before
            // deserializing leaves Cues at its default 0, while Title survives.
            serializer.ReviserCommands.Add(new DeleteNodesCommand("/Show/Cues"));
            var show = serializer.Deserialize(file);
            Assert.Equal("Old", show.Title);
            Assert.Equal(0, show.Cues);
            // A count of 1 shows Deserialize calls Init once on the object it returns.
            Assert.Equal(1, show.Inits);

            // XmlReviser also works directly on a stream. Commands run in the given order, so Cues
            // is counted before Title is deleted, and CountedNodes is keyed by the XPath text.
            var reviser = new XmlReviser(File.OpenRead(file));
            reviser.Run(new XmlReviserCommand[] { new CountNodesCommand("//Cues"), new DeleteNodesCommand("//Title") });
            Assert.Equal(1, reviser.CountedNodes["//Cues"]);
            var revised = new StringWriter();
            reviser.Save(revised);
            Assert.DoesNotContain("Title", revised.ToString());
        }

        // C12
        [Fact]
        public void PathsAreMadeRelativeUniqueAndTranslated()
        {
            string sep = Path.DirectorySeparatorChar.ToString();
            // Results use the platform separator, hence sep. A trailing separator on the base
            // folder gives the same result.
            Assert.Equal("c" + sep + "d.txt", FileSystem.GetRelativePath("/a/b", "/a/b/c/d.txt", false));
            Assert.Equal("c" + sep + "d.txt", FileSystem.GetRelativePath("/a/b/", "/a/b/c/d.txt", false));
            // With the third argument true, a target outside the base folder is reached by
            // climbing with ..; with false the same pair throws.
            Assert.Equal(".." + sep + "x" + sep + "d.txt", FileSystem.GetRelativePath("/a/b", "/a/x/d.txt", true));
            Assert.Throws<Exception>(() => FileSystem.GetRelativePath("/a/b", "/a/x/d.txt", false));

            var file = Path.Combine(m_dir, "show.xml");
            // A name not yet taken comes back unchanged. Once show.xml and show(1).xml exist, the
            // next free number, 2, is inserted before the extension.
            Assert.Equal(file, FileSystem.FindUniqueFileName(file));
            File.WriteAllText(file, "");
            File.WriteAllText(Path.Combine(m_dir, "show(1).xml"), "");
            Assert.Equal(Path.Combine(m_dir, "show(2).xml"), FileSystem.FindUniqueFileName(file));

            var translator = new PathTranslator();
            // The key is registered as Shows but looked up as <shows>, so placeholders match
            // regardless of case. A placeholder never registered is returned as it stands.
            translator.AddPath("Shows", m_dir + sep);
            Assert.Equal(file, translator.GetFullFileName("<shows>/show.xml"));
            Assert.Equal("<unknown>/x", translator.GetFullFileName("<unknown>/x"));
            // MakeItRelative writes a backslash after the placeholder here whatever the platform,
            // and the nested round trip shows GetFullFileName accepts that form back.
            Assert.Equal("<shows>\\show.xml", translator.MakeItRelative(file, false));
            var nested = Path.Combine(m_dir, "x", "one.show");
            Assert.Equal(nested, translator.GetFullFileName(translator.MakeItRelative(nested, false)));
        }

        // C12: folders are created only when asked for
        [Fact]
        public void PathManagerCreatesFoldersOnlyWhenAsked()
        {
            var vendor = "test-" + Guid.NewGuid();
            // The vendor and application names become two folder levels under the special folder.
            // The GUID vendor keeps the test away from real data, and the folder is deleted at the
            // vendor level afterwards.
            var paths = new PathManager(vendor, "App");
            var path = paths.GetPath(PathType.LocalApplicationData, "Logs");
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), vendor, "App", "Logs"), path);
            // GetPath only composes the path; the trailing true makes it create the folder.
            Assert.False(Directory.Exists(path));
            Assert.True(Directory.Exists(paths.GetPath(PathType.LocalApplicationData, "Logs", true)));
            Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), vendor), true);
            // With a null subfolder the path ends at the application folder.
            Assert.EndsWith(Path.DirectorySeparatorChar + "App", paths.GetPath(PathType.MyDocuments, null));

        }

        // C13
        [Fact]
        public void RecentFilesAndTemporaryFiles()
        {
            // Each Add puts the name first, and the list keeps only the two newest, so after B and
            // c the preloaded names are gone. The empty name changes nothing and raises no Changed
            // event, hence two events.
            var recent = new RecentFileList(2, new[] { "a", "b" });
            int changed = 0;
            recent.Changed += (s, e) => changed++;
            recent.Add("B");
            recent.Add("c");
            recent.Add("");
            Assert.Equal(new[] { "c", "B" }, recent.ToArray());
            Assert.Equal(2, changed);

            string tempPath;
            // TemporaryFile creates its file on construction and deletes it when disposed.
            using (var temp = new TemporaryFile())
            {
                tempPath = temp.FilePath;
                Assert.True(File.Exists(tempPath));
            }
            Assert.False(File.Exists(tempPath));
        }
    }
}
