/*
 * Defines the packets Logger's Scope writes on entering and leaving a scope, and the name-value
 * parameter list an entry can carry. EnterScopePacket writes one Arg child per parameter, with the
 * value rendered by LogObjectConverter. LeaveScopePacket records the elapsed time in milliseconds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Welletec.Plm.Common.Log
{
	public class EnterScopePacket : ILogPacket
	{
		public string? Name { get; set; }
		public string? User { get; set; }
		public ScopeParameter[]? Parameters { get; set; }
		#region Implementation of ILogPacket

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement("EnterScope");
			writer.WriteAttributeString("name", Name);
			// The user attribute is omitted entirely when no user is known.
			if (User != null)
				writer.WriteAttributeString("user", User);

			if (Parameters != null)
				foreach (var parameter in Parameters)
				{
					writer.WriteStartElement("Arg");
					writer.WriteAttributeString("name", parameter.Name);
					writer.WriteAttributeString("value", LogObjectConverter.ToString(parameter.Value));
					writer.WriteEndElement();
				}

			writer.WriteEndElement();
		}

		#endregion
	}

	public class LeaveScopePacket : ILogPacket
	{
		public string? Name { get; set; }

		public System.TimeSpan Duration { get; set; }

		#region Implementation of ILogPacket

		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement("LeaveScope");
			writer.WriteAttributeString("name", Name);
			// Writes the milliseconds with two decimals, formatted through LoodsmanCulture.Culture
			// instead of the current thread culture.
			writer.WriteAttributeString("duration", Duration.TotalMilliseconds.ToString("F2", LoodsmanCulture.Culture));
			writer.WriteEndElement();
		}

		#endregion
	}

	public class ScopeParameter
	{
		public static readonly ScopeParameter For = new ScopeParameter();
		public string? Name { get; set; }
#pragma warning disable CS8618
		public object Value { get; set; }
#pragma warning restore CS8618
	}


	/// <summary>
	/// Because it is enumerable and has Add methods, it can be filled with collection initializer
	/// syntax, such as new ScopeParameters { { "id", id } }.
	/// </summary>
	public class ScopeParameters : IEnumerable<ScopeParameter>
	{
		private readonly List<ScopeParameter> _parameters;

		/// <summary>
		/// Copies the sequence into a new list, so later changes to the source are not seen.
		/// </summary>
		public ScopeParameters(IEnumerable<ScopeParameter> parameters)
		{
			_parameters = parameters.ToList();
		}

		public ScopeParameters(int capacity = 0)
		{
			_parameters = new List<ScopeParameter>(capacity);
		}

		public void Add(string? name, object value)
		{
			Add(new ScopeParameter
			{
				Name = name,
				Value = value
			});
		}
#pragma warning disable CS8618
		public void Add(ScopeParameter parameter)
		{
			_parameters.Add(parameter);
		}
#pragma warning restore CS8618
		#region Implementation of IEnumerable

		public IEnumerator<ScopeParameter> GetEnumerator()
		{
			return _parameters.GetEnumerator();
		}

		#endregion

		#region Implementation of IEnumerable

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _parameters.GetEnumerator();
		}

		#endregion
	}
}
