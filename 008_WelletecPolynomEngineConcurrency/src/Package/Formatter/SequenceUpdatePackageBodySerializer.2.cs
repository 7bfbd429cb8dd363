namespace Welletec.Polynom.Engine.Concurrency.Package.Formatter
{
}
