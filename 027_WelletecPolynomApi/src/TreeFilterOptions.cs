using System;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Уточняет в каком поле должны содержаться подстроки для показа в представлении.
    /// </summary>    
    [Flags]
    public enum TreeFilterOptions 
    {
        /// <summary>
        /// No substring field is selected; only the listed flags choose which fields are searched.
        /// </summary>
        None = 0,
        /// <summary>
        /// Показывать области имена которых содержат подстроки 
        /// </summary>
        Name = 1,
        /// <summary>
        /// Показывать области описания которых содержат подстроки.
        /// </summary>
        Description = 2,
        /// <summary>
        /// Показывать области обозначения которых содержат подстроки.
        /// </summary>
        Code = 4,
        /// <summary>
        /// Показывать области полное обозначение которых содержат подстроки.
        /// </summary>
        AbsoluteCode = 8,        
        /// <summary>
        /// Matches on the class identifier field; it is not part of Default, so it must be set
        /// explicitly.
        /// </summary>
        ClassIdentifier = 16,
        /// <summary>
        /// Показывать области в имени которых находится подстрока.
        /// Это значение по умолчанию.
        /// </summary>
        Default = 1,

    }
}
