using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Agilent.CYVOTOR.Explorer.ApplicationComponents.FileManagement;
using Agilent.CYVOTOR.Explorer.Utility;

namespace Agilent.CYVOTOR.Explorer.Applications.Common
{
    /// <summary>
    /// Cable and antenna correction tables and their files. A table is a header (antenna unit), a
    /// description and rows of frequency (MHz, as text) and loss or gain factor (dB, as text).
    /// Files ending in .cbl or .ant hold the XML form of <see cref="Corrections"/>; any other
    /// file is CSV:
    /// <code>
    /// MHz,dB,dBuV/m              header: frequency unit, value unit, antenna unit (may be empty)
    /// Description,Any text       description line
    /// 100,1.5                    one "frequency,loss" row per point
    /// </code>
    /// </summary>
    public class GPSA_CorrectionFactors
    {
        public enum FileCategory { Cable, Antenna }

        /// <summary>
        /// One point of a table; both values are kept as text, the frequency in MHz.
        /// </summary>
        public class CableLossFromFile
        {
            public string Frequency { get; set; }
            public string Loss { get; set; }
        }

        /// <summary>
        /// Header of a table: the antenna unit text ("dBuV/m", "dBuA/m", "dBG", "dBpT" or empty)
        /// and the matching amplitude unit.
        /// </summary>
        public class CorrectionHeader
        {
            public string AntennaUnit = "";
            public YAxisUnit AntUnitType = YAxisUnit.Undefined;
        }

        public class CorrectionDescription
        {
            public string Comment = "";
        }

        /// <summary>
        /// A complete correction table; a new one is empty.
        /// </summary>
        public class Corrections
        {
            public CorrectionHeader hdr = new CorrectionHeader();
            public CorrectionDescription desc = new CorrectionDescription();
            public List<CableLossFromFile> list = new List<CableLossFromFile>();
        }

        private const string CsvFrequencyUnit = "MHz";
        private const string CsvValueUnit = "dB";
        private const string CsvDescriptionKey = "Description";

        private List<FileListClass> m_fileList = new List<FileListClass>();
        private int m_sortToggle;

