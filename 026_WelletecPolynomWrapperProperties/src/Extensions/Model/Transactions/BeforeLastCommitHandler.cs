using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Transactions;

/// <summary>
/// Обработчик события перед последним коммитом транзакции.
/// </summary>
/// <param name="sender">Транзакциия.</param>
/// <param name="eventArgs">Аргументы события.</param>
public delegate void BeforeLastCommitHandler(object sender, BeforeLastCommitEventArgs eventArgs);
