using System;
using System.Resources;

namespace Welletec
{
    /// <summary>
    /// Отображаемое имя.
    /// </summary>
    public sealed class DisplayNameAttribute : Attribute
    {
        private readonly Type _ResourceType;
        private readonly String _ResourceId;
        private readonly String _AlternativeValue;

        /// <summary>Инициализирует новый экземпляр класса <see cref="DisplayNameAttribute"/>.</summary>
        /// <param name="resourceType">Тип ресурса.</param>
        /// <param name="resourceId">Идентификатор ресурса с отображаемым именем описания.</param>
        public DisplayNameAttribute(Type resourceType, String resourceId)
        {
            _ResourceType = resourceType;
            _ResourceId = resourceId;
            _AlternativeValue = String.Empty;
        }

        /// <summary>Инициализирует новый экземпляр класса <see cref="DisplayNameAttribute"/>.</summary>
        /// <param name="resourceType">Тип ресурса.</param>
        /// <param name="resourceId">Идентификатор ресурса с отображаемым именем описания.</param>
        /// <param name="alternativeValue">Значение, возвращаемое, если ресурс не задан.</param>
        public DisplayNameAttribute(Type resourceType, String resourceId, String alternativeValue)
        {
            _ResourceType = resourceType;
            // Unlike the two-argument constructor, nulls here become empty strings.
            _ResourceId = resourceId ?? String.Empty;
            _AlternativeValue = alternativeValue ?? String.Empty;
        }

        /// <summary>Возвращает отображаемое имя.</summary>
        public String Value
        {
            get
            {
                // Without a resource type the alternative value is always returned.
                if (_ResourceType == null)
                    return _AlternativeValue;

                try
                {
                    var manager = new ResourceManager(_ResourceType);
                    var source = manager.GetString(_ResourceId);
                    // An empty result, or one equal to the id itself, counts as missing and falls
                    // back to the alternative value.
                    if (String.IsNullOrEmpty(source) || source == _ResourceId)
                        return _AlternativeValue;

                    return source;
                }
                catch (Exception)
                {
                    // Any lookup failure, such as a missing resource set, falls back to the
                    // alternative value.
                    return _AlternativeValue;
                }
            }
        }
    }
}
