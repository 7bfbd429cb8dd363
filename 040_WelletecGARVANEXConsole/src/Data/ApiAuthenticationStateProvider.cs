/*
 * Supplies the Blazor authentication state from a JWT kept in browser local storage under
 * "authToken". If a token is present, it becomes the bearer header on the injected HttpClient and
 * the identity's claims come from the token's payload. Otherwise the state is anonymous. Claims
 * are read by splitting the token on dots, base64url-decoding the middle segment and deserializing
 * it as a JSON object.
 */
using Microsoft.AspNetCore.Components.Authorization;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text.Json;
using Blazored.LocalStorage;

namespace Welletec.GARVANEX.Console.Data
{
    public class ApiAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly HttpClient _httpClient;
        private readonly ILocalStorageService _localStorage;

        public ApiAuthenticationStateProvider(HttpClient httpClient, ILocalStorageService localStorage)
        {
            _httpClient = httpClient;
            _localStorage = localStorage;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            string savedToken = await _localStorage.GetItemAsync<string>("authToken");
            if (string.IsNullOrWhiteSpace(savedToken)) 
            {
                // An identity with no authentication type reports IsAuthenticated as false, so the
                // user is treated as signed out.
                return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
            }

            // The header is only ever set here and is never removed. After the first successful
            // read, later requests on this HttpClient carry the token.
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", savedToken);
            // Passing the authentication type "jwt" is what makes the identity count as
            // authenticated.
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(ParseClaimsFromJwt(savedToken), "jwt")));
        }

        public static IEnumerable<Claim> ParseClaimsFromJwt(string jwt)
        {
            // Index 1 is the payload segment. A string with no dot throws
            // IndexOutOfRangeException.
            var payload = jwt.Split('.')[1];
            var jsonBytes = ParseBase64WithoutPadding(payload);
            var keyValuePairs = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(jsonBytes);
            // A JSON array yields one claim per element, so "role": ["a","b"] becomes two "role"
            // claims. Any other value becomes a single claim from its text.
            return keyValuePairs.SelectMany(kvp => kvp.Value.ValueKind == JsonValueKind.Array
                ? kvp.Value.EnumerateArray().Select(e => new Claim(kvp.Key, e.ToString()))
                : new[] { new Claim(kvp.Key, kvp.Value.ToString()) });
        }

        private static byte[] ParseBase64WithoutPadding(string base64)
        {
            base64 = base64.Replace('-', '+').Replace('_', '/');
            // Base64url drops padding. A 22-character segment (22 % 4 = 2) gets "==" to make 24. A
            // remainder of 1 is left as is, and FromBase64String then throws FormatException.
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }
            return Convert.FromBase64String(base64);
        }
    }
}
