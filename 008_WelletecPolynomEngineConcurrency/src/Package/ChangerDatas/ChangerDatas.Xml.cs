using System.Xml;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    // The XML form of each change record: one element named after the record, with the attributes
    // that CoreObjectUpdatePackageBodySerializer.Deserialize reads back.

    public abstract partial class StateChangerData
    {
        /// <summary> Create, delete and modify records differ only in their element name. </summary>
        public override void Write(XmlWriter writer)
        {
            writer.WriteStartElement(GetType().Name);
            writer.WriteAttributeString("Target", Target.ToString());
            writer.WriteAttributeString("State", State.ToString());
            writer.WriteEndElement();
        }
    }

    public partial class AttributeChangerData
    {
        public override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("AttributeChangerData");
            writer.WriteAttributeString("Target", Target.ToString());
            writer.WriteAttributeString("Index", Index.ToString());
            writer.WriteAttributeString("DataType", DataType.ToString());
            writer.WriteEndElement();
        }
    }

    public partial class OneEndChangerData
    {
        public override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("OneEndChangerData");
            writer.WriteAttributeString("Target", Target.ToString());
            writer.WriteAttributeString("Index", Index.ToString());
            writer.WriteAttributeString("Value", Value.ToString());
            writer.WriteEndElement();
        }
    }

    public partial class ItemManyEndChangerData
    {
        public override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("ItemManyEndChangerData");
            WriteItem(writer);
            writer.WriteEndElement();
        }

        protected void WriteItem(XmlWriter writer)
        {
            writer.WriteAttributeString("Target", Target.ToString());
            writer.WriteAttributeString("Index", Index.ToString());
            writer.WriteAttributeString("Item", Item.ToString());
            writer.WriteAttributeString("Action", Action.ToString());
        }
    }

    public partial class PairManyEndChangerData
    {
        public override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("PairManyEndChangerData");
            WriteItem(writer);
            writer.WriteAttributeString("AssociationItem", AssociationItem.ToString());
            writer.WriteEndElement();
        }
    }

    public partial class MoveManyEndChangerData
    {
        public override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("MoveManyEndChangerData");
            writer.WriteAttributeString("Target", Target.ToString());
            writer.WriteAttributeString("Index", Index.ToString());
            writer.WriteAttributeString("Item", Item.ToString());
            writer.WriteAttributeString("OldIndex", OldIndex.ToString());
            writer.WriteAttributeString("NewIndex", NewIndex.ToString());
            writer.WriteEndElement();
        }
    }
}
