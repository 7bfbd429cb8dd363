/*
 * Serves admin-only POST endpoints under api/synchronization that report on message-broker
 * synchronization: overall state, per-queue message and error counts, and stored synchronization
 * errors, plus a domain user import over LDAP. GetState and GetQueues apply the same queue filter:
 * keep names matching Globals.SynchronizationQueueNameRegex, then drop one fixed error queue. Both
 * then match stored error records to the remaining queues by exact queue name. The error endpoints
 * convert repository records to DTOs and parse each record's Data JSON as MessageDto only to fill
 * ActionType. The LDAP endpoint builds a new client per call and turns each failing stage into its
 * own 500 problem response.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;

using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Synchronization;
using Welletec.Common.Web.Swagger;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using Welletec.Common.Web.Repositories.DataModels;
using Welletec.Extensions;
using System;

namespace Welletec.Common.Web.Server.Controllers
{
    [Route("api/synchronization")]
    [ApiController]
    [Authorize(Roles = "Admin")]
    [UserSession]
    [SwaggerTag("Synchronization")]
    internal class SynchronizationController : ControllerBase
    {
        private readonly IRepository _Repository;
        private readonly ServerConfig _ServerConfig;
        private readonly IMessageBroker _MessageBroker;
        private readonly ILogger<SynchronizationController> _Logger;

        public SynchronizationController(IRepository repository, ServerConfig serverConfig, IMessageBroker messageBroker, ILogger<SynchronizationController> logger)
        {
            _Repository = repository;
            _ServerConfig = serverConfig;
            _MessageBroker = messageBroker;
            _Logger = logger;
        }

        /// <summary>
        /// Получить состояние синхронизации.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("get-state")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        public async Task<ActionResult<SynchronizationStateDto>> GetState(CancellationToken cancellationToken)
        {
            // IsEnabled comes only from configuration, so it is reported even when the broker
            // cannot be reached; the other flags keep their DTO defaults until set below.
            var result = new SynchronizationStateDto()
            {
                IsEnabled = _ServerConfig.Synchronization.IsEnabled,
            };

            // Проверить, работает ли брокер сообщений.
            try
            {
                // A broker failure is logged rather than thrown, so the endpoint still answers 200
                // and IsActive keeps its default value.
                result.IsActive = await _MessageBroker.GetIsActiveAsync(cancellationToken);
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex, "Не удалось определить доступность брокера сообщений");
            }

            // When the broker is not active, neither the queue list nor the repository is queried,
            // and HasQueues and HasQueuesWithErrors keep their defaults.
            if (!result.IsActive)
            {
                return Ok(result);
            }

            // Возвращаем только очереди связанные с функциональностью синхронизации.
            var items = await _MessageBroker.GetQueuesAsync(cancellationToken);
            // Keep this filter identical to the one in GetQueues, so that the state flags and the
            // queue list describe the same set of queues.
            var queues = items.Where(item => Globals.SynchronizationQueueNameRegex.IsMatch(item.Name))
                              .Where(item => item.Name != "2AA1FFD15BC948B39B1A017A4CF227B3-CAS-SynchronizationErrors")
                              .ToList();

            result.HasQueues = queues.Count > 0;
            // With no synchronization queues, the error records are never read.
            if (!result.HasQueues)
            {
                return Ok(result);
            }

            // Есть ли записи об ошибках синхронизации.
            var errors = await _Repository.SynchronizationErrors.ReadAllAsync(cancellationToken);
            // Counts the error records whose Queue equals each kept queue name and sums the
            // counts. With queues A and B and errors on A and C, the sum is 1, so the flag is
            // true; with errors only on C it is 0, because records for filtered-out queues never
            // count.
            result.HasQueuesWithErrors = queues.Sum(queue => errors.Count(item => item.Queue == queue.Name)) > 0;
            return Ok(result);
        }

        /// <summary>
        /// Получить очереди синхронизации.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("get-queues")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        public async Task<ActionResult<List<SynchronizationQueueDto>>> GetQueues(CancellationToken cancellationToken)
        {
            // Возвращаем только очереди связанные с функциональностью синхронизации.
            var items = await _MessageBroker.GetQueuesAsync(cancellationToken);
            // Unlike GetState, this has no IsActive check and no try/catch, so a broker failure
            // propagates out of the endpoint.
            var queues = items.Where(item => Globals.SynchronizationQueueNameRegex.IsMatch(item.Name))
                              .Where(item => item.Name != "2AA1FFD15BC948B39B1A017A4CF227B3-CAS-SynchronizationErrors")
                              .ToList();

            // All error records are read once and counted in memory for each queue, so the cost
            // grows with queues times records.
            var errors = await _Repository.SynchronizationErrors.ReadAllAsync(cancellationToken);
            // Each kept queue becomes one DTO, including queues with no errors. With queue A
            // holding 5 messages and two error records for A, the entry is Name A, MessagesCount
            // 5, ErrorsCount 2.
            var response = queues.Select(queue => new SynchronizationQueueDto
            {
                Name = queue.Name,
                MessagesCount = queue.MessagesCount,
                ErrorsCount = errors.Count(item => item.Queue == queue.Name),
            })
            .ToList();

            return Ok(response);
        }

        /// <summary>
        /// Получить ошибки синхронизации.
        /// </summary>
        /// <param name="request">Параметры фильтрации.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("get-errors")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        public async Task<ActionResult<List<SynchronizationErrorDto>>> GetErrors([FromBody] SynchronizationErrorsRequestDto request, CancellationToken cancellationToken)
        {
            // A null or empty QueueName returns errors for every queue; any other value is passed
            // to the repository as a queue filter.
            var items = string.IsNullOrEmpty(request.QueueName)
                ? await _Repository.SynchronizationErrors.ReadAllAsync(cancellationToken)
                : await _Repository.SynchronizationErrors.ReadAllByQueueAsync(request.QueueName, cancellationToken);

            // Выгружаем ошибки синхронизации.
            var errors = items.ToDtoList();

            // Определяем тип операции.
            foreach (var error in errors)
            {
                // Records without Data keep their Description and get no ActionType.
                if (!string.IsNullOrEmpty(error.Data))
                {
                    try
                    {
                        // The payload is parsed only to read its Type; a parse failure is logged
                        // and the loop moves on to the next record.
                        var message = JsonSerializer.Deserialize<MessageDto>(error.Data, Globals.DefaultJsonSerializerOptions);
                        if (message is not null)
                        {
                            error.ActionType = message.Type;
                        }
                    }
                    catch (Exception ex)
                    {
                        _Logger.LogError(ex, "Не удалось прочитать данные ошибки синхронизации");
                    }

                    // Data and Description are cleared whether or not parsing succeeded, so the
                    // list carries only summary fields; get-error returns a single record with its
                    // Data.
                    error.Data = null;
                    error.Description = string.Empty;
                }
            }

            return Ok(errors);
        }

        /// <summary>
        /// Вернуть описанную ошибку.
        /// </summary>
        /// <param name="request">Параметры фильтрации.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [HttpPost("get-error")]
        [Consumes("application/json")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ProblemDetails), 404)]
        public async Task<ActionResult<SynchronizationErrorDto>> GetError([FromBody] SynchronizationErrorRequestDto request, CancellationToken cancellationToken)
        {
            // Проверяем существование объекта.
            var error = await _Repository.SynchronizationErrors.ReadByQueueAsync(request.QueueName, DateTimeOffset.FromUnixTimeMilliseconds(request.Timestamp).UtcDateTime, cancellationToken);
            // Timestamp is read as Unix milliseconds and converted to a UTC DateTime, so 1500
            // means 1.5 seconds after the Unix epoch; the lookup needs both the queue name and
            // this instant.
            if (error == null)
            {
                return Problem(detail: Resources.SynchronizationErrorNotFound, statusCode: 404);
            }

            // Выгружаем ошибку синхронизации.
            var result = error.ToDto();

            if (!string.IsNullOrEmpty(result.Data))
            {
                try
                {
                    var message = JsonSerializer.Deserialize<MessageDto>(result.Data, Globals.DefaultJsonSerializerOptions);
                    if (message is not null)
                    {
                        result.ActionType = message.Type;
                        // Only Remove messages have their Data dropped; for every other action
                        // type the full payload and the Description are returned as stored.
                        if (result.ActionType == MessageActionTypes.Remove)
                        {
                            result.Data = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _Logger.LogError(ex, "Не удалось прочитать данные ошибки синхронизации");
                }
            }

            return Ok(result);
        }

        /// <summary>
        /// Получить данные домена.
        /// </summary>
        /// <returns>Организация.</returns>
        [HttpPost("get-organization-from-domain")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(ProblemDetails), 500)]
        [Authorize(Roles = "Admin")]
        [SwaggerExclude]
        public ActionResult<OrganizationDto> ImportOrganizationFromLdap()
        {
            // A new client is built from the LDAP integration settings on every request.
            var ldapClient = new LdapClient(_ServerConfig.Integration.Ldap);

            try
            {
                ldapClient.Connect();
            }
            catch (Exception ex)
            {
                // Connection failures and read failures produce different resource messages, and
                // each has the exception text appended after a newline.
                return Problem(detail: Resources.FailedToEstablishConnectionWithDomainController + "\n" + ex.GetMessage(), statusCode: 500);
            }

            try
            {
                var users = ldapClient.GetUsers();

                // Only Users is filled from the directory.
                var organization = new OrganizationDto
                {
                    Users = users
                };

                return Ok(organization);
            }
            catch (Exception ex)
            {
                return Problem(detail: Resources.FailedToGetDataFromDomainController + "\n" + ex.GetMessage(), statusCode: 500);
            }
        }
    }
}
