using System;

namespace Welletec.Reports
{
    /// <summary>
    /// Проверяет состояние объекта, указанный при создании.
    /// </summary>
    internal static class AvailabilityChecker
    {
        /// <summary>
        /// Проверяет состояние указанного элемента.
        /// </summary>
        /// <param name="doc">Документ, признак удалённости которого проверяется.</param>
        /// <exception cref="ArgumentNullException">Будет выдано, если doc == null.</exception>
        /// <exception cref="ElementDestroyedException">Будет выдано, если doc.State == <see cref="StatefulElementState.Destroyed"/> (присвоено при вызове метода <see cref="Document.Close()"/>).</exception>
        public static void Check(Document doc)
        {
            // The null check runs first, so a null document always gives ArgumentNullException
            // rather than a state error.
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            // Only the Destroyed state fails; every other state passes.
            if (doc.State == StatefulElementState.Destroyed)
            {
                throw new ElementDestroyedException();
            }
        }

        /// <summary>
        /// Проверяет состояние указанного элемента.
        /// </summary>
        /// <param name="doc">Документ, признак удалённости которого проверяется.</param>
        /// <returns>Признак того, что состояние документа не является удалённым.</returns>
        /// <exception cref="ArgumentNullException">Будет выдано, если doc == null.</exception>
        public static bool TryCheck(Document doc)
        {
            // TryCheck still throws for null; only the destroyed state is reported as false.
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            return doc.State != StatefulElementState.Destroyed;
        }

        /// <summary>
        /// Проверяет состояние указанного элемента в указанном документе.
        /// </summary>
        /// <param name="element">Элемент документа, признак удалённости которого проверяется.</param>
        /// <param name="doc">Документ, содержащий статус удалённости <paramref name="element"/>.</param>
        /// <exception cref="ArgumentNullException">Будет выдано, если <paramref name="element"/> == null или <paramref name="doc"/> == null.</exception>
        /// <exception cref="ElementDestroyedException">Будет выдано, если <paramref name="element"/>.State == <see cref="StatefulElementState.Destroyed"/> (присвоено при вызове метода <see cref="Document.Close()"/>).</exception>
        public static void Check(StatefulElement element, Document doc)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // doc is required but not inspected; the outcome depends solely on element.State.
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            if (element.State == StatefulElementState.Destroyed)
            {
                throw new ElementDestroyedException();
            }
        }

        /// <summary>
        /// Проверяет состояние указанного элемента в указанном документе.
        /// </summary>
        /// <param name="element">Элемент документа, признак удалённости которого проверяется.</param>
        /// <param name="doc">Документ, содержащий статус удалённости <paramref name="element"/>.</param>
        /// <returns>Признак того, что состояние документа не является удалённым.</returns>
        /// <exception cref="ArgumentNullException">Будет выдано, если <paramref name="element"/> == null или <paramref name="doc"/> == null.</exception>
        public static bool TryCheck(StatefulElement element, Document doc)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // As in Check, doc is only null-checked, and its own state does not affect the result.
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            return element.State != StatefulElementState.Destroyed;
        }

        /// <summary>
        /// Проверяет состояние указанного элемента.
        /// </summary>
        /// <param name="element">Элемент, признак удалённости которого проверяется.</param>
        /// <exception cref="ArgumentNullException">Будет выдано, если <paramref name="element"/> == null.</exception>
        /// <exception cref="ElementDestroyedException">Будет выдано, если element.State == <see cref="StatefulElementState.Destroyed"/> (присвоено при вызове метода <see cref="Document.Close()"/>).</exception>
        public static void Check(StatefulElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // Unlike the two-argument overload, no document is needed to check the element.
            if (element.State == StatefulElementState.Destroyed)
            {
                throw new ElementDestroyedException();
            }
        }

        /// <summary>
        /// Проверяет состояние указанного элемента.
        /// </summary>
        /// <param name="element">Элемент, признак удалённости которого проверяется.</param>
        /// <returns>Признак того, что состояние документа не является удалённым.</returns>
        /// <exception cref="ArgumentNullException">Будет выдано, если <paramref name="element"/> == null.</exception>
        public static bool TryCheck(StatefulElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            // Returns false instead of throwing, so callers can skip destroyed elements without
            // handling exceptions.
            return element.State != StatefulElementState.Destroyed;
        }
    }
}
