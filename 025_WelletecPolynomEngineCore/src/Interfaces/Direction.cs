namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// Home and End address the ends, Up and Down are relative moves.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Начало
        /// </summary>
        Home,

        /// <summary>
        /// Конец
        /// </summary>
        End,

        /// <summary>
        /// Выше
        /// </summary>
        Up,

        /// <summary>
        /// Ниже
        /// </summary>
        Down
    }
}
