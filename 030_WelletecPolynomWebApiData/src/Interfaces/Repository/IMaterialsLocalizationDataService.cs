namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных локализации для разделов Материалы и Ассортименты
    /// </summary>
    public interface IMaterialsLocalizationDataService: IDataService
    {
        /// <summary>
        /// Получить перевод значений для новых страниц карточек материала
        /// </summary>
        /// <param name="parameterName">Имя параметра</param>
        /// <param name="defaultValue">Значение по умолчанию</param>
        /// <returns>Перевод значения для новых страниц карточек материалов</returns>
        string GetTranslateValue(string parameterName, string defaultValue);
    }
}
