/*
 * Adds no members: it tags the shared PropertyDefinition base as a date-time definition through
 * IDateTimePropertyDefinition.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

public class DateTimePropertyDefinition : PropertyDefinition, IDateTimePropertyDefinition
{ }
