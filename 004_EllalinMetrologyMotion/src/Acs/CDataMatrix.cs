/*
 * Wraps a two-dimensional double array and serializes it as XML text inside a CDATA section. The
 * text has a first line with the row and column counts, then one line per row of
 * whitespace-separated values. WriteXml formats the values through MyString and MyStringFormatter
 * and pads every entry to one common width, and ReadXml parses that text back into a new array.
 * GetData and SetData substitute an empty 0 by 0 array for null, so callers never receive null.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ellalin.Metrology.Motion.Acs.MultiAxis;

namespace Ellalin.Metrology.Motion.Acs
{
    public sealed class CDataMatrix : IXmlSerializable
    {
        #region Constants (1) 

        /// <summary>
        /// The number of decimal places for every cell outside the first row and column, which
        /// WriteXml formats with "F5".
        /// </summary>
        private const int DataPrecision = 5;

        #endregion Constants 

        #region Fields (1) 

        private double[,] data;

        #endregion Fields 

        #region Methods (5) 

        // Public Methods (3) 

        public void SetData(double[,] value)
        {
            if (value == null)
            {
                value = new double[0, 0];
            }
            data = value;
        }

        public double[,] GetData()
        {
            if (data == null)
            {
                data = new double[0, 0];
            }
            return data;
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Cleared first so that any early return leaves no data, which GetData then reports as
            // an empty matrix.
            data = null;

            string content = reader.ReadElementString();
            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(content.Trim()))
            {
                return;
            }

            //break up the content into lines
            string[] contentLines = content.Trim().Split('\n');
            // At least a dimension line and one data line are needed. Splitting on '\n' alone also
            // handles CRLF text, because each line is trimmed before use.
            if (contentLines.Length < 2)
            {
                return;
            }

            //first line contains the dimensions
            string[] dimensionParts = contentLines[0].Trim().Split();
            if (dimensionParts.Length != 2)
            {
                return;
            }

            //allocate the matrix
            int numRows = Convert.ToInt32(dimensionParts[0]);
            int numCols = Convert.ToInt32(dimensionParts[1]);
            data = new double[numRows, numCols];

            //read each line of data elements
            int row = 0;
            // Each line after the first fills the next row, so the data lines must number no more
            // than the declared row count or data[row, col] indexes past the array.
            for (int i = 1;  i < contentLines.Length;  ++i)
            {
                string[] lineParts = contentLines[i].Trim().Split();
                for (int col = 0, index = 0;  col < numCols && index < lineParts.Length;  ++index)
                {
                    string element = lineParts[index];
                    // Split() with no arguments returns empty strings between consecutive spaces;
                    // "1  2" gives "1", "", "2". Skipping the empty ones keeps col on the next
                    // value, and values beyond numCols are ignored.
                    if (!string.IsNullOrEmpty(element))
                    {
                        data[row, col] = Convert.ToDouble(element);
                        ++col;
                    }
                }
                ++row;
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            StringBuilder content = new StringBuilder();
            // A null or empty matrix writes an empty CDATA section, which ReadXml reads back as no
            // data.
            if (data != null && data.GetLength(0) > 0 && data.GetLength(1) > 0)
            {
                //write the dimensions
                int numRows = data.GetLength(0);
                int numCols = data.GetLength(1);
                content.AppendFormat("{0} {1}", numRows, numCols);
                content.AppendLine();

                //build an array of strings for the matrix and find the maximum length
                MyString[,] formattedData = new MyString[numRows, numCols];
                int maxRealDigits = 0;
                // With DataPrecision 5 the format is "F5", so 1.5 is written as 1.50000.
                string doubleFormat = string.Format("F{0}", DataPrecision);
                for (int row = 0; row < numRows; ++row)
                {
                    for (int col = 0; col < numCols; ++col)
                    {
                        if (row == 0 || col == 0)
                        {
                            //leave these elements alone - they are ints
                            formattedData[row, col] = new MyString(data[row, col].ToString());
                        }
                        else
                        {
                            //format the doubles with fixed length
                            formattedData[row, col] = new MyString(data[row, col].ToString(doubleFormat));
                        }

                        //update the maximum number of digits in the real part
                        int rowDigits = formattedData[row, col].RealPart.Length;
                        if (rowDigits > maxRealDigits)
                        {
                            maxRealDigits = rowDigits;
                        }
                    }
                }

                //find the maximum entry length
                IFormatProvider formatProvider = new MyStringFormatter();
                // The doubled braces escape literal braces. With maxRealDigits 3 this yields
                // "{0:MS3}", the format that MyStringFormatter receives for each MyString.
                string numberFormat = string.Format("{{0:MS{0}}}", maxRealDigits);
                int maxEntryLength = 0;
                for (int row = 0; row < numRows; ++row)
                {
                    for (int col = 0; col < numCols; ++col)
                    {
                        string entry = string.Format(formatProvider, numberFormat, formattedData[row, col]);
                        int entryLength = entry.Length;
                        if (entryLength > maxEntryLength)
                        {
                            maxEntryLength = entryLength;
                        }
                    }
                }

                //write the matrix rows
                numberFormat = string.Format("{{0,{0}:MS{1}}}", maxEntryLength, maxRealDigits);
                // The alignment component pads each entry on the left to the widest formatted
                // entry. With maxEntryLength 9 and maxRealDigits 3 the format is "{0,9:MS3}", so
                // every column has the same width.
                for (int row = 0; row < numRows; ++row)
                {
                    for (int col = 0; col < numCols; ++col)
                    {
                        if (col != 0)
                        {
                            content.Append(' ');
                        }
                        content.AppendFormat(formatProvider, numberFormat, formattedData[row, col]);
                    }
                    content.AppendLine();
                }
            }
            // The text is written as CDATA, which ReadXml reads back with ReadElementString.
            writer.WriteCData(content.ToString());
        }

        #endregion IXmlSerializable Members

        #endregion Methods 
    }
}
