using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

/// <summary>
/// Matches ISO 13399 code strings of length 14, a 28-character range made of two 14-character
/// codes, or length 19 with '*' wildcards.
/// </summary>
internal static class ComparisonOperationIso13399
{
    /// <summary>
    /// Точность: F, G, H, R, S, T.
    /// </summary>
    private static readonly Dictionary<string, double> AccurancyDictionary = new()
    {
        { "F", 0.001 },
        { "G", 0.01 },
        { "H", 0.1 },
        { "R", 0.001 },
        { "S", 0.001 },
        { "T", 0.01 }
    };

    /// <summary>
    /// Алгоритм работы сравнения ISO по внедряемому шаблону.
    /// </summary>
    /// <param name="str1">Строка справочника.</param>
    /// <param name="str2">Строка объекта из ячейки (значения параметра в справочнике).</param>
    public static bool ISO13399(string str1, string str2)
    {
        const int StartIndex = 0; //начальный индекс строки для получения подстроки
        const int LenghtStr = 14;
        const int LenghtRange = 28;
        const int ConnTypeLenght = 5; //длина подстроки типа соединения

        string str_L = string.Empty; //минимальная строка
        string str_R = string.Empty; //максимальная строка

        // Throws on a null argument; the enum operator catches this and returns false.
        bool str1flag = str1.Length == LenghtStr;
        bool str2flag = str2.Length == LenghtStr;

        #region Случай, когда длина обеих строк == 14
        if (str1flag && str2flag) //когда обе длины строк == 14
        {
            // The first five characters are the connection type and must match exactly before any
            // numbers are compared.
            string connType1 = str1.Substring(StartIndex, ConnTypeLenght);
            string connType2 = str2.Substring(StartIndex, ConnTypeLenght);

            if (connType1.Equals(connType2))
            {
                //получаем все подстроки для дальнейщих сравнений
                double accurn1 = GetAccurancyNum(str1);
                double accurn2 = GetAccurancyNum(str2);
                // Exact double equality of letter factor times four digits, for example "G" with
                // "0120" gives 1.2.
                if (accurn1.Equals(accurn2))
                {
                    string tolSym1 = GetTolerSym(str1);
                    string tolSym2 = GetTolerSym(str2);
                    return TolerSymCompareLenghtStr(tolSym1, tolSym2);
                }
                return false;
            }
            return false;
        }
        #endregion

        #region Случай, когда одна строка имеет длину 14, а другая - 28
        bool str1flagRange = str1.Length == LenghtRange; //28
        bool str2flagRange = str2.Length == LenghtRange; //28

        // Whichever side is 28 long becomes the range and the 14-long side becomes the tested
        // value, so argument order does not matter here.
        if ((str1flagRange && str2flag) || (str2flagRange && str1flag))
        {
            if (str1flagRange)
            {
                str_L = str1;
                str_R = str2;
            }
            else
            {
                str_L = str2;
                str_R = str1;
            }

            string ccws_L = str_L.Substring(StartIndex, LenghtStr); //левая строка мин толеранса
            string ccws_R = str_L.Substring(LenghtStr, LenghtStr); //правая строка макс толеранса
            string connType_L = ccws_L.Substring(StartIndex, ConnTypeLenght); //тип соединения левой строки
            string connType_R = str_R.Substring(StartIndex, ConnTypeLenght); //тип соединения правой строки
            string connType_Rstr = ccws_R.Substring(StartIndex, ConnTypeLenght); //тип соединения правой строки
            // Both range ends and the tested value must share one connection type.
            if (connType_L.Equals(connType_R) && connType_Rstr.Equals(connType_R))
            {
                double accurn_L = GetAccurancyNum(ccws_L); //точность левой строки мин толеранса
                double accurn_S = GetAccurancyNum(str_R); //точность строки из ячейки
                double accurn_R = GetAccurancyNum(ccws_R); //точность правой строки max толеранса
                // The tested accuracy must lie within the inclusive bounds of the two range ends.
                if (accurn_L <= accurn_S && accurn_S <= accurn_R)
                {
                    string tolSym_L = GetTolerSym(ccws_L);
                    string tolSym_S = GetTolerSym(str_R);
                    string tolSym_R = GetTolerSym(ccws_R);
                    return TolerSymCompareLenghtRange(tolSym_L, tolSym_S, tolSym_R);
                }
                return false;
            }
            return false;
        }
        #endregion

        #region Случай, когда длина обеих строк == 19
        const int LenghtStr2 = 19;
        // Length 19 only matches length 19; any other pair of lengths falls through to false.
        if (str1.Length == LenghtStr2 && str2.Length == LenghtStr2)
        {
            if (str1.Equals(str2)) //объекты полностью равны, вычислять не надо
            {
                return true;
            }

            // Copies '*' positions from str1 into str2, then from the result back into str1, so a
            // wildcard on either side masks that position on both.
            str2 = SymReplacer(str1, str2, "*");
            str1 = SymReplacer(str2, str1, "*");
            return str1.Equals(str2);
        }
        #endregion

        return false;
    }

