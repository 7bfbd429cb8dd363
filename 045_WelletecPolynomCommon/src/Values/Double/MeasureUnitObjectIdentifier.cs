namespace Welletec.Polynom.Common.Values.Double
{
    /// <summary>
    /// Идентификатор типа и id конкретной единицы измерения
    /// </summary>
    public struct MeasureUnitObjectIdentifier
    {
        /// <summary>
        /// Значение, показывающее тип объекта
        /// </summary>
        public short TypeId;
        /// <summary>
        /// Индекс объекта в таблице подсхемы
        /// </summary>
        public int ObjectId;

        /// <summary>
        /// Pairs a type code with a row index; both are stored exactly as given.
        /// </summary>
        public MeasureUnitObjectIdentifier(short typeId, int objectId)
        {
            TypeId = typeId;
            ObjectId = objectId;
        }
    }
}
