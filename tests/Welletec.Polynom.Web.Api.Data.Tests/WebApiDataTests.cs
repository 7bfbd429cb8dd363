using System.Globalization;
using System.Net;
using System.Text.Json;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Requests.Concept;
using Welletec.Polynom.Web.Api.Data.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Requests.MeasureUnit;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Xunit;

namespace Welletec.Polynom.Web.Api.Data.Tests;

public class WebApiDataTests
{
    [Fact]
    public void Localization_PicksTheCulturesText_AndFallsBackToTheNeutralOne()
    {
        var en = ErrorStrings.ResourceManager.GetString(nameof(ErrorStrings.ElementNotFound), new CultureInfo("en"));
        var ru = ErrorStrings.ResourceManager.GetString(nameof(ErrorStrings.ElementNotFound), new CultureInfo("ru"));
        Assert.Equal("Element not found", en);
        Assert.Equal("Элемент не найден", ru);
        // A key the English file lacks falls back to the neutral text.
        Assert.Equal(
            ErrorStrings.ResourceManager.GetString(nameof(ErrorStrings.AccessDeniedComplexCodDirectory), CultureInfo.InvariantCulture),
            ErrorStrings.ResourceManager.GetString(nameof(ErrorStrings.AccessDeniedComplexCodDirectory), new CultureInfo("en")));
    }

    [Fact]
    public void Exceptions_CarryTheApiStatusCodeAndLocalizedText()
    {
        var previous = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("en");
        try
        {
            var unauthorized = new UnauthorizedException();
            Assert.Equal(HttpStatusCode.Unauthorized, unauthorized.Status);
            Assert.Equal(ErrorCodes.Unauthorized, unauthorized.Code);
            Assert.Equal("User is not authorized", unauthorized.Message);

            var notFound = DataNotFoundException.Element();
            Assert.Equal(ErrorCodes.NotFound, notFound.Code);
            Assert.Equal("Element not found", notFound.Message);

            var wrongType = new InvalidObjectTypeException(IdentifiableObjectType.Element);
            Assert.Equal(ErrorCodes.InvalidObjectType, wrongType.Code);
            Assert.Equal("Invalid object type: Element", wrongType.Message);
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }

    [Fact]
    public void ConceptRequest_ReadsABareIdAsAConceptAndAnObjectWithItsType()
    {
        var request = JsonSerializer.Deserialize<AddAppointedConceptRequest>(
            "{\"objectId\":5,\"typeId\":57,\"concept\":12,\"conceptAppointer\":{\"objectId\":7,\"typeId\":4}}",
            new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        Assert.Equal((12, IdentifiableObjectType.Concept), (request.Concept.ObjectId, request.Concept.TypeId));
        Assert.Equal((7, IdentifiableObjectType.Element), (request.ConceptAppointer.ObjectId, request.ConceptAppointer.TypeId));
        Assert.Equal(5, request.ObjectId);

        var inheritable = JsonSerializer.Deserialize<SetInheritableConceptRequest>(
            "{\"appointedConcept\":12,\"isInheritable\":true}", new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        Assert.Equal((12, IdentifiableObjectType.Concept), (inheritable.AppointedConcept.ObjectId, inheritable.AppointedConcept.TypeId));
    }

    [Fact]
    public void UpdateRequest_WithoutAName_LeavesTheNameUnsent()
    {
        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
        Assert.False(JsonSerializer.Deserialize<UpdateElementRequest>("{\"objectId\":5}", options)!.Name.HasValue);
        Assert.False(JsonSerializer.Deserialize<UpdateDocumentRequest>("{\"objectId\":5}", options)!.Name.HasValue);
        Assert.False(JsonSerializer.Deserialize<UpdateMeasureUnitRequest>("{\"objectId\":5}", options)!.Name.HasValue);
        Assert.Equal("New", JsonSerializer.Deserialize<UpdateElementRequest>("{\"objectId\":5,\"name\":\"New\"}", options)!.Name.Value);
    }
}
