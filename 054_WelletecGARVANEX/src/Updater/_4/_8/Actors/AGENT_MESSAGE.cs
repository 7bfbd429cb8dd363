using Newtonsoft.Json;
using NLog;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{
	/// <summary>
	/// The JSON envelope exchanged with the agent over the socket. A reply repeats the MessageType
	/// with IsRequest false.
	/// </summary>
	public class AGENT_MESSAGE
	{
		/// <summary>
		/// <para><u> Запрос ли это !? </u></para>
		/// <para><br/> true | false <br/></para>
		/// </summary>
		public bool IsRequest { get; set; }
		/// <summary>
		/// <para><u> Тип сообщения </u></para>
		/// <para><br/> version | ReadyForUpdate | NoReadyForUpdate <br/></para>
		/// </summary>
		/// 
		public string MessageType { get; set; }
		/// <summary>
		/// Тело сообщения
		/// </summary>
		public string Message { get; set; }
	}
}
