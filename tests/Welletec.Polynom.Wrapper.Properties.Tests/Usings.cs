global using Welletec.Polynom.Engine;
global using Welletec.Polynom.Tools.Extensions;
