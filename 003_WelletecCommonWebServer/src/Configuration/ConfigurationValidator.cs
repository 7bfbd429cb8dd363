/*
 * Checks a ServerConfig section by section and collects problems into ModelStateDictionary
 * instances keyed by field name. The top-level Validate calls one overload per section and merges
 * each result under that section's name. Nested sections such as rabbitMq and ldap are handled the
 * same way. Most checks are emptiness or upper-bound tests. The repository check also parses the
 * location and asks RepositoriesManager for the database status.
 */
using System.ComponentModel.DataAnnotations;
using Welletec.Common.Web.Repositories;
using Welletec.Data;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server.Configuration;

/// <summary>
/// Проверяет данные конфигурации сервера.
/// </summary>
internal class ConfigurationValidator
{
    /// <summary>
    /// Выполняет валидацию конфигурации сервера.
    /// </summary>
    /// <param name="config">Конфигурационные данные сервера.</param>
    public ModelStateDictionary Validate(ServerConfig config)
    {
        // Each section result is merged under the same name that GetServerConfig uses to read that
        // section ("repository", "authentication", "security", "synchronization", "integration"),
        // so errors are grouped the way the configuration file is laid out.
        var errors = new ModelStateDictionary();

        var repositoryErrors = Validate(config.Repository);
        errors.MergeSection("repository", repositoryErrors);

        var authenticationErrors = Validate(config.Authentication);
        errors.MergeSection("authentication", authenticationErrors);

        var securityErrors = Validate(config.Security);
        errors.MergeSection("security", securityErrors);

        var synchronizationErrors = Validate(config.Synchronization);
        errors.MergeSection("synchronization", synchronizationErrors);

        var integrationErrors = Validate(config.Integration);
        errors.MergeSection("integration", integrationErrors);


        return errors;
    }

    /// <summary>
    /// Выполняет валидацию параметров репозитория.
    /// </summary>
    /// <param name="config">Параметры репозитория.</param>
    public ModelStateDictionary Validate(RepositoryConfig config)
    {
        var errors = new ModelStateDictionary();

        // A whitespace-only location counts as not set, and in that case RepositoryLocation is
        // never constructed from it.
        if (string.IsNullOrWhiteSpace(config.Location))
        {
            errors.AddModelError("location", Resources.DatabaseConnectionParametersAreNotSet);
        }
        else
        {
            var locationObj = new RepositoryLocation(config.Location);
            // The provider and parameter checks are independent, so one location can collect both
            // errors at once.
            if (!RepositoriesManager.SupportedProviders.Contains(locationObj.Provider))
            {
                errors.AddModelError("location", Resources.DataBaseTypeNotSupported);
            }

            if (string.IsNullOrEmpty(locationObj.Parameters))
            {
                errors.AddModelError("location", Resources.DatabaseConnectionParametersAreNotSet);
            }
        }

        // The status lookup runs only when the location passed every earlier check, so a blank,
        // unsupported or parameterless location never reaches RepositoriesManager. The location is
        // parsed again here because the earlier object exists only inside the else block.
        if (!errors.ContainsKey("location"))
        {
            var locationObj = new RepositoryLocation(config.Location);
            try
            {
                // Only Empty, Initial and RequireUpdate are treated as errors, and any other
                // status leaves the location valid. Any exception from the lookup is turned into a
                // single FailedToGetDatabaseStatus error instead of propagating to the caller.
                var status = RepositoriesManager.GetRepositoryStatus(locationObj);
                switch (status)
                {
                    case Welletec.Common.Web.Repositories.RepositoryStatus.Empty:
                        errors.AddModelError("location", Resources.DatabaseNotFound);
                        break;
                    case Welletec.Common.Web.Repositories.RepositoryStatus.Initial:
                        errors.AddModelError("location", Resources.DatabaseNotSupported);
                        break;
                    case Welletec.Common.Web.Repositories.RepositoryStatus.RequireUpdate:
                        errors.AddModelError("location", Resources.DatabaseRequiredUpdate);
                        break;
                }
            }
            catch (Exception)
            {
                errors.AddModelError("location", Resources.FailedToGetDatabaseStatus);
            }
        }

        return errors;
    }

