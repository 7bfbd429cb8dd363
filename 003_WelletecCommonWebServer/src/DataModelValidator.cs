/*
 * Checks the data objects the server accepts for units, posts, roles, users, attributes, products,
 * product components, products kits and profile parameters, and reports every problem it finds
 * instead of stopping at the first. Each Validate overload fills a new ModelStateDictionary keyed
 * by the names of the properties in error, so an empty result means the object passed. Fixed rules
 * for required values, maximum lengths, blanks, URIs, email addresses and port range are coded
 * here. Allowed-character rules come from the server configuration through ValidateValue, which
 * looks up a regular expression by object kind and camel-cased property name.
 */
using System.Linq;
using Welletec.Common.Web.DataModels;
using Welletec.Common.Web.Server.Configuration;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server;

internal class DataModelValidator : IDataModelValidator
{
    #region Private fields

    /// <summary>
    /// Holds the per-type and global rule tables that ValidateValue reads on every call rather than
    /// caching them, so each check uses whatever the config holds at that moment.
    /// </summary>
    private readonly ServerConfig _ServerConfig;

    #endregion

    #region Constructors

    public DataModelValidator(ServerConfig serverConfig)
    {
        _ServerConfig = serverConfig;
    }

    #endregion
    
    #region Methods

    /// <summary>
    /// Name must not be null, since its Length is read directly. Optional fields are read through
    /// ?., so a null value makes each comparison false and skips that field's checks. The checks
    /// are independent, so one field can collect several errors. For example, a 300-character name
    /// made only of spaces gets both the too-large error and the incorrect-format error.
    /// </summary>
    public ModelStateDictionary Validate(UnitDto unit)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (unit.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);
        if (unit.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (unit.Name.Length > 0)
        {
            // A name made only of whitespace is reported as badly formatted and is not passed to
            // the configured character rule, so it cannot also get a character error.
            if (unit.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(unit.Name, "unit", nameof(unit.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }

        // Code, Phone and Description are optional and are checked only when non-empty. A value
        // that is too long still goes through the character rule, so it can get two errors.
        if (unit.Code?.Length > 255)
            result.AddModelError("Code", Resources.ValueIsToLarge);
        if (unit.Code?.Length > 0 && !ValidateValue(unit.Code, "unit", nameof(unit.Code).ToCamelCase()))
            result.AddModelError("Code", Resources.ValueContainsInvalidCharacters);
        if (unit.Phone?.Length > 20)
            result.AddModelError("Phone", Resources.ValueIsToLarge);
        if (unit.Phone?.Length > 0 && !ValidateValue(unit.Phone, "unit", nameof(unit.Phone).ToCamelCase()))
            result.AddModelError("Phone", Resources.ValueContainsInvalidCharacters);
        if (unit.WebPage?.Length > 2048)
            result.AddModelError("WebPage", Resources.ValueIsToLarge);
        // Unlike the other optional fields, WebPage is tested whenever it is not null, so an empty
        // string also reaches Uri.TryCreate. RelativeOrAbsolute means a relative path is accepted
        // as well as a full address.
        if (unit.WebPage != null && !Uri.TryCreate(unit.WebPage, UriKind.RelativeOrAbsolute, out _))
            result.AddModelError("WebPage", Welletec.Resources.ValueHasIncorrectFormat);
        // Description has no length limit here; only the configured character rule applies to it.
        if (unit.Description?.Length > 0 && !ValidateValue(unit.Description, "unit", nameof(unit.Description).ToCamelCase()))
            result.AddModelError("Description", Resources.ValueContainsInvalidCharacters);

        return result;
    }

    /// <summary>
    /// Uses the same Name rules as units, with the character rule looked up under "post". Code and
    /// Description follow the same optional-field pattern as units.
    /// </summary>
    public ModelStateDictionary Validate(PostDto post)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (post.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);
        if (post.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (post.Name.Length > 0)
        {
            if (post.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(post.Name, "post", nameof(post.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }
        if (post.Code?.Length > 255)
            result.AddModelError("Code", Resources.ValueIsToLarge);
        if (post.Code?.Length > 0 && !ValidateValue(post.Code, "post", nameof(post.Code).ToCamelCase()))
            result.AddModelError("Code", Resources.ValueContainsInvalidCharacters);
        if (post.Description?.Length > 0 && !ValidateValue(post.Description, "post", nameof(post.Description).ToCamelCase()))
            result.AddModelError("Description", Resources.ValueContainsInvalidCharacters);
        return result;
    }

    /// <summary>
    /// Only Name and Description are checked, and their character rules are looked up under "role".
    /// </summary>
    public ModelStateDictionary Validate(RoleDto role)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (role.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);
        if (role.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (role.Name.Length > 0)
        {
            if (role.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(role.Name, "role", nameof(role.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }
        if (role.Description?.Length > 0 && !ValidateValue(role.Description, "role", nameof(role.Description).ToCamelCase()))
            result.AddModelError("Description", Resources.ValueContainsInvalidCharacters);
        return result;
    }

    /// <summary>
    /// Login is required and limited to 128 characters. The switch gives a missing or too-long
    /// login exactly one error and skips its format checks. The other fields follow the
    /// optional-field pattern, and Mfa adds name requirements at the end.
    /// </summary>
    public ModelStateDictionary Validate(UserDto user)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        switch (user.Login.Length)
        {
            case 0:
                result.AddModelError("Login", Welletec.Resources.ValueRequired);
                break;
            case > 128:
                result.AddModelError("Login", Resources.ValueIsToLarge);
                break;
            default:
                // A login that is not external goes through its configured character rule first.
                // Only if that passes are the trailing space or dot and the dot count checked, so
                // at most one of these errors is added. For example, "john.smith" passes the dot
                // checks, "john." fails for the trailing dot and "j.o.hn" fails for having two
                // dots.
                if (user.Login.Trim() == string.Empty)
                    result.AddModelError("Login", Welletec.Resources.ValueHasIncorrectFormat);
                else if (!user.IsExternal)
                {
                    if (!ValidateValue(user.Login, "user", nameof(user.Login).ToCamelCase()))
                        result.AddModelError("Login", Resources.ValueContainsInvalidCharacters);
                    else if (user.Login.EndsWith(' ') || user.Login.EndsWith('.'))
                        result.AddModelError("Login", Welletec.Resources.ValueHasIncorrectFormat);
                    else if (user.Login.Count(item => item == '.') > 1)
                        result.AddModelError("Login", Welletec.Resources.ValueHasIncorrectFormat);
                }
                else
                {
                    // External logins use their own rule key, "externalLogin", and must be longer
                    // than three characters. Both checks run, so a two-character login with a bad
                    // character gets two errors.
                    if (user.Login.Length <= 3)
                        result.AddModelError("Login", Resources.ValueIsToSmall);
                    if (!ValidateValue(user.Login, "user", "externalLogin"))
                        result.AddModelError("Login", Resources.ValueContainsInvalidCharacters);
                }
                break;
        }
        // Only an empty password is an error; a null password passes because the ?. comparison
        // with 0 is then false.
        if (user.Password?.Length == 0)
            result.AddModelError("Password", Welletec.Resources.ValueRequired);
        if (user.FirstName?.Length > 255)
            result.AddModelError("FirstName", Resources.ValueIsToLarge);
        if (user.FirstName?.Length > 0 && !ValidateValue(user.FirstName, "user", nameof(user.FirstName).ToCamelCase()))
            result.AddModelError("FirstName", Resources.ValueContainsInvalidCharacters);
        if (user.MiddleName?.Length > 255)
            result.AddModelError("MiddleName", Resources.ValueIsToLarge);
        if (user.MiddleName?.Length > 0 && !ValidateValue(user.MiddleName, "user", nameof(user.MiddleName).ToCamelCase()))
            result.AddModelError("MiddleName", Resources.ValueContainsInvalidCharacters);
        if (user.LastName?.Length > 255)
            result.AddModelError("LastName", Resources.ValueIsToLarge);
        if (user.LastName?.Length > 0 && !ValidateValue(user.LastName, "user", nameof(user.LastName).ToCamelCase()))
            result.AddModelError("LastName", Resources.ValueContainsInvalidCharacters);
        if (user.Email?.Length > 320)
            result.AddModelError("Email", Resources.ValueIsToLarge);
        // MailAddress.TryCreate decides whether the address is well formed. The 320-character
        // limit above is checked separately, so an overlong malformed address gets two errors.
        if (user.Email?.Length > 0 && !System.Net.Mail.MailAddress.TryCreate(user.Email, out _))
            result.AddModelError("Email", Welletec.Resources.ValueHasIncorrectFormat);
        if (user.Phone?.Length > 20)
            result.AddModelError("Phone", Resources.ValueIsToLarge);
        if (user.Phone?.Length > 0 && !ValidateValue(user.Phone, "user", nameof(user.Phone).ToCamelCase()))
            result.AddModelError("Phone", Resources.ValueContainsInvalidCharacters);
        if (user.Description?.Length > 0 && !ValidateValue(user.Description, "user", nameof(user.Description).ToCamelCase()))
            result.AddModelError("Description", Resources.ValueContainsInvalidCharacters);
        // Any Mfa value above zero requires both a first and a last name. These errors can sit
        // beside earlier ones for the same key, and IsNullOrEmpty treats a whitespace-only name as
        // present.
        if (user.Mfa > 0)
        {
            if (string.IsNullOrEmpty(user.FirstName))
                result.AddModelError("FirstName", Resources.FieldMustContainValueWhenUsingMultifactorAuthentication);
            if (string.IsNullOrEmpty(user.LastName))
                result.AddModelError("LastName", Resources.FieldMustContainValueWhenUsingMultifactorAuthentication);
        }
        return result;
    }

    /// <summary>
    /// Only Name and Description are checked, and their character rules are looked up under
    /// "attribute".
    /// </summary>
    public ModelStateDictionary Validate(AttributeDto attr)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (attr.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);

        if (attr.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (attr.Name.Length > 0)
        {
            if (attr.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(attr.Name, "attribute", nameof(attr.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }
        if (attr.Description?.Length > 0 && !ValidateValue(attr.Description, "attribute", nameof(attr.Description).ToCamelCase()))
            result.AddModelError("Description", Resources.ValueContainsInvalidCharacters);
        return result;
    }

    /// <summary>
    /// Only Name and Description are checked, and their character rules are looked up under
    /// "product".
    /// </summary>
    public ModelStateDictionary Validate(ProductDto product)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (product.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);

        if (product.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (product.Name.Length > 0)
        {
            if (product.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(product.Name, "product", nameof(product.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }
        if (product.Description?.Length > 0 && !ValidateValue(product.Description, "product", nameof(product.Description).ToCamelCase()))
            result.AddModelError("Description", Resources.ValueContainsInvalidCharacters);
        return result;
    }

    /// <summary>
    /// Name follows the usual rules under "productWebServer", which ValidateValue maps to the
    /// shared ProductComponent rules. Identifier must not be null because its Length is read
    /// directly, and only emptiness is checked.
    /// </summary>
    public ModelStateDictionary Validate(ProductWebServerDto webServer)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (webServer.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);

        if (webServer.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (webServer.Name.Length > 0)
        {
            if (webServer.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(webServer.Name, "productWebServer", nameof(webServer.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }

        if (webServer.Identifier.Length == 0) 
            result.AddModelError("Identifier", Welletec.Resources.ValueRequired);
            
        return result;
    }

    /// <summary>
    /// Only Name is checked, and its character rule comes from the shared ProductComponent table.
    /// </summary>
    public ModelStateDictionary Validate(ProductDatabaseDto database)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (database.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);

        if (database.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (database.Name.Length > 0)
        {
            if (database.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(database.Name, "productDatabase", nameof(database.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }
        
        return result;
    }

    public ModelStateDictionary Validate(ProductAppServerDto appServer)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (appServer.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);

        if (appServer.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (appServer.Name.Length > 0)
        {
            if (appServer.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(appServer.Name, "productAppServer", nameof(appServer.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }
        // A port of zero fails both this check and the range check below, so it yields two errors,
        // the first recorded under the "Host" key.
        if (appServer.Port == 0)
            result.AddModelError("Host", Welletec.Resources.ValueRequired);
        // Accepts values from 1 through 65535 (UInt16.MaxValue).
        if (appServer.Port is < 1 or > UInt16.MaxValue)
            result.AddModelError("Port",string.Format(Welletec.Resources.ValueMustBeInRange, ushort.MinValue, ushort.MaxValue));
        return result;
    }

    /// <summary>
    /// Only Name is checked, and its character rule is looked up under "productsKit".
    /// </summary>
    public ModelStateDictionary Validate(ProductsKitDto kit)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (kit.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);
        if (kit.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (kit.Name.Length > 0)
        {
            if (kit.Name.Trim().Length == 0)
                result.AddModelError("Name", Welletec.Resources.ValueHasIncorrectFormat);
            else if (!ValidateValue(kit.Name, "productsKit", nameof(kit.Name).ToCamelCase()))
                result.AddModelError("Name", Resources.ValueContainsInvalidCharacters);
        }
        return result;
    }

    /// <summary>
    /// Name is matched against Globals.NameRegex instead of the configurable rules. Value is
    /// checked by converting its text to bytes for the declared ValueType.
    /// </summary>
    public ModelStateDictionary Validate(ProfileParameterDto parameter)
    {
        ModelStateDictionary result = new ModelStateDictionary();
        if (parameter.Name.Length == 0)
            result.AddModelError("Name", Welletec.Resources.ValueRequired);
        if (parameter.Name.Length > 255)
            result.AddModelError("Name", Resources.ValueIsToLarge);
        if (parameter.Name.Length > 0 && !Globals.NameRegex.IsMatch(parameter.Name))
            result.AddModelError("Name", Welletec.Resources.NameDoesNotMatchRequiredFormat);
        // An empty Value skips the conversion check, so it is accepted for every value type.
        if (parameter.Value.Length > 0)
        {
            try
            {
                // The conversion and the decoding below both run inside the try block. Any
                // exception from either, such as a byte array too short for BitConverter, becomes
                // a single Value format error instead of failing the request.
                byte[] value = ParameterValueConverter.ConvertToByteArray(parameter.Value, parameter.ValueType);
                // Decoding the bytes back as the declared type checks that they fit, and the
                // decoded results are discarded. Value types without a case here are checked only
                // by the conversion.
                switch (parameter.ValueType)
                {
                    case ProfileParameterValueType.Int:
                        _ = BitConverter.ToInt32(value);
                        break;
                    case ProfileParameterValueType.Long:
                        _ = BitConverter.ToInt64(value);
                        break;
                    case ProfileParameterValueType.Double:
                        _ = BitConverter.ToDouble(value);
                        break;
                    case ProfileParameterValueType.String:
                        _ = System.Text.Encoding.UTF8.GetString(value);
                        break;
                }
            }
            catch (Exception)
            {
                result.AddModelError("Value", Welletec.Resources.ValueHasIncorrectFormat);
            }
        }
        return result;
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Returns true when the value is allowed by the configured rule for this object kind and
    /// property. The type rule's text is first looked up as a key in the global rules. If it is
    /// found there, that global regular expression is used; otherwise the type rule's text is
    /// itself the pattern. For example, if a type table maps a property to "digits" and the global
    /// table maps "digits" to "^[0-9]*$", that pattern is applied. If "digits" is missing from the
    /// global table, the literal "digits" is used as the pattern.
    /// </summary>
    private bool ValidateValue(string value, string typeName, string propertyName)
    {
        Dictionary<string, string> globalRules = _ServerConfig.Security.ValidationRules.Global;
        // An unknown kind falls through to an empty table, which allows every value. The three
        // product component kinds share one table.
        IReadOnlyDictionary<string, string> typeRules = typeName switch
        {
            "attribute" => _ServerConfig.Security.ValidationRules.Attribute,
            "role" => _ServerConfig.Security.ValidationRules.Role,
            "user" => _ServerConfig.Security.ValidationRules.User,
            "unit" => _ServerConfig.Security.ValidationRules.Unit,
            "post" => _ServerConfig.Security.ValidationRules.Post,
            "product" => _ServerConfig.Security.ValidationRules.Product,
            "productWebServer" => _ServerConfig.Security.ValidationRules.ProductComponent,
            "productDatabase" => _ServerConfig.Security.ValidationRules.ProductComponent,
            "productAppServer" => _ServerConfig.Security.ValidationRules.ProductComponent,
            "productsKit" => _ServerConfig.Security.ValidationRules.ProductsKit,
            _ => new Dictionary<string, string>()
        };

        // A missing or empty rule means the property has no restriction.
        if (!typeRules.TryGetValue(propertyName, out string? expressionKey) || string.IsNullOrEmpty(expressionKey))
            return true;
        if (globalRules.TryGetValue(expressionKey, out string? regexExpression))
        {
            // A global entry that is present but empty also turns the check off, rather than
            // falling back to using the key as a pattern.
            if (string.IsNullOrEmpty(regexExpression))
                return true;
            expressionKey = regexExpression;
        }
        try
        {
            // Regex.IsMatch succeeds when the pattern matches anywhere in the value, so only an
            // anchored pattern constrains the whole string.
            return System.Text.RegularExpressions.Regex.IsMatch(value, expressionKey);
        }
        catch (Exception)
        {
            // A pattern that does not parse, or a match that throws, counts as a failure, so a
            // broken rule rejects every value it is applied to.
            return false;
        }
    }

    #endregion
}
