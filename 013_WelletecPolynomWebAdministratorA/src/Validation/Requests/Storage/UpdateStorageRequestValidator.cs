/*
 * Validates the connection fields of a storage update request. Storage id, data source, user name
 * and password must be non-null and not blank, the provider type must be present, and the port
 * must be greater than zero. The string rules share one pattern, in which a Stop cascade guards
 * the whitespace check against null.
 */
using System.Linq;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using FluentValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Validation.Requests.Storage
{
    /// <summary>
    /// Validator for a request that updates a storage.
    /// </summary>
    public class UpdateStorageRequestValidator
       : AbstractValidator<IUpdateStorageRequest>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="UpdateStorageRequestValidator"/>
        /// </summary>
        public UpdateStorageRequestValidator()
        {
            // WithMessage follows only Must, so a null id gets the library's default NotNull
            // message, and only a blank id gets the localized one.
            RuleFor(e => e.StorageId).Cascade(CascadeMode.Stop).NotNull()
                .Must(name => !name.All(char.IsWhiteSpace))
                .WithMessage(x => Localization.Resources.ErrorStrings.StorageIdCannotBeEmpty);


            // This is only a null check with the default message; no range of values is enforced
            // on the provider type.
            RuleFor(e => e.ProviderType).NotNull();

            RuleFor(e => e.DataSource).Cascade(CascadeMode.Stop).NotNull()
                .Must(dataSource => !dataSource.All(char.IsWhiteSpace))
                .WithMessage(x => Localization.Resources.ErrorStrings.DataSourceCannotBeEmpty);

            // There is no Cascade call here, so both validators follow the default cascade mode.
            // The same localized message covers a missing port and values such as 0 or -1 that
            // fail GreaterThan.
            RuleFor(e => e.Port).NotNull()
                .WithMessage(x => Localization.Resources.ErrorStrings.PortConnotBeEmpty)
                .GreaterThan(0)
                .WithMessage(x => Localization.Resources.ErrorStrings.PortConnotBeEmpty);

            RuleFor(e => e.UserName).Cascade(CascadeMode.Stop).NotNull()
                .Must(userName => !userName.All(char.IsWhiteSpace))
                .WithMessage(x => Localization.Resources.ErrorStrings.UserNameIsEmpty);

            // As with the user name, only the blank case carries the localized message. A password
            // made only of spaces fails, while one with any other character passes.
            RuleFor(e => e.Password).Cascade(CascadeMode.Stop).NotNull()
               .Must(userName => !userName.All(char.IsWhiteSpace))
               .WithMessage(x => Localization.Resources.ErrorStrings.PasswordCannotBeEmpty); ;
        }
    }
}
