/*
 * Lets one client wait for the outcome of an authentication that another request performs, pairing
 * the two by the "key" query value on the login and check routes. A request with a body, or a
 * check request that carries an Authorization header, runs the real endpoint. Its response becomes
 * either a success holding a freshly issued copy of the token or an error, and that result is
 * stored under the key. A request with "reject" stores an error directly. A request with none of
 * these waits, polling the shared dictionary until a result appears or the entry expires, and then
 * answers with that result.
 */
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Extensions;
using Welletec.Common.Web.Repositories;
using Welletec.Common.Web.Repositories.DataModels;
using Microsoft.IdentityModel.Tokens;

namespace Welletec.Common.Web.Server
{
    internal class DeferredAuthenticationMiddleware
    {
        private readonly RequestDelegate _Next;
        /// <summary>
        /// One instance of this dictionary serves all requests, because conventional middleware is
        /// built once. It maps each key to a pending or finished result. Writers use GetOrAdd, so
        /// whichever side arrives first creates the entry, and the waiter removes the entry once it
        /// has used it.
        /// </summary>
        private readonly ConcurrentDictionary<string, DeferredAuthenticationResult> _Keys = new();
        private readonly ILogger<DeferredAuthenticationMiddleware> _Logger;

        public DeferredAuthenticationMiddleware(RequestDelegate next, ILogger<DeferredAuthenticationMiddleware> logger)
        {
            _Next = next;
            _Logger = logger;
        }

        public async Task Invoke(HttpContext context, IRepository repository, Cryptography.CryptographicKeysSource cryptographicKeysSource)
        {
            // Every other route passes straight through, and so do these routes when no key is
            // given, with no deferred handling.
            if (context.GetEndpoint() is not RouteEndpoint routeEndpoint ||
                routeEndpoint.RoutePattern.RawText is not "api/auth/login" and not "api/auth/check")
            {
                await _Next.Invoke(context);
                return;
            }
            string key = context.Request.Query["key"].ToArray().FirstOrDefault() ?? string.Empty;
            if (key == string.Empty)
            {
                await _Next.Invoke(context);
                return;
            }
            // Any value of reject, even an empty one, marks the request as a rejection. Such a
            // request is never forwarded to the endpoint, and it returns without writing a
            // response body.
            string? reject = context.Request.Query["reject"].ToArray().FirstOrDefault();
            if (reject is not null)
            {
                AuthErrorDto? error = null;
                // ContentLength is null when the length is unknown, and that also counts as a body
                // here. An unreadable body is only logged and falls back to the default rejection
                // below.
                if (context.Request.ContentLength != 0)
                {
                    try
                    {
                        error = await context.Request.ReadFromJsonAsync<AuthErrorDto>(context.RequestAborted);
                    }
                    catch (Exception exception)
                    {
                        _Logger.LogError(exception, "Не удалось прочитать тело запроса на отмену отложенной аутентификации");
                    }
                }
                error ??= new AuthErrorDto() { Error = "reject_request", ErrorDescription = Resources.AuthenticationRequired };
                Reject(key, error);
                return;
            }

            // Because && binds tighter than ||, this means: any body, or an Authorization header
            // on the check route only. A login request with just a header therefore becomes a
            // waiter.
            bool contextHasBody = context.Request.ContentLength != 0;
            bool authorizationHeaderExists = context.Request.Headers.Authorization.Count != 0;
            if (contextHasBody || authorizationHeaderExists && routeEndpoint.RoutePattern.RawText == "api/auth/check")
            {
                // An empty session id skips the existence check. A non-empty id that the
                // repository does not know ends the request with 400 and stores nothing under the
                // key, so any waiter times out.
                Guid sessionId = context.GetSessionId();
                if (sessionId != Guid.Empty)
                {
                    bool sessionExists = await repository.Sessions.ExistsAsync(sessionId, context.RequestAborted);
                    if (!sessionExists)
                    {
                        AuthErrorDto error = new AuthErrorDto() { Error = "invalid_request", ErrorDescription = Resources.FailedToGetSessionByIdentifier };
                        context.Response.StatusCode = StatusCodes.Status400BadRequest;
                        await context.Response.WriteAsJsonAsync(error);
                        return;
                    }
                }
                await _Next.Invoke(context);
                switch (context.Response.StatusCode)
                {
                    case StatusCodes.Status200OK:
                    {
                        AuthResponseDto? response = context.Response.Body.ReadObject<AuthResponseDto>();
                        if (response is null)
                        {
                            ServerError(key);
                        }
                        else
                        {
                            AuthResponseDto? ar = await CloneAccessToken(response.AccessToken, repository, cryptographicKeysSource, context.RequestAborted);
                            if (ar is null)
                            {
                                ServerError(key);
                            }
                            else
                            {
                                Accept(key, ar);
                            }
                        }
                        break;
                    }
                    // With no response body to read, the token is taken from the request headers
                    // and copied the same way.
                    case StatusCodes.Status204NoContent:
                    {
                        string? token = context.Request.Headers.GetJwtAccessToken();
                        if (string.IsNullOrEmpty(token))
                        {
                            ServerError(key);
                        }
                        else
                        {
                            AuthResponseDto? ar = await CloneAccessToken(token, repository, cryptographicKeysSource, context.RequestAborted);
                            if (ar is null)
                            {
                                ServerError(key);
                            }
                            else
                            {
                                Accept(key, ar);
                            }
                        }
                        break;
                    }
                    case StatusCodes.Status400BadRequest:
                    {
                        AuthErrorDto? error = context.Response.Body.ReadObject<AuthErrorDto>();
                        if (error is not null)
                        {
                            Reject(key, error);
                        }
                        else
                        {
                            ServerError(key);
                        }
                        break;
                    }
                    // These two codes store nothing, so a waiter on this key keeps polling until
                    // its entry expires and then receives the timeout error.
                    case 498:
                    case 499:
                        break;
                    default:
                        ServerError(key);
                        break;
                }
            }
            else
            {
                _Logger.LogDebug("Запрос отложенной аутентификации поставлен в ожидание");
                object result = await WaitAsync(key, context.RequestAborted);
                _Logger.LogDebug("Ожидание отложенной аутентификации завершено");
                // Every stored error, including server_error and the timeout, is sent with 400; a
                // success is sent with 200.
                context.Response.StatusCode = result is AuthErrorDto ? StatusCodes.Status400BadRequest : StatusCodes.Status200OK;
                await context.Response.WriteAsJsonAsync(result, context.RequestAborted);
                _Logger.LogDebug(
                    "Отправлен ответ на запрос отложенной аутентификации: {Message}",
                    result is AuthErrorDto error ? error.Error : "Ok");
            }
        }

