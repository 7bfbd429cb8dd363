/*
 * Supplies the colour scheme for the console sink that SerilogFactory adds when console output is
 * requested.
 */
using System;
using System.Collections.Generic;
using Serilog.Sinks.SystemConsole.Themes;

namespace Welletec.Polynom.Tools.Log
{
    public class SerilogThemes
    {
        /// <summary>
        /// Returns a new theme on each call. Level colours are red for fatal and error, yellow for
        /// warning, blue for information, dark cyan for debug and gray for verbose.
        /// </summary>
        public static SystemConsoleTheme Theme()
        {
            // Rendered values are coloured too: strings dark green, numbers and null red, and
            // booleans blue. Property names, scalars and secondary text stay gray.
            return new SystemConsoleTheme(new Dictionary<ConsoleThemeStyle, SystemConsoleThemeStyle>
            {
                [ConsoleThemeStyle.LevelFatal] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.Red },
                [ConsoleThemeStyle.LevelError] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.Red },
                [ConsoleThemeStyle.LevelDebug] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.DarkCyan },
                [ConsoleThemeStyle.LevelWarning] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.Yellow },
                [ConsoleThemeStyle.LevelVerbose] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.Gray },
                [ConsoleThemeStyle.LevelInformation] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.Blue},
                [ConsoleThemeStyle.Name] = new SystemConsoleThemeStyle {Foreground = ConsoleColor.Gray},
                [ConsoleThemeStyle.String] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.DarkGreen},
                [ConsoleThemeStyle.Number] = new SystemConsoleThemeStyle { Foreground = ConsoleColor.Red },
                [ConsoleThemeStyle.Boolean] = new SystemConsoleThemeStyle {  Foreground = ConsoleColor.Blue},
                [ConsoleThemeStyle.SecondaryText] = new SystemConsoleThemeStyle {  Foreground = ConsoleColor.Gray},
                [ConsoleThemeStyle.Null] = new SystemConsoleThemeStyle {  Foreground = ConsoleColor.Red},
                [ConsoleThemeStyle.Scalar] = new SystemConsoleThemeStyle {  Foreground = ConsoleColor.Gray}
            });
        }
    }
}
