// Stand-in for Community Server (Telligent's host program): the option descriptions that a fragment gives the host.
using System.Collections.Generic;

namespace Telligent.DynamicConfiguration.Components
{
    public enum PropertyType { String, Int, Bool }

    public class PropertyValue
    {
        public PropertyValue(string value, string text, int orderNumber)
        {
            Value = value;
            Text = text;
            OrderNumber = orderNumber;
        }

        public string Value { get; private set; }
        public string Text { get; private set; }
        public int OrderNumber { get; private set; }
    }

    public class Property
    {
        public Property(string id, string text, PropertyType dataType, int orderNumber, string defaultValue)
        {
            Id = id;
            Text = text;
            DataType = dataType;
            OrderNumber = orderNumber;
            DefaultValue = defaultValue;
            SelectableValues = new List<PropertyValue>();
        }

        public string Id { get; private set; }
        public string Text { get; private set; }
        public PropertyType DataType { get; private set; }
        public int OrderNumber { get; private set; }
        public string DefaultValue { get; private set; }
        public List<PropertyValue> SelectableValues { get; private set; }
    }

    public class PropertyGroup
    {
        public PropertyGroup(string id, string text, int orderNumber)
        {
            Id = id;
            Text = text;
            OrderNumber = orderNumber;
            Properties = new List<Property>();
        }

        public string Id { get; private set; }
        public string Text { get; private set; }
        public int OrderNumber { get; private set; }
        public List<Property> Properties { get; private set; }
    }
}
