/*
 * Product tree sections and component kinds; ProductComponentType defaults to product, since none
 * equals 5.
 */
using System.ComponentModel;

public enum ProductTreeSection
{
    [Description("Обновления")]
    pathes,

    [Description("Компоненты")]
    features
}

public enum ProductComponentType
{
    product,
    patch,
    feature,
    category,
    property,
    none,
}