    /// <summary>
    /// Выполняет валидацию конфигурационных данных, относящихся к подсистеме идентификации и аутентификации.
    /// </summary>
    /// <param name="config">Конфигурационные данные, относящиеся к подсистеме идентификации и аутентификации.</param>
    public ModelStateDictionary Validate(AuthenticationConfig config)
    {
        var errors = new ModelStateDictionary();

        // Only presence is checked here, and whitespace counts as missing; the paths are not
        // tested for existence.
        if (string.IsNullOrWhiteSpace(config.PrivateKeyPath))
        {
            errors.AddModelError("privateKeyPath", Resources.ValueRequired);
        }

        if (string.IsNullOrWhiteSpace(config.PublicKeyPath))
        {
            errors.AddModelError("publicKeyPath", Resources.ValueRequired);
        }

        if (string.IsNullOrWhiteSpace(config.TrustedCertificatesPath))
        {
            errors.AddModelError("trustedCertificatesPath", Resources.ValueRequired);
        }

        return errors;
    }

    /// <summary>
    /// Выполняет валидацию конфигурационных данных системы безопасности.
    /// </summary>
    /// <param name="config">Конфигурационные данные системы безопасности.</param>
    public ModelStateDictionary Validate(SecurityConfig config)
    {
        var errors = new ModelStateDictionary();

        if (string.IsNullOrWhiteSpace(config.SuperUser))
        {
            errors.AddModelError("superUser", Resources.ValueRequired);
        }

        if (string.IsNullOrWhiteSpace(config.SuperUserPassword))
        {
            errors.AddModelError("superUserPassword", Resources.ValueRequired);
        }

        // Only upper bounds are tested: a MinimumLength of 366 is rejected and 365 is accepted.
        // Password error keys are added without a passwords prefix, so they sit directly under the
        // security section once merged.
        if (config.Passwords.MinimumLength > 365)
        {
            errors.AddModelError("minimumLength", string.Format(Resources.ValueMustBeInRange, 0, 365));
        }

        if (config.Passwords.ValidityPeriod > 3_650)
        {
            errors.AddModelError("validityPeriod", string.Format(Resources.ValueMustBeInRange, 0, 3_650));
        }

        // The enum is compared by its numeric value, so any value outside 0..15, such as 16, is
        // reported.
        if (config.Passwords.RequiredChars is < 0 or > (PasswordCharsCategories)15)
        {
            errors.AddModelError("requiredChars", string.Format(Resources.ValueMustBeInRange, 0, 15));
        }

        if (config.Passwords.MinChangedChars > 10)
        {
            errors.AddModelError("minChangedChars", string.Format(Resources.ValueMustBeInRange, 0, 10));
        }

        return errors;
    }

    /// <summary>
    /// Выполняет валидацию конфигурационных данных синхронизации.
    /// </summary>
    /// <param name="config">Конфигурационные данные синхронизации.</param>
    public ModelStateDictionary Validate(SynchronizationConfig config)
    {
        var errors = new ModelStateDictionary();
        // When synchronization is disabled, the RabbitMQ settings are not examined and this
        // section yields no errors, even if they are incomplete.
        if (!config.IsEnabled)
            return errors;

        var rabbitMqErrors = Validate(config.RabbitMq);
        errors.MergeSection("rabbitMq", rabbitMqErrors);

        return errors;
    }

    /// <summary>
    /// Выполняет валидацию конфигурационных данных синхронизации.
    /// </summary>
    /// <param name="config">Конфигурационные данные синхронизации.</param>
    public ModelStateDictionary Validate(RabbitMqConfig config)
    {
        var errors = new ModelStateDictionary();

        if (string.IsNullOrWhiteSpace(config.Host))
        {
            errors.AddModelError("host", Resources.ValueRequired);
        }

        // Zero counts as not set, so a port of 0 or below is reported with ValueRequired rather
        // than with a range message.
        if (config.Port <= 0)
        {
            errors.AddModelError("port", Resources.ValueRequired);
        }

        if (config.ApiPort <= 0)
        {
            errors.AddModelError("apiPort", Resources.ValueRequired);
        }

        return errors;
    }

    /// <summary>
    /// Выполняет валидацию конфигурационных данных интеграции.
    /// </summary>
    /// <param name="config">Конфигурационные данные интеграции.</param>
    public ModelStateDictionary Validate(IntegrationConfig config)
    {
        var errors = new ModelStateDictionary();
        
        var ldapErrors = Validate(config.Ldap);
        errors.MergeSection("ldap", ldapErrors);

        return errors;
    }

    /// <summary>
    /// Выполняет валидацию конфигурационных данных LDAP.
    /// </summary>
    /// <param name="config">Конфигурационные данные LDAP.</param>
    public ModelStateDictionary Validate(LdapConfig config)
    {
        // No LDAP rules exist, so this returns an empty dictionary and the ldap section never
        // contributes errors.
        return new ModelStateDictionary();
    }
}
