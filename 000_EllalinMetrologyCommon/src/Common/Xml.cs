namespace Ellalin.Metrology.Common
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;

    /// <summary>
    /// The outcome of a validation.
    /// </summary>
    public class ValidationResult
    {
        /// <summary>Gets or sets whether the validated item is valid.</summary>
        public bool IsValid { get; set; }

        /// <summary>Gets or sets the error messages, one a line, when it is not.</summary>
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Reads attribute values of XML nodes, with a default for an absent attribute.
    /// </summary>
    public static class XmlAttributeValueConverter
    {
        /// <summary>Returns the attribute's text, or the default when the attribute is absent.</summary>
        public static string GetStringValue(XmlNode node, string attributeName, string defaultValue)
        {
            XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[attributeName];
            return attribute == null ? defaultValue : attribute.Value;
        }

        /// <summary>
        /// Returns the attribute's value as an integer (invariant culture), or the default when
        /// the attribute is absent.
        /// </summary>
        public static int GetInt32Value(XmlNode node, string attributeName, int defaultValue)
        {
            string text = GetStringValue(node, attributeName, null);
            return text == null ? defaultValue : int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Writes XML to a file, indented.
    /// </summary>
    public static class XmlFormattingWriter
    {
        /// <summary>Copies the XML the reader is positioned on (to its end) into the file, indented.</summary>
        public static void Write(XmlReader reader, string fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 };
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                writer.WriteNode(reader, true);
            }
        }
    }

    /// <summary>
    /// Validates XML documents against schemas.
    /// </summary>
    public static class XmlValidator
    {
        /// <summary>
        /// Reads the whole document from the reader, validating it against the schemas, and
        /// returns whether it is valid with every validation error message.
        /// </summary>
        public static ValidationResult ValidateXmlDocument(XmlReader reader, XmlSchemaSet schemas)
        {
            StringBuilder errors = new StringBuilder();
            XmlReaderSettings settings = new XmlReaderSettings
            {
                ValidationType = ValidationType.Schema,
                Schemas = schemas
            };
            settings.ValidationEventHandler += (sender, e) =>
            {
                if (e.Severity == XmlSeverityType.Error)
                {
                    errors.AppendLine(e.Message);
                }
            };

            try
            {
                using (XmlReader validating = XmlReader.Create(reader, settings))
                {
                    while (validating.Read())
                    {
                    }
                }
            }
            catch (XmlException ex)
            {
                errors.AppendLine(ex.Message);
            }

            return new ValidationResult { IsValid = errors.Length == 0, ErrorMessage = errors.ToString().TrimEnd() };
        }
    }
}
