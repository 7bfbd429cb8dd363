using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
	/// <summary>
	/// Базовые метаданные значения свойства характеристики, основанного на типе перечисления.
	/// Следует наследовать от этого класса при создании метаданных свойства перечислимого типа.
	/// </summary>
	public abstract class EnumBasedPropertyDefinitionMetadata : PropertyDefinitionMetadata
	{
		/// <summary>
		/// Создает базовые метаданные значения свойства характеристики, основанного на типе перечисления.
		/// </summary>
		/// <param name="name">Наименование.</param>
		/// <param name="iconCode">Код иконки.</param>
		protected EnumBasedPropertyDefinitionMetadata(string name, int iconCode)
			: base(name, iconCode)
		{
		}
	}
}
