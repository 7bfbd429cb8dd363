using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Definition
{
    /// <summary>
    /// АК.
    /// </summary>
    public class Contract : NamedObject, IHaveAbsoluteCode, IHaveCode
    {
        /// <summary>
        /// Код свойства "Собственные".
        /// </summary>
        [JsonIgnore]
        public const string CodeOwn = "@Own";

        /// <summary>
        /// Коллекция свойств АК.
        /// </summary>
        public List<ContractProperty> Properties { get; } = new List<ContractProperty>();

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Абсолютный код.
        /// </summary>
        public string AbsoluteCode { get; set; }

        /// <summary>
        /// Код.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Добавление элемента.
        /// </summary>
        /// <param name="other"><see cref="ContractProperty"/> свойство АК.</param>
        public void Add(ContractProperty other)
        {
            // A null argument is ignored rather than added, so Properties never holds a null entry
            // from this method and callers may pass null without checks.
            if (other == null)
            {
                return;
            }

            // Duplicates are not checked: adding a property with an ObjectId already present
            // yields two entries, and Remove would then delete both.
            this.Properties.Add(other);
            return;
        }

        /// <summary>
        /// Удаление свойства.
        /// </summary>
        /// <param name="type"> <see cref="PropertyDataType"/> тип данных свойства.</param>
        /// <param name="id"> Id удаляемого свойства.</param>
        public void Remove(PropertyDataType type, int id)
        {
            // Only ObjectId is compared; the type argument is never used, so every property with
            // that id is removed whatever its data type. An absent id leaves the list unchanged.
            this.Properties.RemoveAll(i => i.ObjectId == id);
        }

        /// <summary>
        /// Очистить список свойств.
        /// </summary>
        public void Clear()
        {
            // Properties is get-only and initialised at construction, so it is never null here;
            // the null check only guards against that changing.
            Properties?.Clear();
        }

        /// <summary>
        /// Общее количество свойств в АК.
        /// </summary>
        /// <returns>Количество свойств в АК.</returns>
        public int Count()
        {
            return this.Properties.Count;
        }
    }
}
