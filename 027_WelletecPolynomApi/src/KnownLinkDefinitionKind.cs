namespace Welletec.Polynom.Api
{
	/// <summary>
	/// Indicates kinds of standard (well know) link definitions
	/// </summary>
	public enum KnownLinkDefinitionKind
	{
		/// <summary>
		/// Link definition <i>МатериалДеталь</i>
		/// </summary>
		MaterialPart = 0,
		/// <summary>
		/// Link definition <i>ПроизводительПоставщик</i>
		/// </summary>
		ProductManufacturer = 1,
		/// <summary>
		/// Link definition <i>ШаблонНастроекОбъектаСпецификации</i>
		/// </summary>
		SpecificationObjectSettingsTemplate = 2,
		/// <summary>
		/// Link definition <i>Состоит</i>
		/// </summary>
		ConsistOf = 3,
	}
}