    /// <summary>
    /// Сравнить подстроки при условии LenghtStr == LenghtStr.
    /// </summary>
    /// <param name="tolerSym1">Подстрока точности на 15й позиции 1 строки.</param>
    /// <param name="tolerSym2">Подстрока точности на 15й позиции 2 строки.</param>
    private static bool TolerSymCompareLenghtStr(string tolerSym1, string tolerSym2)
    {
        // "****" on either side is a wildcard and matches any tolerance group.
        if (tolerSym1.Equals("****") || tolerSym2.Equals("****"))
        {
            return true;
        }

        if (tolerSym1.Equals("$$$$") && tolerSym2.Equals("$$$$"))
        {
            return true;
        }

        // Already covered by the wildcard check above, so this branch never changes the result.
        if ((tolerSym1.Equals("$$$$") && tolerSym2.Equals("****")) || (tolerSym1.Equals("****") && tolerSym2.Equals("$$$$")))
        {
            return true;
        }

        // The first two characters must match exactly; only the digits that remain are compared as
        // numbers.
        if (tolerSym1.Substring(0, 2).Equals(tolerSym2.Substring(0, 2)))
        {
            // Keeps only digits, so an all-letter group would leave an empty string and throw on
            // the index below.
            tolerSym1 = DelDigitsOrLetters(tolerSym1, 1).Replace("$", string.Empty);
            tolerSym2 = DelDigitsOrLetters(tolerSym2, 1).Replace("$", string.Empty);

            //если строки начинаются с нуля, то его надо убрать (т.к. например, 09 должно быть больше, чем 089 после удаления нуля)
            //возможен вариант, если строка начинается с пробела(''), то его надо тоже убрать
            if (tolerSym1[0] == '0')
            {
                tolerSym1 = tolerSym1.Substring(1);
            }

            if (tolerSym2[0] == '0')
            {
                tolerSym2 = tolerSym2.Substring(1);
            }

            return StrToDouble(tolerSym1).Equals(StrToDouble(tolerSym2));
        }
        return false;
    }

