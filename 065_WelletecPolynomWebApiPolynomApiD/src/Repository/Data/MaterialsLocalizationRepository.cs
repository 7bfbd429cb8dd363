using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Переводы параметров материалов. Материалы хранит библиотека деталей, которой клиентский API не
/// предоставляет: перевода нет, и параметр называется своим именем по умолчанию.
/// </summary>
public class MaterialsLocalizationRepository : IMaterialsLocalizationDataService
{
    public string GetTranslateValue(string parameterName, string defaultValue) => defaultValue;
}
