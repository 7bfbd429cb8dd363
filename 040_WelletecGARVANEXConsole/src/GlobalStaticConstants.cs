namespace Welletec.GARVANEX.Console;

/// <summary>
/// Numbering starts at 1, so 0 is no interval.
/// </summary>
public enum DateIntervalType
{
    Day = 1,
    Week = 2, Month = 3
};

public enum HTTPS_STATE
{
    disabled = 0,       // HTTPS запрещен на консоли и мониторе
    enabled,            // HTTPS включен на консоли и мониторе
    disabled_here,      // HTTPS запрещен на консоли, но включен на мониторе
    enabled_here,       // HTTPS включен на консоли, но запрещен на мониторе
    breaked             // Нарушенная конфигурация
}
