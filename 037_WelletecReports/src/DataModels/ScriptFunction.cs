/*
 * Describes a script function by its name, return type, typed arguments, body and group, and flags
 * whether it is a system function.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Reports.DataModels
{
    internal class ScriptFunction
    {
        public ScriptFunction()
        {
            Name = string.Empty;
            ReturnType = string.Empty;
            Body = string.Empty;
            ReturnType = string.Empty;
            GroupName = string.Empty;
            // Each instance gets a new Guid, so two default-built functions never share an Id
            // unless one is assigned.
            Id = Guid.NewGuid();
            Arguments = [];
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ReturnType { get; set; }
        public List<Tuple<string, string>> Arguments { get; set; }   // Item1 - Type, Item2 - Name
        public string Body { get; set; }   // Актуально только для пользовательских скриптов
        public bool IsSystem { get; set; }
        public string GroupName { get; set; }
    }
}
