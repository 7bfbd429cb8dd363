/*
 * Root of all change records. Each holds the target identifier, an optional live target object and
 * a public Number field, and writes itself as XML, lists the identifiers it touches and clones
 * itself. ToString renders the Write output inside a Body element as UTF-8 text without an XML
 * declaration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Metamodel.Xml;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public abstract class BaseChangerData : ICloneable
    {
// ReSharper disable once InconsistentNaming
        public int Number;
        public readonly object TargetObj;
        public readonly CoreObjectIdentifier Target;
        public abstract void Write(XmlWriter writer);

        public abstract IEnumerable<CoreObjectIdentifier> GetIdentifiers();

        public abstract object Clone();

        protected BaseChangerData(CoreObjectIdentifier target, object targetObj)
        {
            TargetObj = targetObj;
            Target = target;
        }

        /// <summary>
        /// The writer is flushed before the text is read, so all of Write's output is in textWriter
        /// when it is returned inside the using blocks.
        /// </summary>
        public override string ToString()
        {
            using (var textWriter = new StringWriterWithEncoding(Encoding.UTF8))
            {
                var settings = new XmlWriterSettings { OmitXmlDeclaration = true };

                using (var writer = XmlWriter.Create(textWriter, settings))
                {
                    writer.WriteStartDocument();

                    writer.WriteStartElement("Body");

                    Write(writer);

                    writer.WriteEndElement();

                    writer.WriteEndDocument();

                    writer.Flush();

                    return textWriter.ToString();
                }
            }
        }
    }
}
