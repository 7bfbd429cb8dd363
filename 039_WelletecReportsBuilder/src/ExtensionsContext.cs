using System.Collections.Generic;

namespace Welletec.Reports.Builder
{
	/// <summary>
	/// Контекст расширений.
	/// </summary>
    public class ExtensionsContext
    {
		/// <summary>
		/// Файлы которые были изначально в макете
		/// </summary>
		public byte[] PreviousEssentialsData { get; set; }

		/// <summary>
		/// Обозначения документа.
		/// </summary>
		public byte[] DocumentDesignations { get; set; }

		/// <summary>
		/// Упакованные файлы LDtemplates.дата
		/// </summary>
		public List<TemplateInfo> PreviousEssentialsTemplatesInfo { get; } = new List<TemplateInfo>();
    }
}
