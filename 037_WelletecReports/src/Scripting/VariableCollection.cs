using Welletec.Collections;

namespace Welletec.Reports.Scripting
{
    /// <summary>
    /// Представляет коллекцию переменных окружения скрипта процедур.
    /// </summary>
    public class VariableCollection : ProtectedObservableCollection<Variable>
    {
        #region Public properties
        /// <summary>
        /// Возвращает переменную с указанным названием.
        /// </summary>
        /// <param name="name">Название искомой переменной.</param>
        /// <returns>Найденная переменная, или NULL, если переменная отсутствует.</returns>
        public Variable this[string name] { get => this.FirstOrDefault(item => item.Name == name); }
        #endregion

        #region Public methods
        /// <summary>
        /// Добавляет новую переменную.
        /// </summary>
        /// <param name="name">Название переменной.</param>
        /// <returns>Созданная переменная.</returns>
        /// <exception cref="DuplicatedItemException">Переменная с таким названием уже была добавлена.</exception>
        public Variable Add(string name)
        {
            // Names are compared case-sensitively, so names that differ only in case are both
            // accepted.
            if (this.Contains(name))
                throw new DuplicatedItemException();

            var variable = new Variable(name);
            this.Add(variable);
            return variable;
        }

        /// <summary>
        /// Определяет вхождение указанного названия в коллекцию.
        /// </summary>
        /// <param name="name">Название искомой переменной.</param>
        /// <returns>Результат проверки.</returns>
        public bool Contains(string name) => this.FirstOrDefault(item => item.Name == name) != null;

        /// <summary>
        /// Удаляет переменную.
        /// </summary>
        /// <param name="item">Удаляемая переменная.</param>
        /// <returns>Результат удаления.</returns>
        public bool Remove(Variable item)
        {
            // Null returns false instead of being passed on to the base collection.
            if (item == null) return false;
            return base.Remove(item);
        }
        #endregion
    }
}
