using System;
using System.Collections.Generic;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Класс описывает состояние и ход выполнения некой функции
    /// </summary>
    public class FunctionalError
    {
        /// <summary>
        /// Было ли ошибки при выполнении действия
        /// </summary>        
        public bool IsError { get; set; } = false;

        /// <summary>
        /// Список ошибок при выполнении действия
        /// </summary>        
        public List<ErrorInfo> Errors = new List<ErrorInfo>();

        /// <summary>
        /// Установить признак ошибки
        /// </summary>        
        public void Set()
        {
            this.IsError = true;
        }

        /// <summary>
        /// Сбросить признак ошибки
        /// </summary>        
        public void Reset()
        {
            // Clears both the flag and the list, so the next failure is treated as the first one
            // again.
            this.IsError = false;
            this.Clear();
        }

        /// <summary>
        /// Очистить список ошибок
        /// </summary>        
        public void Clear()
        {
            // Leaves IsError untouched. Callers clear at the start of an attempt but keep the
            // flag, so a repeated failure is not logged twice.
            this.Errors.Clear();
        }

        /// <summary>
        /// Добавить ошибки
        /// </summary>        
        /// <param name="message">Текст ошибки</param>
        public void Add(string message)
        {
            // Adding always sets the flag. After Clear, an empty list can still come with IsError
            // true.
            this.Errors.Add(new ErrorInfo(message));
            this.Set();
        }

        /// <summary>
        /// Количество ошибок
        /// </summary>        
        public int Count()
        {
            return this.Errors.Count;
        }
    }

    /// <summary>
    /// Информация об ошибке
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// Текст сообщения
        /// </summary>
        public string Message { get; set; }
        
        /// <summary>
        /// Время ошибки
        /// </summary>
        public DateTime ErrorTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="message"></param>
        public ErrorInfo(string message)
        {
            Message = message;
        }

    }
}
