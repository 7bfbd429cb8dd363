using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
	/// <summary>
	/// Оповестить консоли об обновлениях.
	/// </summary>
	public class SendMessageAllConsole : BaseCommand
	{
		/// <summary>
		/// Appended to each console base address after its trailing slashes are trimmed.
		/// </summary>
		private const string END_POINT = "/api/webRepoServiceNotify";

		#region Commands.
		/// <summary>
		/// Описание команды
		/// </summary>
		#region CommandDescription - Описание команды
		public override string CommandDescription { get; set; } = "Отправка уведомления консоли.";
		#endregion CommandDescription
		#endregion Commands.

		/// <summary>
		/// Defaults to read unless the caller sets another type.
		/// </summary>
		public Communication.WIN_REPO_SERVICE_NOTIFY NotifyType = Communication.WIN_REPO_SERVICE_NOTIFY.read;
		public string NotifyDescription = string.Empty;

		/// <summary>
		/// Изменяемый элемент хранилища.
		/// </summary>
		#region StorageItem - Изменяемый элемент хранилища.
		private StorageItem? _item = null;
		#endregion StorageItem

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="repository">Репозиторий в котором производим операцию</param>
		/// <param name="user">Пользователь от имени которого выполняется операция</param>
		/// <param name="item">Обновлённый элемент для обновления.</param>
		public SendMessageAllConsole(RepositoryModel repository, UserModel user, StorageItem? item) : base(repository, user)
        {
            _item = item;
			// Always runs as a subcommand.
			IsSubCommand = true;
			
		}

		#region Implemented BaseCommand.
		/// <summary>
		/// Выполнение основного действия команды.
		/// Команда выполняется только когда предыдущие завершились успехом и тоже только
		/// если ValidateCommand() выполнилась успехом.
		/// В случае неудачи - завершаем (отменяем) операцию.
		/// </summary>
		/// <returns></returns>
		public override CommandResult Execute()
		{
			// Fans out one SendMessageToConsole per registered console. Items marked as archive
			// produce no notification, while a null item always does. The result is success
			// whatever the consoles answer.
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			CommandResult execRes = new() { IsExecute = true };
			//Отправляем уведомление только если это не архив.
			if (_item == null || (_item != null && !_item.IsArchive))
			{
				foreach (var console_str in Program.GetConsoles())
				{
					var sendMessage = new SendMessageToConsole(Repository, User, _item, console_str) { NotifyType = NotifyType, NotifyDescription = NotifyDescription };
					// Each subcommand posts on a background task, so this loop does not wait for
					// any console to reply.
					CommandDriver.SubCommandExecution(sendMessage);
				}
			}
			return execRes;
		}

		// <summary>
		/// Начало выполнения команды, проверка входных параметров.
		/// Выполняется только в начале и только один раз.
		/// Если с настройками все хорошо, то задаем флаг IsExecute=true.
		/// </summary>
		/// <returns></returns>
		public override CommandResult Validate()
		{
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			return base.Validate();
		}
		#endregion Implemented BaseCommand.

		#region Private methods.
		/// <summary>
		/// Posts the same body to each console in turn, blocking on every request.
		/// </summary>
		private void SendMessage()
		{
			var messMod = new Models.Communication.WebRepoServiceNotify
			{
				Notify = NotifyType,
				SubRepoID = RepositoryID,
				WebRepoKey = Program.ServiceSettings?.GetExtensionData("ServiceKey") ?? string.Empty,
				StorageItem = _item,
				Description = NotifyDescription,
			};

			var clientHandler = new HttpClientHandler();
			using (var httpClient = new HttpClient(clientHandler))
			{
				var jsonStr = JsonSerializer.Serialize(messMod);
				var content = new StringContent(jsonStr, Encoding.UTF8, "application/json");
				string url_string = string.Empty;
				foreach (var console_str in Program.GetConsoles())
				{
					url_string = console_str.TrimEnd('/') + END_POINT;
					try
					{
						Logger?.LogInformation("Отправка уведомеления консоли '" + url_string + "'");
						// PostAsync does not throw on a non-success HTTP status, so such a reply
						// still resets the console's error state. Only exceptions count as a
						// failed console.
						string result = httpClient.PostAsync(url_string, content).Result.Content.ReadAsStringAsync().Result;
						Logger?.LogInformation("Ответ консоли " + url_string + ":\n\t" + result);

						Program.ConsolesErrorReset(console_str);

					}
					catch (Exception)
					{
						Logger?.LogInformation("Консоль " + url_string + " не ответила.");
						Program.ConsolesError(console_str, _item);
					}
				}
				// The console list is saved once, after all consoles were tried.
				Program.SaveConsolesList(this.Logger);
				httpClient.CancelPendingRequests();
				httpClient.Dispose();
			}
		}
		#endregion Private methods.
	}
}
