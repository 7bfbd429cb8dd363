/*
 * Base for XML model savers that writes attributes through a shared writer and tracks an
 * indentation depth that subclasses raise and lower around nested elements.
 */
using System;
using System.Xml;
using Welletec.Polynom.Engine.Metamodel.Interfaces;

namespace Welletec.Polynom.Engine.Metamodel.Xml
{
	internal abstract class BaseXmlModelSaver : IModelSaver
	{
		protected XmlWriter Wr;
		protected IModel Model;
		private int _tabs;

		public abstract string Save(IModel model);
		
		protected void WriteAttribute(string name, object value)
		{
			Wr.WriteStartAttribute(name);
			// Guid values are written as uppercase hyphenated strings; other values go to
			// WriteValue unchanged.
			Wr.WriteValue(value is Guid ? GetId((Guid) value) : value);
			Wr.WriteEndAttribute();
		}

		protected static string GetId(Guid guid)
		{
			return guid.ToString("D").ToUpper();
		}
	
		protected int IncreaseWhitespace()
		{
			return ++_tabs;
		}

		protected int DecreaseWhitespace()
		{
			// Returns the depth before decrementing, unlike IncreaseWhitespace; at 2 this returns
			// 2 and leaves 1.
			return _tabs--;
		}

		protected int Whitespace()
		{
			return _tabs;
		}

		protected void WriteWhitespace(int tabs)
		{	
			Wr.WriteWhitespace("\r\n" + new string('\t', tabs));
		}
	}
}
