using FluentValidation;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Data;
using Welletec.Polynom.Web.Api.Data.Requests.Login;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Identity.Validation;
using Welletec.Polynom.Web.Api.Models.PropertyOwner;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Data;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.PropertyOwner;
using Welletec.Polynom.Web.Localization.Resources;
using Xunit;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Tests;

public class ValidationTests
{
    [Fact]
    public void SignIn_without_storage_fails_with_the_validators_message()
    {
        var validator = new SignInRequestValidation(new FakeHttpContext());

        var error = Assert.Throws<ArgumentException>(() =>
            validator.ValidateAndThrowArgumentException(new SignInRequest { StorageId = " ", Login = "u", Password = "p" }));
        Assert.Contains(ErrorStrings.StorageIdCannotBeEmpty, error.Message);

        // Without an access token the login and password are required.
        var noLogin = Assert.Throws<ArgumentException>(() =>
            validator.ValidateAndThrowArgumentException(new SignInRequest { StorageId = Guid.NewGuid().ToString("N"), Password = "p" }));
        Assert.Contains(ErrorStrings.LoginCannotBeEmpty, noLogin.Message);

        validator.ValidateAndThrowArgumentException(new SignInRequest { StorageId = Guid.NewGuid().ToString("N"), Login = "u", Password = "p" });
    }

    [Fact]
    public void Data_source_validators_check_owners_and_items()
    {
        var linked = new SetLinkedPropertyValuesRequestValidator();
        var bad = new SetLinkedPropertyValuesRequest
        {
            PropertyOwner = IdentifiableObject.Create(0, IdentifiableObjectType.Element),
            Properties = [new LinkedPropertyValueItem { LinkedProperty = null! }]
        };
        var result = linked.Validate(bad);
        Assert.Contains(result.Errors, e => e.PropertyName == "PropertyOwner.ObjectId");
        Assert.Contains(result.Errors, e => e.PropertyName.StartsWith("Properties[0].LinkedProperty"));

        var good = new SetLinkedPropertyValuesRequest
        {
            PropertyOwner = IdentifiableObject.Create(5, IdentifiableObjectType.Element),
            Properties = [new LinkedPropertyValueItem { LinkedProperty = IdentifiableObject.Create(7, IdentifiableObjectType.Element) }]
        };
        Assert.True(linked.Validate(good).IsValid);

        var duplicates = new DuplicatesJoinRequestValidator().Validate(new JoinDuplicatesRequest { Documents = null! });
        Assert.Contains(duplicates.Errors, e => e.PropertyName == "Documents");
    }
}
