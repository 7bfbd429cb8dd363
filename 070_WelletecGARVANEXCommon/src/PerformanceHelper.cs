using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Common;

public static class PerformanceHelper
{
    /// <summary>
    /// Измеряет время выполнения действия и выводит результат.
    /// </summary>
    /// <param name="action">Действие для выполнения.</param>
    /// <param name="methodName">Имя метода для вывода.</param>
    /// <param name="logger">Если задан, то лог будет писаться туда.</param>
    public static void MeasureTime(Action action, string methodName, ILogger? logger = null)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        action();
        stopwatch.Stop();
        // An empty name is shown as "Метод". The generic overload below has no such fallback.
        string name = string.IsNullOrEmpty(methodName) ? "Метод" : methodName;
        if (logger != null)
            CommonData.LogInfo(logger, $"{name} выполнен за: {stopwatch.ElapsedMilliseconds} мс");
        else
            Console.WriteLine($"{name} выполнен за: {stopwatch.ElapsedMilliseconds} мс");
    }

    /// <summary>
    /// Измеряет время выполнения функции и выводит результат.
    /// </summary>
    /// <typeparam name="T">Тип возвращаемого значения.</typeparam>
    /// <param name="func">Функция для выполнения.</param>
    /// <param name="methodName">Имя метода для вывода.</param>
    /// <param name="logger">Если задан, то лог будет писаться туда.</param>
    /// <returns>Результат выполнения функции.</returns>
    public static T MeasureTime<T>(Func<T> func, string methodName, ILogger? logger = null)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        T result = func();
        stopwatch.Stop();
        if (logger != null)
            CommonData.LogInfo(logger, $"{methodName} выполнен за: {stopwatch.ElapsedMilliseconds} мс");
        else
            Console.WriteLine($"{methodName} выполнен за: {stopwatch.ElapsedMilliseconds} мс");
        return result;
    }
}
