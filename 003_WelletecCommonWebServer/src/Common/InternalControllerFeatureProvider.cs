// Controller discovery of the server: its controllers are internal classes too.
using System.Reflection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;

namespace Welletec.Common.Web.Providers;

public class InternalControllerFeatureProvider : ControllerFeatureProvider
{
    protected override bool IsController(TypeInfo typeInfo)
        => typeInfo.IsClass && !typeInfo.IsAbstract && !typeInfo.ContainsGenericParameters
           && !typeInfo.IsDefined(typeof(NonControllerAttribute))
           && (typeInfo.Name.EndsWith("Controller", StringComparison.OrdinalIgnoreCase) || typeInfo.IsDefined(typeof(ControllerAttribute)))
           && typeof(ControllerBase).IsAssignableFrom(typeInfo);
}