        /// <summary>
        /// Writes the table to fileName: XML for .cbl/.ant, CSV otherwise. The folder is created if
        /// needed. Returns false when there is no table to write.
        /// </summary>
        public bool CorrectionWriter(string fileName, Corrections corrections)
        {
            if (corrections == null || String.IsNullOrEmpty(fileName))
            {
                return false;
            }
            string path = NativePath(fileName);
            string folder = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            if (IsNativeFile(path))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Corrections));
                using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                {
                    serializer.Serialize(writer, corrections);
                }
                return true;
            }
            StringBuilder csv = new StringBuilder();
            csv.Append(CsvFrequencyUnit).Append(',').Append(CsvValueUnit).Append(',')
                .Append(corrections.hdr != null ? corrections.hdr.AntennaUnit : "").AppendLine();
            csv.Append(CsvDescriptionKey).Append(',')
                .Append(corrections.desc != null ? corrections.desc.Comment : "").AppendLine();
            if (corrections.list != null)
            {
                foreach (CableLossFromFile point in corrections.list)
                {
                    double freq = Convert.ToDouble(point.Frequency);
                    double loss = Convert.ToDouble(point.Loss);
                    csv.Append(freq.ToString("R", CultureInfo.InvariantCulture)).Append(',')
                        .Append(loss.ToString("R", CultureInfo.InvariantCulture)).AppendLine();
                }
            }
            File.WriteAllText(path, csv.ToString());
            return true;
        }

        /// <summary>
        /// Reads a .cbl/.ant (XML) table. Returns null when the file is missing or not a table.
        /// </summary>
        public Corrections GetCorrectionInfo(string fileName)
        {
            string path = NativePath(fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Corrections));
                using (StreamReader reader = new StreamReader(path))
                {
                    Corrections corrections = (Corrections)serializer.Deserialize(reader);
                    return Complete(corrections);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a CSV table (header line, description line, "frequency,loss" rows, frequency in
        /// MHz). Blank lines are skipped; the header and description lines may be missing. Returns
        /// null when the file is missing or a row is not two numbers.
        /// </summary>
        public Corrections GetCorrectionInfoCSV(string fileName)
        {
            string path = NativePath(fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            Corrections corrections = new Corrections();
            List<KeyValuePair<double, double>> points = new List<KeyValuePair<double, double>>();
            int textLines = 0;
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                string[] fields = line.Split(',');
                double freq;
                bool isRow = Double.TryParse(fields[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out freq);
                if (!isRow && points.Count == 0 && textLines < 2)
                {
                    if (line.StartsWith(CsvDescriptionKey + ",", StringComparison.OrdinalIgnoreCase))
                    {
                        corrections.desc.Comment = line.Substring(CsvDescriptionKey.Length + 1).Trim();
                        textLines = 2;
                    }
                    else if (textLines == 0)
                    {
                        corrections.hdr.AntennaUnit = (fields.Length > 2) ? fields[2].Trim() : "";
                        corrections.hdr.AntUnitType = AntennaUnitOf(corrections.hdr.AntennaUnit);
                        textLines = 1;
                    }
                    else
                    {
                        corrections.desc.Comment = line;
                        textLines = 2;
                    }
                    continue;
                }
                double loss;
                if (!isRow || fields.Length < 2
                    || !Double.TryParse(fields[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out loss))
                {
                    return null;
                }
                points.Add(new KeyValuePair<double, double>(freq, loss));
            }
            // stable sort by frequency, so a table written out of order still interpolates
            IEnumerable<KeyValuePair<double, double>> sorted = points.OrderBy(p => p.Key);
            foreach (KeyValuePair<double, double> p in sorted)
            {
                CableLossFromFile point = new CableLossFromFile();
                point.Frequency = Convert.ToString(p.Key);
                point.Loss = Convert.ToString(p.Value);
                corrections.list.Add(point);
            }
            return corrections;
        }

        /// <summary>
        /// Lists the files of folder whose extension is one of extensions (empty entries are
        /// ignored; case does not matter), sorted by date, newest first. The list is kept for the
        /// sort callbacks. A missing folder gives an empty list.
        /// </summary>
        public List<FileListClass> FileList(FileSystemStorageDevice device, string[] extensions, string folder)
        {
            m_fileList = new List<FileListClass>();
            DirectoryInfo dir = new DirectoryInfo(NativePath(folder));
            if (dir.Exists)
            {
                foreach (FileInfo file in dir.GetFiles())
                {
                    foreach (string ext in extensions)
                    {
                        if (!String.IsNullOrEmpty(ext) && String.Equals(file.Extension, ext, StringComparison.OrdinalIgnoreCase))
                        {
                            m_fileList.Add(new FileListClass(file));
                            break;
                        }
                    }
                }
            }
            m_sortToggle = 0;
            return FileManagementUISupport.DoSortByDate(m_fileList, false);
        }

        /// <summary>
        /// Sort callback of the file list: sorts the last FileList by name, flipping the direction
        /// on every call (the first call sorts ascending).
        /// </summary>
        public List<FileListClass> SortByName(string fileName)
        {
            m_sortToggle++;
            return FileManagementUISupport.DoSortByName(m_fileList, (m_sortToggle % 2) == 1);
        }

        /// <summary>
        /// Sort callback of the file list: sorts the last FileList by date, flipping the direction
        /// on every call (the first call sorts ascending).
        /// </summary>
        public List<FileListClass> SortByDate(string fileName)
        {
            m_sortToggle++;
            return FileManagementUISupport.DoSortByDate(m_fileList, (m_sortToggle % 2) == 1);
        }

        private static Corrections Complete(Corrections corrections)
        {
            if (corrections == null)
            {
                return null;
            }
            if (corrections.hdr == null)
            {
                corrections.hdr = new CorrectionHeader();
            }
            if (corrections.desc == null)
            {
                corrections.desc = new CorrectionDescription();
            }
            if (corrections.list == null)
            {
                corrections.list = new List<CableLossFromFile>();
            }
            return corrections;
        }

        private static YAxisUnit AntennaUnitOf(string unitText)
        {
            switch (unitText)
            {
                case "dBuV/m": return YAxisUnit.dBuV_m;
                case "dBuA/m": return YAxisUnit.dBuA_m;
                case "dBG": return YAxisUnit.dBG;
                case "dBpT": return YAxisUnit.dBpT;
                default: return YAxisUnit.Undefined;
            }
        }

        private static bool IsNativeFile(string path)
        {
            string ext = Path.GetExtension(path);
            return String.Equals(ext, ".cbl", StringComparison.OrdinalIgnoreCase)
                || String.Equals(ext, ".ant", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The SA writes paths with backslashes; use the local separator.
        /// </summary>
        private static string NativePath(string path)
        {
            return (Path.DirectorySeparatorChar == '\\' || path == null) ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
