/*
 * Defines the console color scheme for the Serilog console sink. Each level and each kind of
 * rendered value gets a foreground color, and no background colors are set.
 */
using Serilog.Sinks.SystemConsole.Themes;
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Tools.Log
{
    public class SerilogThemes
    {
        public static SystemConsoleTheme Theme()
        {
            // A new theme object is built on every call. Fatal and Error are both red, so they
            // differ only by the level text, and numbers and null values are red too. Information
            // and booleans share blue. Styles not listed, such as plain text, are written without
            // changing the console's colors.
            return new SystemConsoleTheme(
                new Dictionary<ConsoleThemeStyle, SystemConsoleThemeStyle>
                {
                    [ConsoleThemeStyle.LevelFatal] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Red,
                    },
                    [ConsoleThemeStyle.LevelError] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Red,
                    },
                    [ConsoleThemeStyle.LevelDebug] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.DarkCyan,
                    },
                    [ConsoleThemeStyle.LevelWarning] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Yellow,
                    },
                    [ConsoleThemeStyle.LevelVerbose] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Gray,
                    },
                    [ConsoleThemeStyle.LevelInformation] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Blue,
                    },
                    [ConsoleThemeStyle.Name] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Gray,
                    },
                    [ConsoleThemeStyle.String] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.DarkGreen,
                    },
                    [ConsoleThemeStyle.Number] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Red,
                    },
                    [ConsoleThemeStyle.Boolean] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Blue,
                    },
                    [ConsoleThemeStyle.SecondaryText] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Gray,
                    },
                    [ConsoleThemeStyle.Null] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Red,
                    },
                    [ConsoleThemeStyle.Scalar] = new SystemConsoleThemeStyle
                    {
                        Foreground = ConsoleColor.Gray,
                    },
                });
        }
    }
}
