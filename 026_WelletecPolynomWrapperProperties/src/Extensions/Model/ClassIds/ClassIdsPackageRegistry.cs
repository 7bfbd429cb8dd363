/*
 * Registry for objects that carry class ids and unique ids. It exposes the model factory and the
 * common model registry, checks class ids and unique ids against their format rules, and finds or
 * creates unique-id objects either by guid through the base registry lookup or from a data object
 * through the factory.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.Exceptions;
using System;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.ClassIds
{
    public class ClassIdsPackageRegistry : ModelRegistry, IClassIdsPackageRegistry
    {
        public ClassIdsPackageRegistry(IClassIdsPackageFactory modelObjectsFactory, ICoreObjectManager objectManager, ICommonModelRegistry commonModelRegistry) : base(modelObjectsFactory, objectManager)
        {
            ModelObjectsFactory = modelObjectsFactory;
            CommonModelRegistry = commonModelRegistry;
        }

        public IClassIdsPackageFactory ModelObjectsFactory { get; }

        public ICommonModelRegistry CommonModelRegistry { get; }

        /// <summary>
        /// The value must not be null, since Contains is called on it directly. Dots become
        /// underscores, so "A.B" returns "A_B".
        /// </summary>
        public string ValidateClassId(string value)
        {
            if (value.Contains(":"))
            {
                throw new InvalidClassIdValueException(StringResources.ClassIdentifierCannotContainColon);
            }

            return value.Replace('.', '_');
        }

        public string ValidateUniqueId(string value)
        {
            // The message is formatted once with the offending value, so every failed check below
            // throws the same text.
            var message = String.Format(StringResources.ValidateUniqueIdException, value);
            if (String.IsNullOrEmpty(value))
            {
                throw new StandardReferencesException(message);
            }

            // Values longer than 240 characters are rejected before any splitting.
            if (value.Length > 240)
            {
                throw new StandardReferencesException(message);
            }

            // Exactly one colon is allowed: "A:B:guid" splits into three parts and throws, as does
            // a value with no colon.
            var splittedValues = value.Split(':');
            if (splittedValues.Length != 2)
            {
                throw new StandardReferencesException(message);
            }

            if (String.IsNullOrEmpty(splittedValues[0]))
            {
                throw new StandardReferencesException(message);
            }

            // The part after the colon must be a guid in hyphenated "D" form; braces, no hyphens
            // or extra text all fail.
            if (!Guid.TryParseExact(splittedValues[1], "D", out _))
            {
                throw new StandardReferencesException(message);
            }

            // Replacement runs only after all checks pass; the guid part has no dots, so in
            // practice only the class part changes.
            return value.Replace('.', '_');
        }

        public IAbleToHaveUniqueId GetAbleToHaveUniqueId(Guid id)
        {
            // Searches by id among the runtime implementors of the unique-id data proxy interface
            // through the base registry lookup, then casts the result.
            return (IAbleToHaveUniqueId)GetAbleToHaveIdObject(id, IAbleToHaveUniqueIdDataProxy.RunTimeInterface().Implementors);
        }

        public IAbleToHaveUniqueId GetAbleToHaveUniqueId(IAbleToHaveUniqueIdData data)
        {
            // Creates a new model object around the given data through the factory rather than
            // looking one up.
            return (IAbleToHaveUniqueId)ModelObjectsFactory.Create(data);
        }
    }
}