    /// <summary>
    /// Сравнить подстроки при условии LenghtStr == LenghtRange.
    /// </summary>
    /// <param name="tolerSymCCWS_L">Подстрока точности на 15й позиции левой строки из справочника.</param>
    /// <param name="tolerSymCCMS">Подстрока точности на 15й позиции строки из ячейки.</param>
    /// <param name="tolerSymCCWS_R">Подстрока точности на 15й позиции правой строки из справочника.</param>
    private static bool TolerSymCompareLenghtRange(string tolerSymCCWS_L, string tolerSymCCMS, string tolerSymCCWS_R)
    {
        bool ccws_Lflag = tolerSymCCWS_L.Equals("****");
        bool ccwsflag = tolerSymCCMS.Equals("****");
        bool ccws_Rflag = tolerSymCCWS_R.Equals("****");

        // A wildcard cell value matches any range, and so does a range whose two ends are both
        // wildcards.
        if (ccwsflag || (ccws_Lflag && ccws_Rflag))
        {
            return true;
        }

        bool ccws_Ldollars = tolerSymCCWS_L.Equals("$$$$");
        bool ccwsdollars = tolerSymCCMS.Equals("$$$$");
        bool ccws_Rdollars = tolerSymCCWS_R.Equals("$$$$");

        if (ccws_Ldollars && ccwsdollars && ccws_Rdollars)
        {
            return true;
        }

        // Mixes of '*' and '$' groups with no concrete number to compare are all treated as a
        // match.
        if ((ccws_Lflag && ccwsdollars && ccws_Rdollars) || (ccws_Lflag && ccwsflag && ccws_Rdollars) || (ccws_Ldollars && ccwsflag && ccws_Rdollars) || (ccws_Ldollars && ccwsflag && ccws_Rflag) || (ccws_Ldollars && ccwsdollars && ccws_Rflag))
        {
            return true;
        }

        //вариант, когда в справочнике есть один или несколько ****, а в ячейке - конкретное значение
        if (ccws_Rflag)
        {
            // The first two characters are compared in order; the remaining digits decide only when
            // those two are equal.
            int prefixOrder = string.CompareOrdinal(tolerSymCCWS_L.Substring(0, 2), tolerSymCCMS.Substring(0, 2));
            if (prefixOrder <= 0)
            {
                tolerSymCCWS_L = DelDigitsOrLetters(tolerSymCCWS_L, 1).Replace("$", string.Empty);
                tolerSymCCMS = DelDigitsOrLetters(tolerSymCCMS, 1).Replace("$", string.Empty);
                //если строки начинаются с нуля, то его надо убрать (т.к. например, 09 должно быть больше, чем 089 после удаления нуля)
                //возможен вариант, если строка начинается с пробела(''), то его надо тоже убрать
                if (tolerSymCCWS_L[0] == '0')
                {
                    tolerSymCCWS_L = tolerSymCCWS_L.Substring(1);
                }

                if (tolerSymCCMS[0] == '0')
                {
                    tolerSymCCMS = tolerSymCCMS.Substring(1);
                }

                return prefixOrder < 0 || StrToDouble(tolerSymCCWS_L) <= StrToDouble(tolerSymCCMS);
            }
            return false;
        }

        //вариант, когда в справочнике есть один или несколько ****, а в ячейке - конкретное значение (т.е. наоборот)
        if (ccws_Lflag)
        {
            int prefixOrder = string.CompareOrdinal(tolerSymCCMS.Substring(0, 2), tolerSymCCWS_R.Substring(0, 2));
            if (prefixOrder <= 0)
            {
                tolerSymCCWS_R = DelDigitsOrLetters(tolerSymCCWS_R, 1).Replace("$", string.Empty);
                tolerSymCCMS = DelDigitsOrLetters(tolerSymCCMS, 1).Replace("$", string.Empty);
                //если строки начинаются с нуля, то его надо убрать (т.к. например, 09 должно быть больше, чем 089 после удаления нуля)
                //возможен вариант, если строка начинается с пробела(''), то его надо тоже убрать
                if (tolerSymCCWS_R[0] == '0')
                {
                    tolerSymCCWS_R = tolerSymCCWS_R.Substring(1);
                }

                if (tolerSymCCMS[0] == '0')
                {
                    tolerSymCCMS = tolerSymCCMS.Substring(1);
                }

                return prefixOrder < 0 || StrToDouble(tolerSymCCMS) <= StrToDouble(tolerSymCCWS_R);
            }
            return false;
        }
        //обычный вариант сравнения: 30$$ <= 35H6 <= 36$$
        // The first two characters must lie between those of the ends; the remaining digits decide
        // only against an end whose first two characters are equal.
        int prefixOrder_L = string.CompareOrdinal(tolerSymCCWS_L.Substring(0, 2), tolerSymCCMS.Substring(0, 2));
        int prefixOrder_R = string.CompareOrdinal(tolerSymCCMS.Substring(0, 2), tolerSymCCWS_R.Substring(0, 2));
        if (prefixOrder_L <= 0 && prefixOrder_R <= 0) //сравниваем первые две цифры (а не первый и второй символ)
        {
            tolerSymCCWS_L = DelDigitsOrLetters(tolerSymCCWS_L, 1).Replace("$", string.Empty);
            tolerSymCCMS = DelDigitsOrLetters(tolerSymCCMS, 1).Replace("$", string.Empty);
            tolerSymCCWS_R = DelDigitsOrLetters(tolerSymCCWS_R, 1).Replace("$", string.Empty);
            //если строки начинаются с нуля, то его надо убрать (т.к. например, 09 должно быть больше, чем 089 после удаления нуля)
            //возможен вариант, если строка начинается с пробела(''), то его надо тоже убрать
            if (tolerSymCCWS_L[0] == '0')
            {
                tolerSymCCWS_L = tolerSymCCWS_L.Substring(1);
            }

            if (tolerSymCCMS[0] == '0')
            {
                tolerSymCCMS = tolerSymCCMS.Substring(1);
            }

            if (tolerSymCCWS_R[0] == '0')
            {
                tolerSymCCWS_R = tolerSymCCWS_R.Substring(1);
            }

            return (prefixOrder_L < 0 || StrToDouble(tolerSymCCWS_L) <= StrToDouble(tolerSymCCMS)) && (prefixOrder_R < 0 || StrToDouble(tolerSymCCMS) <= StrToDouble(tolerSymCCWS_R));
        }
        return false;
    }

