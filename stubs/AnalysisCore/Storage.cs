// Stands in for the native measurement storage of the analysis core (Ellalin.Metrology.Analysis.Core.Storage.DataFiler,
// DataElement, MeasurementElement): a measurement file holds one measurement element with its surface (doubles),
// intensity (ints) and data attributes, written as plain XML that round-trips every value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Ellalin.Metrology.Analysis.Core.StandIn;

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    /// <summary>A stored 2-D array with its window origin.</summary>
    public sealed class StoredGrid
    {
        public int RowStart, ColStart, Width, Height;
        public double[] Values;
    }

    /// <summary>One measurement element of a file.</summary>
    public sealed class StoredMeasurement
    {
        public StoredGrid Surface;
        public StoredGrid Intensity;
        public readonly List<KeyValuePair<string, object>> Attributes = new List<KeyValuePair<string, object>>();
    }

    /// <summary>State of an open native data filer.</summary>
    public sealed class StoredFile
    {
        public string Path;
        public int Access;
        public StoredMeasurement Measurement;

        const string Root = "MeasurementFile";

        public static StoredFile Read(string path)
        {
            var file = new StoredFile { Path = path };
            var doc = new XmlDocument();
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != Root) throw new InvalidDataException(path + " is not a measurement file.");
            var m = root["Measurement"];
            if (m != null)
            {
                var sm = new StoredMeasurement();
                sm.Surface = ReadGrid(m["Surface"]);
                sm.Intensity = ReadGrid(m["Intensity"]);
                var attrs = m["Attributes"];
                if (attrs != null)
                    foreach (XmlElement a in attrs.GetElementsByTagName("Attribute"))
                        sm.Attributes.Add(new KeyValuePair<string, object>(a.GetAttribute("name"), ReadValue(a.GetAttribute("type"), a.GetAttribute("value"))));
                file.Measurement = sm;
            }
            return file;
        }

        public void Write()
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (var w = XmlWriter.Create(Path, settings))
            {
                w.WriteStartElement(Root);
                w.WriteAttributeString("version", "1");
                if (Measurement != null)
                {
                    w.WriteStartElement("Measurement");
                    w.WriteStartElement("Attributes");
                    foreach (var kv in Measurement.Attributes)
                    {
                        if (kv.Value == null) continue;
                        w.WriteStartElement("Attribute");
                        w.WriteAttributeString("name", kv.Key);
                        w.WriteAttributeString("type", kv.Value.GetType().FullName);
                        w.WriteAttributeString("value", kv.Value is double || kv.Value is float ? ((IFormattable)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    WriteGrid(w, "Surface", Measurement.Surface);
                    WriteGrid(w, "Intensity", Measurement.Intensity);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        static object ReadValue(string type, string value)
        {
            Type t = Type.GetType(type, false) ?? typeof(string);
            if (t == typeof(string)) return value;
            if (t.IsEnum) return Enum.Parse(t, value);
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        static StoredGrid ReadGrid(XmlElement e)
        {
            if (e == null) return null;
            var g = new StoredGrid
            {
                RowStart = int.Parse(e.GetAttribute("rowStart"), CultureInfo.InvariantCulture),
                ColStart = int.Parse(e.GetAttribute("colStart"), CultureInfo.InvariantCulture),
                Width = int.Parse(e.GetAttribute("width"), CultureInfo.InvariantCulture),
                Height = int.Parse(e.GetAttribute("height"), CultureInfo.InvariantCulture),
            };
            string[] parts = e.InnerText.Split(new[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != g.Width * g.Height) throw new InvalidDataException("The stored " + e.Name + " does not hold width x height values.");
            g.Values = parts.Select(p => double.Parse(p, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
            return g;
        }

        static void WriteGrid(XmlWriter w, string name, StoredGrid g)
        {
            if (g == null) return;
            w.WriteStartElement(name);
            w.WriteAttributeString("rowStart", g.RowStart.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("colStart", g.ColStart.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("width", g.Width.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("height", g.Height.ToString(CultureInfo.InvariantCulture));
            var sb = new System.Text.StringBuilder();
            for (int r = 0; r < g.Height; r++)
            {
                sb.Append('\n');
                for (int c = 0; c < g.Width; c++)
                {
                    if (c > 0) sb.Append(' ');
                    sb.Append(g.Values[r * g.Width + c].ToString("R", CultureInfo.InvariantCulture));
                }
            }
            sb.Append('\n');
            w.WriteString(sb.ToString());
            w.WriteEndElement();
        }
    }

    /// <summary>Entry points of the stand-in storage.</summary>
    public static unsafe class StorageCore
    {
        public const uint FileError = 24;

        public static Ellalin.Metrology.Analysis.Core.Storage.DataFiler* Open(string path, int access)
        {
            StoredFile file;
            bool read = access == 0 || access == 3;
            if (access == 3 && !File.Exists(path)) throw new FileNotFoundException("The measurement file does not exist.", path);
            if (read || (access == 2 && File.Exists(path))) file = StoredFile.Read(path);
            else file = new StoredFile { Path = path };
            file.Access = access;
            return Native.New<Ellalin.Metrology.Analysis.Core.Storage.DataFiler>(file);
        }

        public static StoredFile FileOf(void* filer) { return Native.State<StoredFile>(filer); }

        public static StoredGrid Grid(DoubleWindow2D* w)
        {
            var g = new StoredGrid { RowStart = w->Win.Y0, ColStart = w->Win.X0, Width = w->Win.Width, Height = w->Win.Height };
            g.Values = new double[g.Width * g.Height];
            for (int r = 0; r < g.Height; r++)
                for (int c = 0; c < g.Width; c++) g.Values[r * g.Width + c] = *w->At(g.RowStart + r, g.ColStart + c);
            return g;
        }

        public static StoredGrid Grid(IntWindow2D* w)
        {
            var g = new StoredGrid { RowStart = w->Win.Y0, ColStart = w->Win.X0, Width = w->Win.Width, Height = w->Win.Height };
            g.Values = new double[g.Width * g.Height];
            for (int r = 0; r < g.Height; r++)
                for (int c = 0; c < g.Width; c++) g.Values[r * g.Width + c] = *w->At(g.RowStart + r, g.ColStart + c);
            return g;
        }

        public static StoredGrid Grid(FrameBuffer* fb)
        {
            var g = new StoredGrid { RowStart = fb->Win.Y0, ColStart = fb->Win.X0, Width = fb->Win.Width, Height = fb->Win.Height };
            g.Values = new double[g.Width * g.Height];
            for (int r = 0; r < g.Height; r++)
                for (int c = 0; c < g.Width; c++) g.Values[r * g.Width + c] = fb->Get(0, g.RowStart + r, g.ColStart + c);
            return g;
        }

        /// <summary>Window of the stored grid to read: all of it, or its overlap with window.</summary>
        public static Window2D Region(StoredGrid g, Window2D* window)
        {
            var all = new Window2D { Y0 = g.RowStart, X0 = g.ColStart, Width = g.Width, Height = g.Height };
            return window == null ? all : Window2D.Intersect(all, *window);
        }

        public static void Load(StoredGrid g, DoubleMatrix2D* m, Window2D* window)
        {
            Window2D w = Region(g, window);
            Matrices.Resize(m, w.Y0, w.X0, w.Width, w.Height);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *m->Win.At(r, c) = g.Values[(r - g.RowStart) * g.Width + (c - g.ColStart)];
        }

        public static void Load(StoredGrid g, IntMatrix2D* m, Window2D* window)
        {
            Window2D w = Region(g, window);
            Matrices.Resize(m, w.Y0, w.X0, w.Width, w.Height);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) *m->Win.At(r, c) = (int)g.Values[(r - g.RowStart) * g.Width + (c - g.ColStart)];
        }

        public static void Load(StoredGrid g, FrameBuffer* fb, int resolution, Window2D* window)
        {
            Window2D w = Region(g, window);
            Matrices.Reallocate(fb, resolution, w, 0, 1);
            for (int r = w.Y0; r < w.Y0 + w.Height; r++)
                for (int c = w.X0; c < w.X0 + w.Width; c++) fb->Set(0, r, c, (int)g.Values[(r - g.RowStart) * g.Width + (c - g.ColStart)]);
        }
    }
}

namespace Ellalin.Metrology.Analysis.Core.StandIn
{
    /// <summary>State of a native measurement element: the element and the file it belongs to.</summary>
    public sealed class StoredElement
    {
        public StoredFile File;
        public StoredMeasurement Measurement;
    }
}

namespace Ellalin.Metrology.Analysis.Interop
{
    internal static unsafe partial class NativeMethods
    {
        /// <summary>A native data context that refers back to its managed context.</summary>
        internal static Ellalin.Metrology.Analysis.Core.DataContext* DataContext_new(Ellalin.Metrology.Analysis.Interop.Storage.DataContext context)
        {
            return Native.New<Ellalin.Metrology.Analysis.Core.DataContext>(new WeakReference(context));
        }

        internal static void DataContext_delete(Ellalin.Metrology.Analysis.Core.DataContext* context) { Native.Free(context); }
    }
}
