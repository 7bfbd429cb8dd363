using FluentValidation;
using Microsoft.Extensions.Logging.Abstractions;
using Welletec.Polynom.Web.Api.Data.Requests.Element;
using Welletec.Polynom.Web.Api.Models.Viewpoint;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Element;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Validation.Viewpoint;
using Xunit;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Tests;

public class ValidatorNullReferenceTests
{
    /// <summary>
    /// A request body without its nested identifiers (e.g. "{}") is refused with validation errors: no validator of
    /// the data source throws while reading through the missing reference.
    /// </summary>
    [Fact]
    public void Requests_without_their_identifiers_get_validation_errors_not_exceptions()
    {
        var thrown = new List<string>();
        foreach (var type in typeof(StaticFilesCleanService).Assembly.GetTypes())
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition || type.GetConstructor(Type.EmptyTypes) == null)
                continue;
            var validated = type.BaseType is { IsGenericType: true } b && b.GetGenericTypeDefinition() == typeof(AbstractValidator<>)
                ? b.GetGenericArguments()[0] : null;
            if (validated == null || validated.IsAbstract || validated.GetConstructor(Type.EmptyTypes) == null)
                continue;
            var validator = (IValidator)Activator.CreateInstance(type)!;
            try
            {
                validator.Validate(new ValidationContext<object>(Activator.CreateInstance(validated)!));
            }
            catch (NullReferenceException)
            {
                thrown.Add(type.Name);
            }
        }
        Assert.Equal("", string.Join(", ", thrown));

        var link = new LinkViewpointsRequestValidator().Validate(new LinkViewpointsRequest { Viewpoints = [], Element = null! });
        Assert.Contains(link.Errors, e => e.PropertyName == "Element");
        var create = new CreateElementRequestValidator().Validate(new CreateElementRequest { ParentGroup = null, Name = "n" });
        Assert.Contains(create.Errors, e => e.PropertyName == "ParentGroup");
    }
}

public class StaticFilesCleanServiceTests
{
    /// <summary>
    /// A files folder that can't be read (here: missing) doesn't end the cleaning service, which a host takes for a
    /// failed service.
    /// </summary>
    [Fact]
    public async Task A_missing_files_folder_does_not_end_the_service()
    {
        var dataPath = Welletec.Polynom.Common.Environment.DataPath;
        StaticFilesCleanService service;
        try
        {
            Welletec.Polynom.Common.Environment.DataPath = Path.Combine(Path.GetTempPath(), "welletec_nofiles_" + Guid.NewGuid().ToString("N"));
            service = new StaticFilesCleanService(NullLogger<StaticFilesCleanService>.Instance);
        }
        finally
        {
            Welletec.Polynom.Common.Environment.DataPath = dataPath;
        }

        await service.StartAsync(CancellationToken.None);
        // The first scan runs at once (on a pool thread); then the service waits an hour.
        await Task.WhenAny(service.ExecuteTask!, Task.Delay(TimeSpan.FromSeconds(3)));
        Assert.False(service.ExecuteTask!.IsCompleted);
        await service.StopAsync(CancellationToken.None);
    }
}
