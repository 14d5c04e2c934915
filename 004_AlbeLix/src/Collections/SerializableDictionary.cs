/*
 * Extends Dictionary so XmlSerializer can write and read it, storing each entry as an item element
 * holding a key element and a value element, each filled by an XmlSerializer for TKey or TValue.
 * WriteXml emits only the item elements and leaves the enclosing element to the serializer.
 * ReadXml expects to start on that enclosing element and consumes it through its end tag. Both
 * methods must keep the same element names for a round trip to work.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Collections;

namespace AlbeLix.Collections
{
    [Serializable]
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Initializes a new instance of the SerializableDictionary class.
        /// </summary>
        public SerializableDictionary()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SerializableDictionary class.
        /// </summary>
        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        /// <summary>
        /// This method is reserved and should not be used.
        /// Instead, apply the XmlSchemaProviderAttribute to the class to specify this functionality. 
        /// </summary>
        /// <returns>null</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Read the dictionary.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {

            var keyXmlSerializer = new XmlSerializer(typeof(TKey));
            var valueXmlSerializer = new XmlSerializer(typeof(TValue));

            // An empty enclosing element has no end tag to consume, so after stepping past it the
            // method returns with no entries added.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;
                
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {

                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keyXmlSerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                // A value the TValue serializer does not recognise is skipped and its key is never
                // added; Add throws on a key that appears twice.
                if (valueXmlSerializer.CanDeserialize(reader))
                {
                    TValue value = (TValue)valueXmlSerializer.Deserialize(reader);
                    Add(key, value);
                }
                else
                {
                    reader.Skip();
                }
                reader.ReadEndElement();

                reader.ReadEndElement();

                // Skips whitespace so the loop test sees either the next item start tag or the
                // closing tag of the enclosing element.
                reader.MoveToContent();

            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Write the dictionary.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {

            var keyXmlSerializer = new XmlSerializer(typeof(TKey));
            var valueXmlSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in Keys)
            {

                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keyXmlSerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueXmlSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
    }
}
