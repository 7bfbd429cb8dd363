using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Models.Login
{
    /// <summary>
    /// Ответ на запрос аутентификации
    /// </summary>
    public class AuthResponse
    {
        /// <summary>
        /// Токен аутентификации
        /// </summary>
        [JsonPropertyName("access_token")]
        public string AccessToken { get; set; }
        
        /// <summary>
        /// Токен обновления
        /// </summary>
        [JsonPropertyName("refresh_token")]
        public string RefreshToken { get; set; }
        
        /// <summary>
        /// Тип аутентификации
        /// </summary>
        [JsonPropertyName("token_type")]
        public string TokenType { get; set; } = "Bearer";
        /// <summary>
        /// Время жизни токена аутентификации в секундах
        /// </summary>
        [JsonPropertyName("expires_in")]
        public int ExpiresIn { get; set; } = 600;
    }
}
