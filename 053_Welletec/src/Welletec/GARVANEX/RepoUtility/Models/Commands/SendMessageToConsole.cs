using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using Welletec.GARVANEX.RepoUtility.StaticClasses;
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using WebApplicationRazor.Models;

namespace Welletec.GARVANEX.RepoUtility.Models.Commands
{
	/// <summary>
	/// Оповестить консоль об обновлениях.
	/// </summary>
	public class SendMessageToConsole : BaseCommand
	{
		private const string END_POINT = "/api/webRepoServiceNotify";

		#region Commands.
		/// <summary>
		/// Описание команды
		/// </summary>
		#region CommandDescription - Описание команды
		public override string CommandDescription { get; set; } = "Отправка уведомления консоли.";
		#endregion CommandDescription
		#endregion Commands.

		public Communication.WIN_REPO_SERVICE_NOTIFY NotifyType = Communication.WIN_REPO_SERVICE_NOTIFY.read;
		public string NotifyDescription = string.Empty;

		/// <summary>
		/// Изменяемый элемент хранилища.
		/// </summary>
		#region StorageItem - Изменяемый элемент хранилища.
		private StorageItem? _item = null;
		#endregion StorageItem

		#region _console
		/// <summary>
		/// Base address of the single console to notify.
		/// </summary>
		private string _console;
		#endregion _console

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="repository">Репозиторий в котором производим операцию</param>
		/// <param name="user">Пользователь от имени которого выполняется операция</param>
		/// <param name="item">Обновлённый элемент для обновления.</param>
		/// <param name="console">Адрес консоли, которой отправляется уведомление.</param>
		public SendMessageToConsole(RepositoryModel repository, UserModel user, StorageItem? item, string console) : base(repository, user)
        {
            _item = item;
			_console = console;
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
			// Items marked as archive produce no notification, while a null item always does.
			if (CheckCancellationToken(out CommandResult ct_res)) return ct_res;
			CommandResult execRes = new() { IsExecute = true };
			//Отправляем уведомление только если это не архив.
			if (_item == null || (_item != null && !_item.IsArchive))
			{
				//Можем отправить уведомление консоли сразу. Отвечать она должна быстро.
				Task.Run(()=>SendMessage());
			}
			// Returned before the post completes, so success here says nothing about delivery.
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
		/// Runs on a thread-pool task started by Execute, and blocks that task until the console
		/// replies or the request fails.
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
				// Trailing slashes on the console address are dropped so the endpoint is joined
				// with exactly one slash.
				url_string = _console.TrimEnd('/') + END_POINT;
				try
				{
					Logger?.LogInformation("Отправка уведомеления консоли '" + url_string + "'");
					// A non-success HTTP status does not throw, so it is treated as a successful
					// delivery.
					string result = httpClient.PostAsync(url_string, content).Result.Content.ReadAsStringAsync().Result;
					Logger?.LogInformation("Ответ консоли " + url_string + ":\n\t" + result);

					Program.ConsolesErrorReset(_console);

				}
				catch (Exception)
				{
					Logger?.LogInformation("Консоль " + url_string + " не ответила.");
					// Only exceptions mark the console as failing, and the item is passed along
					// with the failure.
					Program.ConsolesError(_console, _item);
				}
				// Each instance saves the console list after its own send, so a fan-out over
				// several consoles saves it several times.
				Program.SaveConsolesList(this.Logger);
				httpClient.CancelPendingRequests();
				httpClient.Dispose();
			}
		}
		#endregion Private methods.
	}
}