        /// <summary>
        /// Completes with whatever was stored under the key, or with a timeout error once the
        /// entry's ExpiredIn passes. Expired entries of other keys are purged first, and this is
        /// the only place that purges them.
        /// </summary>
        private async Task<object> WaitAsync(string key, CancellationToken cancellationToken)
        {
            RemoveExpiredResults();
            // GetOrAdd returns the existing entry if Accept or Reject already ran, so a result
            // stored before the waiter arrived is returned at once.
            DeferredAuthenticationResult result = _Keys.GetOrAdd(key, new DeferredAuthenticationResult());
            object? resultValue = GetResultValue(result);
            if (resultValue is not null)
            {
                _Keys.TryRemove(key, out _);
                return await Task.FromResult(resultValue);
            }
            object value = await Task.Run(() =>
            {
                // Polls every 100 ms on a thread-pool thread. Cancellation is noticed only after a
                // sleep; when it is, the entry is removed and OperationCanceledException is
                // thrown.
                while (result.ExpiredIn > DateTime.UtcNow)
                {
                    Thread.Sleep(100);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        _Keys.TryRemove(key, out _);
                        throw new OperationCanceledException(Resources.RequestWasCancelled, cancellationToken);
                    }
                    resultValue = GetResultValue(result);
                    if (resultValue is not null)
                    {
                        _Keys.TryRemove(key, out _);
                        return resultValue;
                    }
                }
                // Reached when ExpiredIn has passed without a result: the entry is dropped and a
                // timeout error is returned.
                _Keys.TryRemove(key, out _);
                return new AuthErrorDto() { Error = "invalid_request", ErrorDescription = Resources.TimeoutExpired };
            }, cancellationToken);
            return value;
        }

