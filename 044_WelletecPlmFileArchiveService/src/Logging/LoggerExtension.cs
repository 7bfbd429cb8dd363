using System;
using System.Runtime.CompilerServices;
using Welletec.Plm.Common.Log;
using Microsoft.Extensions.Logging;
// ReSharper disable InconsistentNaming

namespace Welletec.Plm.FileArchiveService.Logging;

/// <summary>
/// Структурированное журналирование
/// </summary>
public static class LoggerExtension
{
    /// <summary>
    /// One shared empty list, used whenever a scope has no parameters, so no list is allocated per
    /// call.
    /// </summary>
    private static readonly ScopeParameters EmptyParameters = new(0);

    /// <summary>Начать секцию журнала</summary>
    /// <param name="logger">Журнал</param>
    /// <param name="methodName">Имя вызвавшей метода</param>
    public static IDisposable? BeginScope<T>(this ILogger<T> logger, [CallerMemberName] string? methodName = null) =>
        BeginScope(logger, parameters: EmptyParameters, methodName: methodName);

    /// <summary>Начать секцию журнала</summary>
    /// <param name="logger">Журнал</param>
    /// <param name="parameter">Информация о секции</param>
    /// <param name="methodName">Имя вызвавшей метода</param>
    public static IDisposable? BeginScope<T>(this ILogger<T> logger, ScopeParameter parameter, [CallerMemberName] string? methodName = null) =>
        BeginScope(logger, new ScopeParameters(0) {parameter}, methodName);

    /// <summary>Начать секцию журнала</summary>
    /// <param name="logger">Журнал</param>
    /// <param name="parameter1">Первая информация о секции</param>
    /// <param name="parameter2">Вторая информация о секции</param>
    /// <param name="methodName">Имя вызвавшей метода</param>
    public static IDisposable? BeginScope<T>(this ILogger<T> logger, ScopeParameter parameter1, ScopeParameter parameter2, [CallerMemberName] string? methodName = null) =>
        BeginScope(logger, new ScopeParameters(0) {parameter1, parameter2}, methodName);

    /// <summary>Начать секцию журнала</summary>
    /// <param name="logger">Журнал</param>
    /// <param name="parameter1">Первая информация о секции</param>
    /// <param name="parameter2">Вторая информация о секции</param>
    /// <param name="parameter3">Третья информация о секции</param>
    /// <param name="methodName">Имя вызвавшей метода</param>
    public static IDisposable? BeginScope<T>(this ILogger<T> logger, ScopeParameter parameter1, ScopeParameter parameter2, ScopeParameter parameter3, [CallerMemberName] string? methodName = null) =>
        BeginScope(logger, new ScopeParameters(0) {parameter1, parameter2, parameter3}, methodName);

    /// <summary>Начать секцию журнала</summary>
    /// <param name="logger">Журнал</param>
    /// <param name="parameter1">Первая информация о секции</param>
    /// <param name="parameter2">Вторая информация о секции</param>
    /// <param name="parameter3">Третья информация о секции</param>
    /// <param name="parameter4">Четвертая информация о секции</param>
    /// <param name="methodName">Имя вызвавшей метода</param>
    public static IDisposable? BeginScope<T>(this ILogger<T> logger, ScopeParameter parameter1, ScopeParameter parameter2, ScopeParameter parameter3, ScopeParameter parameter4, [CallerMemberName] string? methodName = null) =>
        BeginScope(logger, new ScopeParameters(0) {parameter1, parameter2, parameter3, parameter4}, methodName);

    /// <summary>Начать секцию журнала</summary>
    /// <param name="logger">Журнал</param>
    /// <param name="parameter1">Первая информация о секции</param>
    /// <param name="parameter2">Вторая информация о секции</param>
    /// <param name="parameter3">Третья информация о секции</param>
    /// <param name="parameter4">Четвертая информация о секции</param>
    /// <param name="parameter5">Пятая информация о секции</param>
    /// <param name="methodName">Имя вызвавшей метода</param>
    public static IDisposable? BeginScope<T>(this ILogger<T> logger, ScopeParameter parameter1, ScopeParameter parameter2, ScopeParameter parameter3, ScopeParameter parameter4, ScopeParameter parameter5,
        [CallerMemberName] string? methodName = null) =>
        BeginScope(logger, new ScopeParameters(0) {parameter1, parameter2, parameter3, parameter4, parameter5}, methodName);

    /// <summary>Начать секцию журнала</summary>
    /// <param name="logger">Журнал</param>
    /// <param name="parameters">Параметры секции</param>
    /// <param name="methodName">Имя вызвавшей метода</param>
    public static IDisposable? BeginScope<T>(this ILogger<T> logger, ScopeParameters parameters, [CallerMemberName] string? methodName = null)
    {
        // Checked explicitly because an extension method can be called on a null receiver.
        if (logger == null)
            throw new ArgumentNullException(nameof(logger));
        // CallerMemberName fills methodName automatically; an explicit null or blank value is
        // rejected rather than logged as an unnamed scope.
        if (string.IsNullOrWhiteSpace(methodName))
            throw new ArgumentException("Имя метода не задано", nameof(methodName));
        
        // The scope name is "TypeName.Method", for example "OperationScopeMiddleware.InvokeAsync";
        // a null parameters list is replaced by the shared empty one.
        return logger.BeginScope(new EnterScopeEventState(typeof(T).Name + '.' + methodName, parameters ?? EmptyParameters));
    }
}
