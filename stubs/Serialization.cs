// Stand-in for the maker's common library (Fenlalio.CommonLibrary.Serialization), which can't be had here.
namespace Fenlalio.CommonLibrary.Serialization
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// How a field of an entity is written.
    /// </summary>
    public abstract class FieldXmlSerializationConfig
    {
    }

    /// <summary>
    /// The field is written as an attribute of the entity's element.
    /// </summary>
    public class AttributeXmlSerializationConfig : FieldXmlSerializationConfig
    {
    }

    /// <summary>
    /// The field is written as a child element holding each entity of the collection.
    /// </summary>
    public class ElementXmlSerializationConfig : FieldXmlSerializationConfig
    {
    }

    /// <summary>
    /// The fields of an entity to write, each with how it is written.
    /// </summary>
    public class XmlSerializationConfig
    {
        private readonly Dictionary<string, FieldXmlSerializationConfig> fields = new Dictionary<string, FieldXmlSerializationConfig>();

        public void AddFieldSerialization(string fieldName, FieldXmlSerializationConfig fieldConfig)
        {
            fields[fieldName] = fieldConfig;
        }

        internal IEnumerable<KeyValuePair<string, FieldXmlSerializationConfig>> Fields
        {
            get { return fields; }
        }
    }

    /// <summary>
    /// An entity that writes itself as one XML element named after its type.
    /// </summary>
    public abstract class XmlSerializableEntity
    {
        /// <summary>
        /// With a null config the simple properties are written as attributes and collections are left out.
        /// </summary>
        public void SerializeToXml(XmlWriter writer, XmlSerializationConfig config)
        {
            writer.WriteStartElement(GetType().Name);
            if (config == null)
            {
                foreach (var property in GetType().GetProperties())
                {
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid))
                    {
                        WriteAttribute(writer, property.Name, property.GetValue(this));
                    }
                }
            }
            else
            {
                foreach (var field in config.Fields)
                {
                    object value = GetType().GetProperty(field.Key).GetValue(this);
                    if (field.Value is AttributeXmlSerializationConfig)
                    {
                        WriteAttribute(writer, field.Key, value);
                    }
                }

                foreach (var field in config.Fields)
                {
                    if (field.Value is ElementXmlSerializationConfig)
                    {
                        writer.WriteStartElement(field.Key);
                        foreach (XmlSerializableEntity entity in (IEnumerable)GetType().GetProperty(field.Key).GetValue(this))
                        {
                            entity.SerializeToXml(writer, null);
                        }

                        writer.WriteEndElement();
                    }
                }
            }

            writer.WriteEndElement();
        }

        private static void WriteAttribute(XmlWriter writer, string name, object value)
        {
            if (value != null)
            {
                string text = value is DateTime ? XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind) : Convert.ToString(value, CultureInfo.InvariantCulture);
                writer.WriteAttributeString(name, text);
            }
        }
    }
}
