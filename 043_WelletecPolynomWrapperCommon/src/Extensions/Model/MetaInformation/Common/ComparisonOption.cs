namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public class ComparisonOption
    {
        /// <summary>
        /// PN-34589.
        /// Класс, объединяющий опции сравнения в строке метаинфорации.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="name">Name.</param>
        public ComparisonOption(int value, string name)
        {
            Value = value;
            Name = name;
        }

        public int Value { get; private set; }

        public string Name { get; private set; }
    }
}
