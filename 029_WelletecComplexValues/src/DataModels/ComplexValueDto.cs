/*
 * Empty abstract record that serves as the shared base type of the value DTO records.
 */
namespace Welletec.ComplexValues.DataModels;

public abstract record ComplexValueDto
{
}
