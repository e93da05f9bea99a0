/*
 * Makes a generic dictionary readable and writable by XmlSerializer as a Dictionary root holding
 * one item element per entry, each with key and value children. ReadXml and WriteXml mirror each
 * other: writing emits items inside the element the serializer has already opened, and reading
 * consumes that whole element, end tag included, adding every pair it finds.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Ellalin.Metrology.Hardware.FieldFlattening
{
    /// <summary>
    /// A dictionary that the XmlSerializer can write and read: each entry is an item element
    /// holding a key element and a value element, both serialized with their own types.
    /// </summary>
    [XmlRoot("Dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            // No schema is offered; null is the value IXmlSerializable expects here.
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // A self-closed dictionary element has no end tag, so after stepping past it there is
            // nothing more to read and the dictionary stays empty.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            if (isEmpty)
            {
                return;
            }
            reader.MoveToContent();
            // MoveToContent skips whitespace between items, so this test sees either the next item
            // or the dictionary's end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // Add throws on a repeated key, so a file listing the same key twice fails to load
                // instead of keeping one value.
                Add(key, value);
                reader.MoveToContent();
            }
            // Consumes the dictionary's end tag so the outer reader carries on at the following
            // node.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (KeyValuePair<TKey, TValue> entry in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, entry.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, entry.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
