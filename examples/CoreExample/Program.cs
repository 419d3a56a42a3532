// Uses the core library as a caller would: element and property types, an element tree with bound
// properties, a merged edit of two elements, a TSV copy, a config file and a log file.
using System;
using System.IO;
using GarraRa.IO;
using GarraRa.Media;
using GarraRa.Props;
using GarraRa.Props.TSV;

namespace CoreExample
{
    public class Fixture : Element
    {
        public const int TypeId = 1, DimmerId = 100;

        public Fixture(string title) : base(TypeId)
        {
            Properties.Title = title;
            // Finds Dimmer by name through reflection and builds its property item from the
            // attribute on it; renaming the property makes this lookup fail.
            var info = GetType().GetProperty("Dimmer");
            Properties.Add(BoundPropertyItemAttribute.GetAttribute(info).CreatePropertyItem(this, info));
        }

        [BoundPropertyItem(DimmerId, 0f, 0f, 100f)]
        public float Dimmer { get; set; }
    }

    public class Settings
    {
        public string LastShow;
    }

    static class Program
    {
        static void Main()
        {
            // Registers the element type and the Dimmer property type under the ids Fixture uses;
            // the merger below looks the property type up again by DimmerId.
            ElementType.AddElementType(new ElementType(Fixture.TypeId, "Fixture", "A lighting fixture", null));
            PropertyType.AddPropertyType(new PropertyType(Fixture.DimmerId, "Dimmer", typeof(float)) { UnitClass = UnitClass.Factor });

            var dir = Path.Combine(Path.GetTempPath(), "GarraRaCoreExample");
            using (var logFile = new LogFile(dir, "example"))
            {
                var log = new LogDivider();
                log.Destinations.Add(logFile);
                log.Destinations.Add(new ConsoleLog());

                var stage = new Fixture("Stage");
                var spot = new Fixture("Spot 1");
                var wash = new Fixture("Wash 1");
                // Setting Parent puts each fixture among stage's children, so the tree walk below
                // logs Stage, then Spot 1, then Wash 1.
                spot.Properties.Parent = stage;
                wash.Properties.Parent = stage;
                foreach (var element in new ElementTreeEnumerable(stage))
                    log.WriteLine("Element: " + element.Properties.Title);

                var merger = new PropertyMerger(PropertyType.GetPropertyType(Fixture.DimmerId));
                merger.Add(spot.Properties.GetProperty(Fixture.DimmerId));
                merger.Add(wash.Properties.GetProperty(Fixture.DimmerId));
                // Writing the merger's Value sets the bound Dimmer of both fixtures, so the next
                // line logs the same value three times: for the merger, the spot and the wash.
                merger.Value = 0.75f;
                log.WriteLine(string.Format("Dimmer of both: {0} (spot {1}, wash {2})", merger.Value, spot.Dimmer, wash.Dimmer));

                var units = new UnitManager();
                // Dimmer's property type was given UnitClass.Factor above; this maps that class to
                // the Percent unit for the TSV converter built on this manager.
                units.SetCurrentUnit(UnitClass.Factor, UnitManager.GetUnit(UnitType.Percent));
                var tsv = new TSVConverter(units);
                var copy = new StringWriter();
                tsv.WriteProperty(copy, spot.Properties.GetProperty(Fixture.DimmerId));
                log.WriteLine("Copied as TSV: " + copy);

                var config = new ConfigManager<Settings>(Path.Combine(dir, "settings.xml"));
                config.Data = new Settings { LastShow = "demo.show" };
                config.Save();
                // A second manager on the same path loads what the first saved, so the logged
                // LastShow is read back from the file.
                var loaded = new ConfigManager<Settings>(Path.Combine(dir, "settings.xml"));
                loaded.Load();
                log.WriteLine("Config loaded: LastShow = " + loaded.Data.LastShow);
                log.WriteLine("Log file: " + logFile.Filename);
                // Disposing the root also disposes its children; it runs inside the using block,
                // before the log file closes.
                stage.Dispose();
            }
        }
    }
}
