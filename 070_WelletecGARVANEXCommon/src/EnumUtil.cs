using System.ComponentModel;

namespace Welletec.GARVANEX.Common
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum => Enum.GetValues<T>();

        /// <summary>The Description attribute of the value, else its name.</summary>
        public static string GetEnumDescription(Enum value) => value.GetDescription();

        /// <summary>Short name of a command type, as ConsoleCommandTypeShortInfo describes it; "??" for none.</summary>
        public static string GetCommandTypeName(ConsoleCommandType? type)
            => type == null ? "??" : ((ConsoleCommandTypeShortInfo)type.Value).ToName();
    }
}
