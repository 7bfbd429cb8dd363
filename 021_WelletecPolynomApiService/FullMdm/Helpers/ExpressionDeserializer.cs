using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Objects;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Api.Service.Query;

namespace Welletec.Polynom.Wrapper.FullMdm.Helpers
{
    /// <summary>
    /// Reads a query a client sent as XML into an expression over the session's objects. Each
    /// element is one node: Lambda (Parameters, Body), Parameter (Name, Type), Constant (Type and
    /// the value as text, or Identifier of a session object), Member (Name; the object as child,
    /// or Type for a static member), Call (Method, Type or an Object child, GenericArguments,
    /// Arguments), Unary and Binary (NodeType, Type). Type names are resolved by
    /// <see cref="SrvTypeResolver"/>, which shows API types as the server's types.
    /// </summary>
    internal sealed class ExpressionDeserializer
    {
        private readonly ObjectManager _objectManager;
        private readonly SrvTypeResolver _typeResolver = new();

        public ExpressionDeserializer(ObjectManager objectManager)
        {
            _objectManager = objectManager;
        }

        public Expression Deserialize(XElement element) => Read(element, new Dictionary<string, ParameterExpression>());

        private Expression Read(XElement element, Dictionary<string, ParameterExpression> parameters)
        {
            switch (element.Name.LocalName)
            {
                case "Lambda":
                {
                    var declared = element.Element("Parameters")?.Elements()
                        .Select(p => Expression.Parameter(GetType(p), (string?)p.Attribute("Name"))).ToList() ?? new List<ParameterExpression>();
                    foreach (var parameter in declared)
                        parameters[parameter.Name!] = parameter;
                    return Expression.Lambda(Read(element.Element("Body")!.Elements().Single(), parameters), declared);
                }
                case "Parameter":
                    return parameters[(string)element.Attribute("Name")!];
                case "Constant":
                    return ReadConstant(element);
                case "Member":
                {
                    var instance = element.Elements().Select(e => Read(e, parameters)).SingleOrDefault();
                    var type = instance?.Type ?? GetType(element);
                    var member = type.GetMember((string)element.Attribute("Name")!, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                                     .FirstOrDefault() ?? type.GetInterfaces().SelectMany(i => i.GetMember((string)element.Attribute("Name")!)).First();
                    return Expression.MakeMemberAccess(instance, member);
                }
                case "Call":
                {
                    var instance = element.Element("Object")?.Elements().Select(e => Read(e, parameters)).Single();
                    var arguments = element.Element("Arguments")?.Elements().Select(e => Read(e, parameters)).ToList() ?? new List<Expression>();
                    var genericArguments = element.Element("GenericArguments")?.Elements().Select(GetType).ToArray() ?? Type.EmptyTypes;
                    var declaringType = instance?.Type ?? GetType(element);
                    var method = _typeResolver.GetMethod(declaringType, (string)element.Attribute("Method")!,
                        arguments.Select(a => a.Type).ToArray(), genericArguments);
                    return Expression.Call(instance, method, arguments.Select((a, i) => Fit(a, method.GetParameters()[i].ParameterType)));
                }
                case "Unary":
                {
                    var nodeType = Enum.Parse<ExpressionType>((string)element.Attribute("NodeType")!);
                    var operand = Read(element.Elements().Single(), parameters);
                    return Expression.MakeUnary(nodeType, operand, element.Attribute("Type") != null ? GetType(element) : operand.Type);
                }
                case "Binary":
                {
                    var nodeType = Enum.Parse<ExpressionType>((string)element.Attribute("NodeType")!);
                    var operands = element.Elements().Select(e => Read(e, parameters)).ToList();
                    return Expression.MakeBinary(nodeType, operands[0], operands[1]);
                }
                default:
                    throw new NotSupportedException($"Query node {element.Name.LocalName} is not supported.");
            }
        }

        /// <summary>
        /// Quotes a lambda passed where a queryable method takes an expression.
        /// </summary>
        private static Expression Fit(Expression argument, Type parameterType) =>
            argument is LambdaExpression && typeof(LambdaExpression).IsAssignableFrom(parameterType) == false &&
            parameterType.IsGenericType && parameterType.GetGenericTypeDefinition() == typeof(Expression<>)
                ? Expression.Quote(argument)
                : argument;

        private Expression ReadConstant(XElement element)
        {
            var identifier = (string?)element.Attribute("Identifier");
            if (identifier != null)
            {
                // A session object: the model object or collection the client's object stands for.
                var objectImpl = _objectManager.GetObjectImpl<IEntityImpl>(ApiObjectIdentifier.Parse(identifier));
                var value = objectImpl is ObjectImpl impl ? impl.InnerObject : objectImpl;
                return Expression.Constant(value, element.Attribute("Type") != null ? GetType(element) : value?.GetType() ?? typeof(object));
            }

            var type = GetType(element);
            if (element.IsEmpty)
                return Expression.Constant(null, type);
            var text = element.Value;
            var valueType = Nullable.GetUnderlyingType(type) ?? type;
            var converted = valueType.IsEnum
                ? Enum.Parse(valueType, text)
                : TypeDescriptor.GetConverter(valueType).ConvertFromInvariantString(text);
            return Expression.Constant(converted, type);
        }

        private Type GetType(XElement element)
        {
            var typeName = (string)element.Attribute("Type")!;
            var genericArguments = element.Element("TypeArguments")?.Elements().Select(GetType).ToList();
            return genericArguments is { Count: > 0 }
                ? _typeResolver.GetType(typeName, genericArguments)
                : _typeResolver.GetType(typeName);
        }
    }
}
