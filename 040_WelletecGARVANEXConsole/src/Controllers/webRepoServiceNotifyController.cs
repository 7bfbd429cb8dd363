/*
 * Receives notifications from a web repository host about update packages and passes accepted ones
 * to WorkSpace as REPO_SERVICE_NOTIFY events. Notify checks the body, the repository ID and that
 * the repository key is registered in WinRepositoryService, then branches on the notification
 * kind. Read and remove are forwarded as they are, add is forwarded only for a package marked for
 * auto-install, and none or any other value is refused. The nested enum and WebRepoServiceNotify
 * define the message, and the static SendNotify posts one to this endpoint.
 */
using Welletec.GARVANEX.Common;
using System.ComponentModel.DataAnnotations;
using Welletec.GARVANEX.Console.Data;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace Welletec.GARVANEX.Console.Controllers
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;

    [ApiController]
    [Route("api/[controller]")]
    [AllowAnonymous]
    public class webRepoServiceNotifyController : Controller
    {
        private readonly WorkSpace workSpace;
        private readonly WinRepositoryService winRepoSrv;
        /// <summary>
        /// Both services come from dependency injection: winRepoSrv resolves repository keys, and
        /// workSpace receives the forwarded events.
        /// </summary>
        public webRepoServiceNotifyController(WorkSpace _workSpace, WinRepositoryService _winRepoSrv)
        {
            this.workSpace = _workSpace;
            this.winRepoSrv = _winRepoSrv;
        }

        /// <summary>
        /// Получение уведомлений от хоста веб-репо
        /// </summary>
        /// <param name="notify">Сообщение</param>
        [HttpPost]
        public IActionResult Notify([FromBody] WebRepoServiceNotify notify)
        {
            // A body that fails to bind or validate yields 400 with the validation details.
            if (!ModelState.IsValid || notify == null)
            {
                // Путь с ошибкой
                CommonData.LogWarning("WebRepoServiceNotify: получен запрос Notify, параметр notify не распознан");
                return BadRequest(ModelState);
            }
            CommonData.LogWarning($"WebRepoServiceNotify: получен запрос Notify {notify.Notify}");
            // RequiredAttribute never fails on a non-nullable int, so a missing SubRepoID arrives
            // as 0 and is rejected here instead, with a 500 Problem response rather than 400.
            if (notify.SubRepoID == 0)
            {
                CommonData.LogError("WebRepoServiceNotify: не задан идентификатор репозитория (SubRepoId)");
                return Problem("Не задан идентификатор репозитория (SubRepoId)");
            }
            // The key must name a registered web repository. SubRepoID plays no part in this
            // lookup.
            WinRepo.WebRepository? webRepo = this.winRepoSrv.GetWebRepo(notify.WebRepoKey);

            if (webRepo == null)
            {
                CommonData.LogError("WebRepoServiceNotify: В консоли ЦОК не зарегистрирован web-репозиторий Key " + notify.WebRepoKey);
                return Problem("В консоли ЦОК не зарегистрирован web-репозиторий SubRepoId Key " + notify.WebRepoKey);
            }
            if(notify.Notify == WIN_REPO_SERVICE_NOTIFY.read)
            {
                // For read the event is raised before StorageItem is checked, so a read without
                // package data is still forwarded. Only the reply text differs, and both replies
                // are 200.
                workSpace.NotifyPlease(notify, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.REPO_SERVICE_NOTIFY, notify));
                if (notify.StorageItem == null)
                {
                    CommonData.LogError("WebRepoServiceNotify: В полученном запросе нет информации о пакете (StorageItem) ");
                    return Ok("Получено уведомление Read, но нет информации о пакете (StorageItem)!");
                }
                return Ok("Получено уведомление Read");
            }
            // Notify is a non-nullable enum, so a body without it deserializes to none and ends
            // here with 400.
            if (notify.Notify == WIN_REPO_SERVICE_NOTIFY.none)
            {
                CommonData.LogError("WebRepoServiceNotify: не определен тип сообщения");
                return BadRequest("Не определен тип сообщения");
            }

            if (notify.Notify == WIN_REPO_SERVICE_NOTIFY.add)
            {
                // Add is forwarded only with package data whose AutoInstall is true. Either
                // failure answers with a 500 Problem, and no event is raised.
                if (notify.StorageItem == null)
                {

                    CommonData.LogError("WebRepoServiceNotify: В полученном запросе нет информации о пакете (StorageItem) ");
                    return Problem("В полученном запросе Add нет информации о пакете (StorageItem is null)");
                }
                if (!notify.StorageItem.AutoInstall)
                {

                    CommonData.LogError("WebRepoServiceNotify: В полученном запросе указан пакет без автоустановки");
                    return Problem("В полученном запросе Add указан пакет без автоустановки (AutoInstall = false)");
                }

                workSpace.NotifyPlease(notify, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.REPO_SERVICE_NOTIFY, notify));
                return Ok();
            }
            if (notify.Notify == WIN_REPO_SERVICE_NOTIFY.remove)
            {
                // Remove is forwarded without looking at StorageItem.
                workSpace.NotifyPlease(notify, new ConsoleCommon.DataEventArgs(ConsoleCommon.INTERNAL_EVENT.REPO_SERVICE_NOTIFY, notify));
                return Ok("Получено уведомление Remove");
            }

            // Reached only by numeric values outside the four named members, since every named
            // kind returns above.
            return BadRequest("Не могу обработать уведомление");
        }
        /// <summary>
        /// Kinds of notification. The member order fixes the numeric values, and none, as 0, is
        /// what a missing Notify becomes.
        /// </summary>
        public enum WIN_REPO_SERVICE_NOTIFY
        {
            /// <summary>
            /// Ничего делать не надо
            /// </summary>
            none,
            /// <summary>
            /// Пакет прочитан агентом. Значение статуса пакета из addings надо поместить в StorageItem со статусом DELIVERED и в БД
            /// </summary>
            read,
            /// <summary>
            /// В WebRepositoryServer добавлен пакет, готов к отправке на агенты
            /// Добавляем пакет в хранилище для выдачи
            /// </summary>
            add,
            /// <summary>
            /// В WebRepositoryServer удален пакет
            /// Удаляем пакет из хранилища для выдачи
            /// </summary>
            remove
        }
        /// <summary>
        /// Body of a notification, shared by Notify and SendNotify. Force and Description are
        /// carried along but not read in this controller.
        /// </summary>
        public class WebRepoServiceNotify
        {
            /// <summary>
            /// ID подрепо
            /// </summary>
            [Required(ErrorMessage = "Значение 'SubRepoID' обязательно.")]
            public int SubRepoID { get; set; } = 0;
            /// <summary>
            /// Ключ веб-репо
            /// </summary>
            public string WebRepoKey { get; set; } = string.Empty;


            /// <summary>
            /// Запрашиваемая команда
            /// </summary>
            [Required(ErrorMessage = "Значение 'Notify' обязательно.")]
            public WIN_REPO_SERVICE_NOTIFY Notify { get; set; }

            /// <summary>
            /// Комментарий
            /// </summary>
            public string Description { get; set; } = "";
            /// <summary>
            /// При необходимости форсированного выполнения. Если False, то не форсированное
            /// </summary>
            public bool Force { get; set; } = false;
            /// <summary>
            /// Информация о пакете обновления
            /// </summary>
            public StorageItem? StorageItem { get; set; }
        }

        /// <summary>
        /// Отправка сообщения
        /// </summary>
        /// <param name="notify">Текст сообщения</param>
        [ApiExplorerSettings(IgnoreApi = true)]
        public static async Task<((bool result, string error) method1, (bool result, string error) method2)> SendNotify(webRepoServiceNotifyController.WebRepoServiceNotify notify)
        {
            
            (bool result, string error) method1 = (false, "");
            (bool result, string error) method2 = (false, "");

            // One client serves both attempts, and both send the same StringContent built from the
            // JSON below.
            using (HttpClient httpClient = new HttpClient())
            {
                // Сериализация объекта в JSON
                string jsonString = System.Text.Json.JsonSerializer.Serialize(notify);

                // Создание HttpContent для отправки
                StringContent content = new StringContent(jsonString, System.Text.Encoding.UTF8, "application/json");

                // Отправка POST-запроса
                string addr = "https://localhost:5001/api/webRepoServiceNotify";
                // The notification is sent twice: first through PostAsync, then through SendAsync
                // with an explicit HttpRequestMessage. Each outcome is kept separately as method1
                // and method2.
                for (int method = 1; method <= 2; method++)
                {
                    (bool result, string error) result;
                    result.result = false;
                    result.error = "";
                    // Exceptions are caught per attempt, so a failed first send does not stop the
                    // second.
                    try
                    {
                        HttpResponseMessage response;
                        if (method == 1)
                        {
                            response = await httpClient.PostAsync(addr, content);
                        }
                        else
                        {
                            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, addr);
                            request.Content = content;
                            response = await httpClient.SendAsync(request);
                        }
                        // Проверка успешности запроса
                        if (response.IsSuccessStatusCode)
                        {
                            System.Console.WriteLine("Запрос успешно отправлен!");
                            result.result = true;
                        }
                        else
                        {
                            // On a non-success status the error holds the status code and the
                            // response body. For example, a 400 from Notify carries its refusal
                            // text.
                            string msg = await response.Content.ReadAsStringAsync();
                            result.result = false;
                            result.error = "Ошибка! " + response.StatusCode.ToString() + " " + msg;
                        }
                    }
                    catch (Exception ex)
                    {
                        result.result = false;
                        result.error = "Ошибка при отправке POST-запроса:  " + ex.Message;
                    }
                    if (method == 1) method1 = result;
                    else method2 = result;
                }

                httpClient.CancelPendingRequests();
                httpClient.Dispose();
            }
            // The caller gets both outcomes and decides which counts, since a failed send is
            // reported in the tuple rather than thrown.
            return (method1, method2);
        }



    }
}
