/*
 * Turns update-package bodies and their nested identifier collections into a binary stream and
 * back. Every collection Write overload puts an Int32 element count first and then its entries,
 * and reaches deeper levels by calling the overload for the inner type. Each Read overload has to
 * consume the fields in exactly that order or every later value in the stream is misread.
 * Serialize writes the version string and then all change records as one XML string. Deserialize
 * reads these two strings back in the same order and rebuilds each record from the attributes of
 * an element whose name it recognises.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Concurrency.Package.Formatter;

/// <summary>
/// Static extension class: callers write writer.Write(collection) or reader.Read(collection), and
/// C# overload resolution on the collection's static type picks the matching member, which is also
/// how nested overloads reach each other.
/// </summary>
public static class CoreObjectUpdatePackageBodySerializer
{
    /// <summary>
    /// Name of the root XML element that wraps all change records. Serialize writes it, and
    /// Deserialize uses it both to skip the root start tag and to stop at its end tag, so the two
    /// sides must keep the same value.
    /// </summary>
    private static readonly string ElementChangerDatas = "changerDatas";

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, HashSet<CoreObjectIdentifier> collection)
    {
        // The count goes first as a 4-byte Int32 so the reader knows how many identifiers follow;
        // an empty set writes only the count 0.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            // Each identifier's encoding is left to UpdatePackageBodySerializer and has to line up
            // with what ReadIdentifier consumes in the matching Read overload.
            UpdatePackageBodySerializer.Write(writer, item);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, Dictionary<int, HashSet<CoreObjectIdentifier>> collection)
    {
        // Layout: the count, then for each entry its Int32 key followed by the inner set in the
        // HashSet<CoreObjectIdentifier> layout. For example, {5: {a, b}} is written as 1, 5, 2, a,
        // b.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            // This resolves to the HashSet<CoreObjectIdentifier> overload above, because none of
            // BinaryWriter's own Write methods takes that type.
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, HashSet<int> collection)
    {
        // A plain count-prefixed run of Int32 values; {3, 7} writes 2, 3, 7, which is twelve
        // bytes.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, Dictionary<CoreObjectIdentifier, HashSet<int>> collection)
    {
        // Each entry is the identifier key followed by its Int32 set, the order in which the
        // matching Read calls ReadIdentifier and then reads the set.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            UpdatePackageBodySerializer.Write(writer, item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, Dictionary<int, Dictionary<CoreObjectIdentifier, HashSet<int>>> collection)
    {
        // Third nesting level: for each Int32 key, the whole Dictionary<CoreObjectIdentifier,
        // HashSet<int>> layout follows, and every level carries its own count.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, HashSet<Guid> collection)
    {
        // The count is still an Int32, but each Guid is written as a BinaryWriter string (length
        // prefix plus characters) in the 32-hex-digit "N" format with no hyphens, not as 16 raw
        // bytes.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.ToString("N"));
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, Dictionary<int, HashSet<Guid>> collection)
    {
        // An Int32 key followed by the Guid-set layout above.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, Dictionary<int, CoreObjectIdentifier> collection)
    {
        // Key and value are written inline for each entry with no inner count, because each value
        // is a single identifier.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            UpdatePackageBodySerializer.Write(writer, item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer,
        Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>> collection)
    {
        // Identifier key, then the Dictionary<int, CoreObjectIdentifier> layout for that key.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            UpdatePackageBodySerializer.Write(writer, item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer,
        Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>>> collection)
    {
        // Outermost Int32 key wrapping the identifier-keyed layout above, with one more count
        // prefix per level.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier> collection)
    {
        // Each pair is two identifiers back to back, key first; the Read overload takes them in
        // the same order, so swapping them here would swap keys and values on reading.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            UpdatePackageBodySerializer.Write(writer, item.Key);
            UpdatePackageBodySerializer.Write(writer, item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer,
        Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>> collection)
    {
        // An Int32 key, then the identifier-to-identifier pair layout.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer,
        Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> collection)
    {
        // Identifier key, then the Int32-keyed pair dictionary layout.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            UpdatePackageBodySerializer.Write(writer, item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer,
        Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>> collection)
    {
        // Four levels deep; each level writes its own count before its entries, so the stream is
        // read back purely by position.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, List<Tuple<CoreObjectIdentifier, int>> collection)
    {
        // Tuples are written in list index order as identifier then Int32, and the reader appends
        // them in that same order. Set and dictionary layouts give no such ordering guarantee,
        // since their enumeration order is not defined.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            UpdatePackageBodySerializer.Write(writer, item.Item1);
            writer.Write(item.Item2);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>> collection)
    {
        // An Int32 key followed by the tuple-list layout.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer,
        Dictionary<CoreObjectIdentifier, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>> collection)
    {
        // Identifier key followed by the Int32-keyed tuple-list layout.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            UpdatePackageBodySerializer.Write(writer, item.Key);
            writer.Write(item.Value);
        }
    }

    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Write(this BinaryWriter writer,
        Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>>> collection)
    {
        // Outermost Int32 key over the identifier-keyed tuple-list layout.
        writer.Write(collection.Count);
        foreach (var item in collection)
        {
            writer.Write(item.Key);
            writer.Write(item.Value);
        }
    }
    /// <summary>
    /// Запись сообщения паттерном binary writer
    /// </summary>
    public static void Serialize(this BinaryWriter writer, CoreObjectUpdatePackageBody body)
    {
        // Version goes first as a length-prefixed string; Deserialize reads it with ReadString
        // before the XML, so the two strings must stay in this order.
        writer.Write(body.Version);
        // XmlWriter.Create over a TextWriter takes the encoding named in its declaration from that
        // writer's Encoding, so the UTF-8 given here is what the declaration reports.
        using (StringWriter stringWriter = new StringWriterWithEncoding(System.Text.Encoding.UTF8))
        using (XmlWriter xw = XmlWriter.Create(stringWriter))
        {
            // Writes the XML declaration, then one root element holding every record in the order
            // the body lists them.
            xw.WriteStartDocument();
            xw.WriteStartElement(ElementChangerDatas);
            foreach (var data in body.ChangerDatas)
            {
                // Each record writes its own element. Deserialize rebuilds records only from the
                // attributes of the eight element names it dispatches on.
                data.Write(xw);
            }
            xw.WriteEndElement();
            xw.WriteEndDocument();
            // Flush is needed before ToString because XmlWriter buffers its output; without it the
            // string could end before the closing tags.
            xw.Flush();
            // The whole XML document travels as a single length-prefixed BinaryWriter string.
            writer.Write(stringWriter.ToString());
        }
    }

    #region Чтение
    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, HashSet<CoreObjectIdentifier> collection)
    {
        // Reads the Int32 count written by the matching Write; a count of zero or less skips the
        // loop and leaves the collection unchanged.
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            // Items are added to the caller's set, which is not cleared first; an identifier the
            // set already treats as equal is not added again.
            collection.Add(UpdatePackageBodySerializer.ReadIdentifier(reader));
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, HashSet<CoreObjectIdentifier>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            // A fresh set is built for each key and filled by the HashSet<CoreObjectIdentifier>
            // overload, so every key owns its own instance.
            HashSet<CoreObjectIdentifier> data = new HashSet<CoreObjectIdentifier>();
            reader.Read(data);
            // Dictionary.Add throws ArgumentException if the key is already present, whether it
            // came from the stream or from earlier contents of the caller's dictionary.
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, HashSet<int> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            // Each element is a bare Int32; a repeated value leaves the set's size below the count
            // that was read.
            int key = reader.ReadInt32();
            collection.Add(key);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, HashSet<int>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            // Key first, then the Int32 set, matching the order the Write overload uses.
            CoreObjectIdentifier key = UpdatePackageBodySerializer.ReadIdentifier(reader);
            HashSet<int> data = new HashSet<int>();
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, Dictionary<CoreObjectIdentifier, HashSet<int>>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            var data = new Dictionary<CoreObjectIdentifier, HashSet<int>>();
            // Overload resolution on data's declared type picks the
            // Dictionary<CoreObjectIdentifier, HashSet<int>> reader, so the type of the new
            // container decides how many nested levels are read.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, HashSet<Guid> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            // Guids are read by UpdatePackageBodySerializer.ReadGuid, and it has to consume
            // exactly what the "N"-format string written by the Write overload occupies, or the
            // stream falls out of step.
            collection.Add(UpdatePackageBodySerializer.ReadGuid(reader));
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, HashSet<Guid>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            var data = new HashSet<Guid>();
            // Fills the new Guid set for this key before the key is added.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, CoreObjectIdentifier> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            // A single identifier value with no inner count, matching the Write side.
            CoreObjectIdentifier data = UpdatePackageBodySerializer.ReadIdentifier(reader);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            CoreObjectIdentifier key = UpdatePackageBodySerializer.ReadIdentifier(reader);
            var data = new Dictionary<int, CoreObjectIdentifier>();
            // Reads the Int32-keyed identifier map that belongs to this identifier key.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            var data = new Dictionary<CoreObjectIdentifier, Dictionary<int, CoreObjectIdentifier>>();
            // Delegates the inner two levels to the identifier-keyed overload.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            CoreObjectIdentifier key = UpdatePackageBodySerializer.ReadIdentifier(reader);
            // The value identifier is read immediately after its key, in the same order it was
            // written.
            CoreObjectIdentifier data = UpdatePackageBodySerializer.ReadIdentifier(reader);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            var data = new Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>();
            // Fills a fresh identifier-pair dictionary for this Int32 key.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            CoreObjectIdentifier key = UpdatePackageBodySerializer.ReadIdentifier(reader);
            var data = new Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>();
            // The Int32-keyed pair overload reads the remaining two levels for this identifier.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            var data = new Dictionary<CoreObjectIdentifier, Dictionary<int, Dictionary<CoreObjectIdentifier, CoreObjectIdentifier>>>();
            // Outermost level of the four-deep structure; each inner level reads its own count
            // from the stream.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, List<Tuple<CoreObjectIdentifier, int>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            CoreObjectIdentifier key = UpdatePackageBodySerializer.ReadIdentifier(reader);
            int data = reader.ReadInt32();
            // Each tuple is rebuilt from an identifier followed by an Int32 and appended, so list
            // order equals stream order and repeated tuples are all kept.
            collection.Add(new Tuple<CoreObjectIdentifier, int>(key, data));
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            var data = new List<Tuple<CoreObjectIdentifier, int>>();
            // A new list is created for each key, so keys never share a list.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<CoreObjectIdentifier, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            CoreObjectIdentifier key = UpdatePackageBodySerializer.ReadIdentifier(reader);
            var data = new Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>();
            // Reads the Int32-keyed tuple lists for this identifier.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Read(this BinaryReader reader, Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>>> collection)
    {
        int length = reader.ReadInt32();
        //Заполняем коллекцию по данным из сообщения
        for (int i = 0; i < length; i++)
        {
            int key = reader.ReadInt32();
            var data = new Dictionary<CoreObjectIdentifier, Dictionary<int, List<Tuple<CoreObjectIdentifier, int>>>>();
            // Outermost tuple-list level; the container's type selects the identifier-keyed
            // overload.
            reader.Read(data);
            collection.Add(key, data);
        }
    }

    /// <summary>
    /// Чтение сообщения формата binary reader
    /// </summary>
    public static void Deserialize(this BinaryReader reader, CoreObjectUpdatePackageBody body)
    {
        // The version is read before the XML string, the same order Serialize writes them in.
        body.Version = reader.ReadString();
        // The second length-prefixed string is the XML document, and XmlReader parses it from
        // memory.
        using (StringReader stringReader = new StringReader(reader.ReadString()))
        using (XmlReader xr = XmlReader.Create(stringReader))
        {
            // Records are collected locally and handed to the body once, at the end.
            List<ChangerDatas.BaseChangerData> changerDatas = new List<ChangerDatas.BaseChangerData>();
            if (!xr.IsEmptyElement)
            {
                // Walks the nodes one by one. A recognised element becomes a record built from its
                // attributes only, without moving the reader, so the following Read calls reach
                // its children or end tag, which match no branch and are passed over.
                while (xr.Read())
                {
                    // The root's own start tag is passed over here.
                    if (!xr.IsStartOf(ElementChangerDatas))
                    {
                        // Reaching the root's end tag stops the loop, so nothing after it in the
                        // document is examined.
                        if (xr.IsEndOf(ElementChangerDatas)) break;
                        // Dispatch by element name: "ItemManyEndChangerData" goes to
                        // ReadUnorderedManyEndChangerData, "PairManyEndChangerData" to
                        // ReadAssociationClassManyEndChangerData and "MoveManyEndChangerData" to
                        // ReadOrderedManyEndChangerData. Any other element name matches no branch
                        // and is ignored without error.
                        if (xr.IsStartOf("AttributeChangerData"))
                            ReadAttributeChangerData(xr, changerDatas);
                        else if (xr.IsStartOf("CreateObjectChangerData"))
                            ReadCreateObjectChangerData(xr, changerDatas);
                        else if (xr.IsStartOf("DeleteObjectChangerData"))
                            ReadDeleteObjectChangerData(xr, changerDatas);
                        else if (xr.IsStartOf("ModifyObjectChangerData"))
                            ReadModifyObjectChangerData(xr, changerDatas);
                        else if (xr.IsStartOf("OneEndChangerData"))
                            ReadOneEndChangerData(xr, changerDatas);
                        else if (xr.IsStartOf("ItemManyEndChangerData"))
                            ReadUnorderedManyEndChangerData(xr, changerDatas);
                        else if (xr.IsStartOf("PairManyEndChangerData"))
                            ReadAssociationClassManyEndChangerData(xr, changerDatas);
                        else if (xr.IsStartOf("MoveManyEndChangerData"))
                            ReadOrderedManyEndChangerData(xr, changerDatas);
                    }
                }
            }
            // Runs even when no record was found, in which case the body is given an empty list.
            body.SetChangerDatas(changerDatas);
        }
    }

    /// <summary>
    /// Builds the record from five attributes of the current element: Target and Item as
    /// identifiers, Index as a short, OldIndex and NewIndex as ints. A missing numeric attribute
    /// makes the indexer return null, so the Parse call throws and the whole Deserialize stops.
    /// </summary>
    private static void ReadOrderedManyEndChangerData(XmlReader xr, List<ChangerDatas.BaseChangerData> changerDatas)
    {
        var changerData = new ChangerDatas.MoveManyEndChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            short.Parse(xr["Index"]),
            CoreObjectIdentifier.Parse(xr["Item"]),
            int.Parse(xr["OldIndex"]),
            int.Parse(xr["NewIndex"]));

        changerDatas.Add(changerData);
    }

    /// <summary>
    /// Like the move record, except the fourth attribute is Action, parsed as an int, and a fifth,
    /// AssociationItem, is parsed as an identifier.
    /// </summary>
    private static void ReadAssociationClassManyEndChangerData(XmlReader xr, List<ChangerDatas.BaseChangerData> changerDatas)
    {
        var changerData = new ChangerDatas.PairManyEndChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            short.Parse(xr["Index"]),
            CoreObjectIdentifier.Parse(xr["Item"]),
            int.Parse(xr["Action"]),
            CoreObjectIdentifier.Parse(xr["AssociationItem"]));

        changerDatas.Add(changerData);
    }

    /// <summary>
    /// Four attributes: Target, Index (short), Item, and Action (int).
    /// </summary>
    private static void ReadUnorderedManyEndChangerData(XmlReader xr, List<ChangerDatas.BaseChangerData> changerDatas)
    {
        var changerData = new ChangerDatas.ItemManyEndChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            short.Parse(xr["Index"]),
            CoreObjectIdentifier.Parse(xr["Item"]),
            int.Parse(xr["Action"]));

        changerDatas.Add(changerData);
    }

    /// <summary>
    /// Target and Index as in the other end records, plus Value parsed as an identifier.
    /// </summary>
    private static void ReadOneEndChangerData(XmlReader xr, ICollection<ChangerDatas.BaseChangerData> changerDatas)
    {
        var changerData = new ChangerDatas.OneEndChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            short.Parse(xr["Index"]),
            CoreObjectIdentifier.Parse(xr["Value"]));

        changerDatas.Add(changerData);
    }

    /// <summary>
    /// Object-level record: only Target and an int State are read.
    /// </summary>
    private static void ReadModifyObjectChangerData(XmlReader xr, ICollection<ChangerDatas.BaseChangerData> changerDatas)
    {
        var changerData = new ChangerDatas.ModifyObjectChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            int.Parse(xr["State"]));

        changerDatas.Add(changerData);
    }

    /// <summary>
    /// Same two attributes as the modify record, Target and State, but builds a
    /// CreateObjectChangerData.
    /// </summary>
    private static void ReadCreateObjectChangerData(XmlReader xr, ICollection<ChangerDatas.BaseChangerData> changerDatas)

    {
        var changerData = new ChangerDatas.CreateObjectChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            int.Parse(xr["State"]));

        changerDatas.Add(changerData);
    }

    /// <summary>
    /// Same Target and State pair, building a DeleteObjectChangerData.
    /// </summary>
    private static void ReadDeleteObjectChangerData(XmlReader xr, ICollection<ChangerDatas.BaseChangerData> changerDatas)
    {
        var changerData = new ChangerDatas.DeleteObjectChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            int.Parse(xr["State"]));

        changerDatas.Add(changerData);
    }

    /// <summary>
    /// Target, a short Index and an int DataType are read; no attribute value content is taken from
    /// the element here.
    /// </summary>
    private static void ReadAttributeChangerData(XmlReader xr, ICollection<ChangerDatas.BaseChangerData> changerDatas)
    {
        var changerData = new ChangerDatas.AttributeChangerData(
            CoreObjectIdentifier.Parse(xr["Target"]),
            short.Parse(xr["Index"]),
            int.Parse(xr["DataType"]));

        changerDatas.Add(changerData);
    }
    #endregion
}
