using System.Text.RegularExpressions;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.Properties;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Методы для работы с ресурсными файлами
    /// </summary>
    public static class ResourceService
    {
        /// <summary>
        /// Извлечение текста SQL-скрипта из ресурсного файла
        /// (только в том случае, если он объявлен как ресурс)
        /// При объявлении у скрипта должны быть:
        ///  Действие сборки - Внедренный ресурс
        ///  Копировать в выходной каталог - Не копировать
        /// </summary>
        /// <param name="script"></param>    
        public static string GetScript(string script)
        {          
            // The lookup goes through the resources behind the generated SQLResources class. The
            // script must be a resource key, not a file path.
            var manager = new System.Resources.ResourceManager(typeof(SQLResources).FullName, typeof(SQLResources).Assembly);
            var resource = manager.GetObject(script);
            if (resource is null)
                throw new FileNotFoundException("Ресурс не найден: " + script);
            // Depending on how a resource was added, it comes back as a string, a byte array or a
            // stream, and each form is read as text.
            if (resource is string scriptText) 
                return scriptText;
            if (resource is byte[] scriptBytes)
            {
                using var s1 = new MemoryStream(scriptBytes);
                using var s2 = new StreamReader(s1);
                var scriptText2 = s2.ReadToEnd();
                // A script that reads as empty is reported as lost rather than returned.
                if (scriptText2.Empty())
                    throw new FileNotFoundException($"Содержимое файла ресурса {script} потеряно!");
                return scriptText2;
            }
            if(resource is Stream scriptStream)
            {
                using var r = new StreamReader(scriptStream);
                var scriptText3 = r.ReadToEnd();
                if (scriptText3.Empty())
                    throw new FileNotFoundException($"Содержимое файла ресурса {script} потеряно!");
                return scriptText3;
            }            
            throw new FileNotFoundException($"Неправильный тип ресурса " + script);
        }

        /// <summary>
        /// Выборка списка имеющихся скриптов по шаблону
        /// </summary>
        /// <param name="regexPattern">Регулярный шаблон</param>
        public static List<string> GetScripts(string regexPattern)
        {
            Regex regex = new Regex(regexPattern);
            List<string> names = new List<string>();
            var manager = new System.Resources.ResourceManager(typeof(SQLResources).FullName, typeof(SQLResources).Assembly);
            // Keys are taken from the invariant-culture set, which is created if not yet loaded.
            System.Resources.ResourceSet resourceSet = manager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true);
            
            var enumerator = resourceSet.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var key = (string)enumerator.Key;
                // The match is not anchored, so the pattern can hit any part of a key unless it
                // uses ^ and $. The names keep the resource set's enumeration order.
                if (regex.IsMatch(key))
                {
                    names.Add(key);                    
                }
            }

            return names;
        }
    }
}
