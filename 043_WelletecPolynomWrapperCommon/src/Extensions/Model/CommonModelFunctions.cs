namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Welletec.Polynom.Common.Cache;
    using Welletec.Polynom.Engine.Common.Identificable;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Common.Interfaces;

    /// <summary>
    /// Общие функции работы с моделью.
    /// </summary>
    public static class CommonModelFunctions
    {
        /// <summary>
        /// Cache key pairing a type with a property name for the reflection lookup below.
        /// </summary>
        private readonly struct TypeProperty: IEquatable<TypeProperty>
        {
            public readonly Type Type;
            public readonly string PropertyName;

            public TypeProperty(Type type, string propertyName)
            {
                Type = type;
                PropertyName = propertyName;
            }

            public bool Equals(TypeProperty other)
            {
                return Type == other.Type && PropertyName == other.PropertyName;
            }

            public override bool Equals(object obj)
            {
                if (obj is TypeProperty typeProperty)
                    return Equals(typeProperty);

                return false;
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Combines both hashes with multiplier 397; unchecked lets the product wrap
                    // instead of throwing on overflow. Null parts hash as 0.
                    return ((Type != null ? Type.GetHashCode() : 0) * 397) ^ (PropertyName != null ? PropertyName.GetHashCode() : 0);
                }
            }
        }

        /// <summary>
        /// Shared by all callers; every access goes through the lock in GetProperties because
        /// Dictionary is not thread-safe.
        /// </summary>
        private static readonly Dictionary<TypeProperty, IEnumerable<PropertyInfo>> TypesDictionary =
            new Dictionary<TypeProperty, IEnumerable<PropertyInfo>>();
        /// <summary>
        /// Получить модельный объект с указанным идентификатором, если он есть в кэше
        /// </summary>
        /// <typeparam name="TModel">Тип искомого модельного объекта</typeparam>
        /// <param name="data">Объект, идентифицирующий искомый модельный объект</param>
        /// <param name="cache">Кэш объектов</param>
        /// <returns>Модельный объект</returns>
        public static TModel Get<TModel>(IObjectIdentifier data,
            IObjectCache<CoreObjectIdentifier, IModelObject> cache) where TModel : IModelObject
        {
            if (data == null)
            {
                return default(TModel);
            }

            // A miss returns default, which is null for the interface types used here, so callers
            // fall through to Add.
            if (!cache.TryGet(data.Identifier, out var modelObject))
            {
                return default(TModel);
            }

            // A disconnected record must not be handed out again; the entry is removed and the
            // miss reported.
            if (modelObject?.Data != null && modelObject.Data.IsDisconnected)
            {
                cache.Remove(modelObject.Data.Identifier, false);
                return default(TModel);
            }

            // Throws InvalidCastException if a different model type is cached under the same
            // identifier.
            return (TModel) modelObject;
        }

        /// <summary>
        /// Добавить модельный объект в кэш
        /// </summary>
        /// <typeparam name="TModel">Тип модельного объекта</typeparam>
        /// <typeparam name="TData">Тип объекта данных (обёртывается модельный объект)</typeparam>
        /// <param name="data">Объект данных</param>
        /// <param name="creationFunc">Метод, создающий модельный объект</param>
        /// <param name="cache">Кэш объектов</param>
        /// <returns>Созданный и помещённый в кэш модельный объект</returns>
        public static TModel Add<TModel, TData>(TData data, Func<TModel> creationFunc,
            IObjectCache<CoreObjectIdentifier, IModelObject> cache)
            where TModel : IModelObject where TData : ICoreObject
        {
            if (data == null)
            {
                return default(TModel);
            }

            // The wrapper is created outside any lock, so two concurrent misses may each build
            // one; the cache Set result decides which instance is returned.
            var modelObject = creationFunc.Invoke();

            // Returns what the cache stores, which need not be the object just created.
            return (TModel) cache.Set(data.Identifier, modelObject);
        }

        /// <summary>
        /// Возвращает все свойства для указанного имени из указанного типа (или его родителей)
        /// </summary>
        /// <param name="type">Тип</param>
        /// <param name="propertyName">Имя свойства</param>
        /// <returns>Полученный список свойств</returns>
        public static IEnumerable<PropertyInfo> GetProperties(Type type, string propertyName)
        {
            // Lookup and insertion happen under one lock, so a key is computed and added only
            // once; without it concurrent Add calls could throw on a duplicate key.
            lock (TypesDictionary)
            {
                var key = new TypeProperty(type, propertyName);
                if (TypesDictionary.TryGetValue(key, out var result))
                {
                    return result;
                }

                var list = new List<PropertyInfo>();
                // Walks up the inheritance chain collecting public instance properties declared at
                // each level, so a property hidden with new appears once per declaring type, most
                // derived first.
                for (Type currentType = type; currentType != null; currentType = currentType.BaseType)
                {
                    foreach (var variable in currentType.GetProperties(BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public))
                    {
                        if (variable.Name == propertyName)
                        {
                            list.Add(variable);
                        }
                    }
                }

                // Empty results are cached as well, so a missing property is not searched for
                // again.
                TypesDictionary.Add(key,list);
                return list;
            }
        }
    }
}
