using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Wrapper.FullMdm.Helpers;

namespace Welletec.Polynom.Api.Service.Internal;

/// <summary>
/// Creates real async operations bound to the session's object manager.
/// </summary>
internal sealed class OperationRegistry : IOperationRegistry
{
    private readonly ObjectManager _objectManager;

    public OperationRegistry(ObjectManager objectManager)
    {
        _objectManager = objectManager;
    }

    /// <summary>
    /// Создать операцию с возможностью асинхронного выполнения. Такой способ создания необходим, когда
    /// действие предполагает запуск на выполнение в специально отведенном потоке, когда одна из операций
    /// является длинной и необходим ее отказ как в процессе выполнения, так и в процессе сброса запросов
    /// и очистки установленного соединения.
    /// </summary>
    /// <param name="asyncOperation">Операция прикладного уровня.</param>
    /// <returns>Реальная асинхронная операция.</returns>
    public RealAsyncOperationImpl CreateRealAsyncOperation(Welletec.Polynom.Api.IAsyncOperation asyncOperation)
    {
        // The operation identifier is derived from the application operation's own Id.
        return new RealAsyncOperationImpl(
            _objectManager, asyncOperation,
            _objectManager.ApiObjectIdentifierConverter.CreateApiObjectIdentifier(asyncOperation.Id), true,
            false
        );
    }
}
