namespace Welletec.Reports;

/// <summary>
/// An argument of an OCL expression: a nested <see cref="OclExpression"/>, an <see cref="OclReference"/> or an <see cref="OclString"/>.
/// </summary>
public interface IOclElement
{
}