        /// <summary>
        /// Issues a second access token for the same session as the given one. Its jti must parse
        /// as a GUID and name a stored token, otherwise null is returned. The copy keeps the
        /// session and times, gets a new id and a new refresh token, is saved, and is then signed
        /// with the private key.
        /// </summary>
        private async Task<AuthResponseDto?> CloneAccessToken(string token, IRepository repository, Cryptography.CryptographicKeysSource cryptographicKeysSource, CancellationToken cancellationToken)
        {
            Guid accessTokenId = Guid.Empty;
            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            JwtSecurityToken? jwtToken = handler.ReadToken(token) as JwtSecurityToken;
            if (string.IsNullOrEmpty(jwtToken?.Id))
            {
                return null;
            }
            if (!string.IsNullOrEmpty(jwtToken.Id) && Guid.TryParse(jwtToken.Id, out Guid jwtId))
            {
                accessTokenId = jwtId;
            }
            if (accessTokenId == Guid.Empty)
            {
                return null;
            }
            AccessToken? oldAccessToken = await repository.AccessTokens.ReadAsync(accessTokenId, cancellationToken);
            if (oldAccessToken is null)
            {
                return null;
            }
            // Creation and expiration times are copied, so the copy expires together with the
            // original instead of getting a fresh lifetime.
            AccessToken newAccessToken = new AccessToken()
            {
                Id = Guid.NewGuid(),
                SessionId = oldAccessToken.SessionId,
                RefreshToken = Guid.NewGuid(),
                CreationTime = oldAccessToken.CreationTime,
                ExpirationTime = oldAccessToken.ExpirationTime
            };
            await repository.AccessTokens.CreateAsync(newAccessToken, cancellationToken);
            SigningCredentials creds = new SigningCredentials(cryptographicKeysSource.PrivateSecurityKey, "RS512")
            {
                CryptoProviderFactory = new CryptoProviderFactory()
                {
                    CacheSignatureProviders = false
                }
            };
            // All of the original's claims are kept except jti. That claim is replaced by the new
            // id in 32-digit "N" form, so it names the newly stored token.
            List<System.Security.Claims.Claim> claims = new List<System.Security.Claims.Claim>(jwtToken.Claims ?? Array.Empty<System.Security.Claims.Claim>());
            System.Security.Claims.Claim? jId = claims.FirstOrDefault(item => item.Type == JwtRegisteredClaimNames.Jti);
            if (jId is not null)
            {
                claims.Remove(jId);
            }
            claims.Add(new System.Security.Claims.Claim(JwtRegisteredClaimNames.Jti, newAccessToken.Id.ToString("N")));
            JwtSecurityToken jwt = new JwtSecurityToken("Welletec", "Welletec", claims, jwtToken.ValidFrom, jwtToken.ValidTo, creds);
            jwt.Header.Add("kid", "Welletec");
            // ExpiresIn is the stored lifetime, not the time remaining. For example, a token
            // created at 10:00 that expires at 11:00 gives 3600, even if it is copied at 10:50.
            return new AuthResponseDto()
            {
                AccessToken = handler.WriteToken(jwt),
                ExpiresIn = (int)(newAccessToken.ExpirationTime - newAccessToken.CreationTime).TotalSeconds,
                RefreshToken = newAccessToken.RefreshToken.ToString("N")
            };
        }

        private void Reject(string key, AuthErrorDto error)
        {
            DeferredAuthenticationResult items = _Keys.GetOrAdd(key, new DeferredAuthenticationResult());
            items.ErrorResponse = error;
        }

        private void Accept(string key, AuthResponseDto response)
        {
            DeferredAuthenticationResult result = _Keys.GetOrAdd(key, new DeferredAuthenticationResult());
            result.SuccessResponse = response;
        }

        /// <summary>
        /// If both are set, the success wins; null means nothing has been stored yet.
        /// </summary>
        private object? GetResultValue(DeferredAuthenticationResult result)
        {
            if (result.SuccessResponse is not null)
            {
                return result.SuccessResponse;
            }
            if (result.ErrorResponse is not null)
            {
                return result.ErrorResponse;
            }
            return null;
        }

        private void RemoveExpiredResults()
        {
            List<string> keys = _Keys.Where(item => item.Value.ExpiredIn < DateTime.UtcNow).Select(item => item.Key).ToList();
            foreach (string key in keys)
            {
                _Keys.TryRemove(key, out _);
            }
        }

        /// <summary>
        /// Reports an unreadable or unexpected endpoint outcome to the waiter as server_error,
        /// stored the same way as any rejection.
        /// </summary>
        private void ServerError(string authKey)
        {
            AuthErrorDto error = new AuthErrorDto()
            {
                Error = "server_error",
                ErrorDescription = Resources.FailedToDetermineAuthenticationSystemResponse
            };
            Reject(authKey, error);
        }
    }
}