    #region Вспомогательные методы
    /// <summary>
    /// Получить числовое значение точности по строке.
    /// </summary>
    /// <param name="str">Входящая строка (строка справочника либо строка из ячейки).</param>
    private static double GetAccurancyNum(string str)
    {
        // Character 5 is the accuracy letter and characters 6 to 9 are the number it scales; an
        // unknown letter scales by 1.
        double acc = GetAccurancyType(str.Substring(5, 1));
        return StrToDouble(str.Substring(AccStartIndex, AccLenght)) * acc;
    }

    /// <summary>
    /// Получить значение точности по строке из мапы AccurancyDictionary.
    /// </summary>
    /// <param name="str">Влходящая строка длиной n точности (F, G, H, R, S, T).</param>
    private static double GetAccurancyType(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return 1;
        }

        // Unknown letters count as factor 1, so the raw four digits become the value.
        return AccurancyDictionary.TryGetValue(str, out double val) ? val : 1;
    }

    private const int AccStartIndex = 6; //начальный индекс строки для получения подстроки отвечающей за точность
    private const int AccLenght = 4; //длина подстроки, отвечающая за точность

    private const int TolerStartIndex = 10; //начальный индекс строки для получения подстроки отвечающей за 15ю позицию
    private const int TolerLenght = 4; //длина подстроки, отвечающая за 15ю позицию 

    /// <summary>
    /// Получить подстроку для сравнения точности (15я позиция) (если в условии length == 28, то будет оногичный кусочек не минимальной, так и максимальной строки).
    /// </summary>
    private static string GetTolerSym(string str)
    {
        // Characters 10 to 13 hold the tolerance group; the strings must be at least 14 long.
        return str.Substring(TolerStartIndex, TolerLenght);
    }

    /// <summary>
    /// Преобразование строки в дабл.
    /// </summary>
    /// <param name="str">Входящая строка.</param>
    private static double StrToDouble(string str)
    {
        // Invariant culture makes '.' the decimal point on every machine; unparsable text throws
        // FormatException.
        return double.Parse(str, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Убрать цифры или буквы из строки в зависимости от 3го элемента.
    /// </summary>
    /// <returns>
    /// Строка <see cref="string"/>.
    /// </returns>
    private static string DelDigitsOrLetters(string str, int type)
    {
        if (type == 0)
        {
            // Type 0 removes digits and type 1 keeps only digits; any other type gives an empty
            // string.
            return Regex.Replace(str, "[0-9]+", "");
        }

        if (type == 1)
        {
            return Regex.Replace(str, @"\D+", "");
        }

        return string.Empty;
    }

    /// <summary>
    /// Заменить символ в строке получателя на символ из строки источника (при условии, что в получателе этот символ повтоярется несколько раз).
    /// </summary>
    /// <param name="strSource">Строка источника.</param>
    /// <param name="strDest">Строка получателя.</param>
    /// <param name="symToReplace"> Заменяемый символ.</param>
    /// <returns>
    /// Полная строка получателя <see cref="string"/>.
    /// </returns>
    private static string SymReplacer(string strSource, string strDest, string symToReplace)
    {
        var index = new List<int>();

        // Ordinal search, so culture-specific string rules never shift the positions found.
        int indexOf = strSource.IndexOf(symToReplace, StringComparison.Ordinal);

        if (indexOf == -1) return strDest;

        do
        {
            index.Add(indexOf);
            indexOf = strSource.IndexOf(symToReplace, indexOf + symToReplace.Length, StringComparison.Ordinal);
        } while (indexOf > -1);

        foreach (var ind in index)
        {
            // Replaces one character at each position, which assumes a single-character symbol and
            // a destination at least as long as the source.
            strDest = strDest.Remove(ind, 1).Insert(ind, symToReplace);
        }

        return strDest;
    }
    #endregion
}
