using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Common.Communications
{
    public class IdMessage
    {
        /// <summary>
        /// Идентификатор карточки
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Формируемое сообщение
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <param name="id">Идентификатор карточки</param>
        /// <param name="msg">Формируемое сообщение</param>
        public IdMessage(int id, string msg)
        {
            Id = id;
            Message = msg;
        }

        /// <summary>
        /// System.Text.Json uses this parameterless constructor, then fills Id and Message through
        /// their setters.
        /// </summary>
        [JsonConstructor]
        public IdMessage()
        {

        }

    }

    /// <summary>
    /// Unlike IdMessage, MessageType and Message have no default and stay null unless set.
    /// </summary>
    public class AGENT_SOCKET_MESSAGE
    {
        /// <summary>
        /// Расчинять или закрывать сокет
        /// </summary>
        public bool IsRequest { get; set; }

        /// <summary>
        /// SDIN или ASCLIENT
        /// </summary>
        public string MessageType { get; set; }

        /// <summary>
        /// Формируемое сообщение
        /// </summary>
        public string Message { get; set; }
    }

    public class NotifyButton
    {
        /// <summary>
        /// Текст кнопки
        /// </summary>
        public string Caption { get; set; } = string.Empty;

        /// <summary>
        /// Код результата
        /// </summary>
        public int ResponceCode { get; set; }


    }
}
