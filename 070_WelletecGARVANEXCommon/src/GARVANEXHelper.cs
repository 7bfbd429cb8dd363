/*
 * Maps known product GUIDs to product type strings and answers whether a GUID belongs to that set;
 * unknown GUIDs get the type "nofound".
 */
namespace Welletec.GARVANEX.Common;

public static class GARVANEXHelper
{
    /// <summary>
    /// Two different GUIDs map to "repotool5", so a type string does not identify a single product.
    /// </summary>
    static Dictionary<Guid, string> _productType = new()
    {
        //Консоль управления
        { new Guid("{B23A3A6F-6D6D-4282-BA95-DBDB8E75920D}"), "monitorconsole5" },
        //Консоль репорт-сервера
        { new Guid("{86EA561F-46A6-47C9-8261-383FEFA658F8}"), "repotool5" },
        //Репорт сервер
        { new Guid("{1E519F22-3412-4027-A5EA-4CA23DC3FF1B}"), "repotool5" },
        //Агент
        { new Guid("{AF1FBC52-FF9F-41A3-8111-269B0CC0D909}"), "agent5" },
        //Установщик агента, не актуальный
        { new Guid("{4FC89AFF-3F1D-4D81-8851-476F022AECFC}"), "updater5" }
    };

    public static bool IsGARVANEXProduct(Guid ProductCode)
    {
        return _productType.ContainsKey(ProductCode);
    }

    public static string GARVANEXProductType(Guid ProductCode)
    {
        return _productType.ContainsKey(ProductCode) ? _productType[ProductCode] : "nofound";
    }
}
