/*
 * Adds default location items that a parameter list lacks, chosen by part class ID: an application
 * phrase (general-purpose, or aviation and general equipment), a whole-shank marker, or a
 * four-item group recording no coating and no treatment. InsertMissingParameters changes the
 * caller's list in place and returns nothing. It notes once whether a side word is present, then
 * tests every if block in turn, each keyed on one ClassID by ordinal string equality. Most blocks
 * judge a value as missing from the list length alone, which the short form, the long form without
 * a side word and the long form with one each set differently. For the same IsShortLoc, a second
 * call on a list this method has already filled adds nothing, because each insert moves the length
 * past what that block accepts or, in the two blocks that test the first item, puts the marker
 * there.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Clients
{
    public static partial class RepairPartlibLocation
    {
        private static void InsertMissingParameters(string ClassID, List<string> @params, bool IsShortLoc)
        {
            // True when any item is one of the six side words: front, back, left, right, top,
            // bottom. In the long form the side word is one extra item, so every long-form test
            // below expects one more item when hasSide is true. IndexOf compares whole items with
            // default string equality, so the match is case-sensitive and a side word inside a
            // longer item is not found.
            bool hasSide = @params.IndexOf("Спереди") >= 0 || @params.IndexOf("Сзади") >= 0 || @params.IndexOf("Слева") >= 0 || @params.IndexOf("Справа") >= 0 || @params.IndexOf("Сверху") >= 0 || @params.IndexOf("Снизу") >= 0;
            // The application phrase lands just before the last item in all three forms. With a
            // side word, [p0, p1, Слева, p3] has Count 4, so Insert(3) gives [p0, p1, Слева,
            // phrase, p3]. Without a side, [p0, p1, p2] becomes [p0, p1, phrase, p2]. In the short
            // form, [p0, p1] becomes [p0, phrase, p1].
            if (ClassID == "BASE_5556A1EB77154247")
            {
                // The short-form branch ignores hasSide and matches on Count alone.
                if (!IsShortLoc)
                {
                    // The two long-form tests exclude each other through hasSide, so at most one of
                    // them inserts. After the insert Count is 5, which neither test accepts, so
                    // the value cannot be added twice.
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // The phrase again goes just before the last item, one place later than in the first
            // block, because each form here expects one more item: 5 with a side, 4 without, 3
            // short. Example: [a, b, c, d] in the long form without a side becomes [a, b, c,
            // phrase, d].
            if (ClassID == "BASE_BF29CEDBAB894ADD")
            {
                // Only long-form lists reach these two tests. A short list of any length skips
                // them and is judged by the Count == 3 test alone.
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // The whole-shank value goes to the fixed index 2 in all three forms rather than
            // before the last item, so every item from index 2 onward moves one place right.
            // Example without a side: [a, b, c, d, e] becomes [a, b, whole-shank, c, d, e], Count
            // 6.
            if (ClassID == "B138_664A1EF05865483D")
            {
                if (!IsShortLoc)
                {
                    // The index does not move with hasSide. A side word already at index 0 or 1
                    // stays in front of the new value, and one at index 2 or later ends up behind
                    // it. Six items become seven.
                    if (hasSide && @params.Count == 6)
                        @params.Insert(2, "На весь стержень");
                    if (!hasSide && @params.Count == 5)
                        @params.Insert(2, "На весь стержень");
                }
                else if (@params.Count == 4)
                    @params.Insert(2, "На весь стержень");
            }
            // Lengths and placement match the block for BASE_BF29CEDBAB894ADD: 5, 4 or 3 items,
            // with the general-purpose phrase inserted at Count minus 1, just before the last
            // item.
            if (ClassID == "BASE_B4828D5401E04272")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same 5, 4, 3 lengths and before-last placement. Short example: [a, b, c] becomes [a,
            // b, phrase, c], so the former last item moves from index 2 to 3.
            if (ClassID == "BASE_E64DE19D558B4D78")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same as the first block: 4, 3 or 2 items, with the phrase inserted before the last
            // one. A two-item short list [a, b] ends as [a, phrase, b].
            if (ClassID == "BASE_BA4F9B9415D74BAF")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same lengths and before-last placement as the general-purpose blocks with 5, 4 or 3
            // items, but the inserted text is the aviation-and-general phrase. With a side word,
            // five items become six and the old last item moves from index 4 to 5.
            if (ClassID == "BASE_70C7DEE8F4124184")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase, lengths 5, 4 or 3. Without a side, [a, b, c, d] becomes
            // [a, b, c, phrase, d].
            if (ClassID == "BASE_96EAF6CC967C467F")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // Identical lengths and insert index to the two aviation blocks above; only the key
            // differs. Keys are compared in full, so a ClassID that differs by one character
            // reaches none of them.
            if (ClassID == "BASE_BD2BEEF9DEA94048")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase, lengths 5, 4 or 3. Lists of any other length, such as a
            // long list without a side that has 5 items, are left unchanged.
            if (ClassID == "BASE_3A10A5200D4B4EA4")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // Adds a four-item group: no coating, a dash, coating not required, no treatment.
            // Unlike the phrase blocks, the start index stays at 4 in all three forms, so the
            // group always follows the first four items. Accepted lengths are 10 with a side, 9
            // without and 8 short.
            if (ClassID == "BD5A_BA2061DE9EE747D2")
            {
                if (!IsShortLoc)
                {
                    // The indexes rise by one per call, so each item lands directly after the one
                    // inserted before it and the group reads in the order written. Four inserts
                    // all at index 4 would leave the group reversed. With a side word, Count goes
                    // from 10 to 14.
                    if (hasSide && @params.Count == 10)
                    {
                        @params.Insert(4, "Без покрытия");
                        @params.Insert(5, "-");
                        @params.Insert(6, "Не требуется покрытия");
                        @params.Insert(7, "Без обработки");
                    }
                    // Nine items without a side become thirteen: items 0 to 3 stay, the group
                    // fills 4 to 7, and old items 4 to 8 move to 8 to 12.
                    if (!hasSide && @params.Count == 9)
                    {
                        @params.Insert(4, "Без покрытия");
                        @params.Insert(5, "-");
                        @params.Insert(6, "Не требуется покрытия");
                        @params.Insert(7, "Без обработки");
                    }
                }
                else if (@params.Count == 8)
                {
                    // Short form: eight items become twelve, with old items 4 to 7 moved to 8 to
                    // 11.
                    @params.Insert(4, "Без покрытия");
                    @params.Insert(5, "-");
                    @params.Insert(6, "Не требуется покрытия");
                    @params.Insert(7, "Без обработки");
                }
            }
            // Same group, start index 4 and lengths 10, 9, 8 as the block for
            // BD5A_BA2061DE9EE747D2.
            if (ClassID == "BD5A_1C55D57376814552")
            {
                if (!IsShortLoc)
                {
                    // hasSide is computed before any block runs, and none of the inserted items is
                    // a side word, so it keeps its value through these inserts and through every
                    // later block.
                    if (hasSide && @params.Count == 10)
                    {
                        @params.Insert(4, "Без покрытия");
                        @params.Insert(5, "-");
                        @params.Insert(6, "Не требуется покрытия");
                        @params.Insert(7, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 9)
                    {
                        @params.Insert(4, "Без покрытия");
                        @params.Insert(5, "-");
                        @params.Insert(6, "Не требуется покрытия");
                        @params.Insert(7, "Без обработки");
                    }
                }
                else if (@params.Count == 8)
                {
                    // In the short form the first four items stay ahead of the group; the rest,
                    // here items 4 to 7, end at 8 to 11.
                    @params.Insert(4, "Без покрытия");
                    @params.Insert(5, "-");
                    @params.Insert(6, "Не требуется покрытия");
                    @params.Insert(7, "Без обработки");
                }
            }
            // Whole-shank value at index 0, so it becomes the first item. Accepted lengths are 9
            // with a side, 8 without and 7 short. hasSide only decides which length is accepted, not
            // where the value goes.
            if (ClassID == "Root±30±20±10±80±10±80±GMC160±GMC10")
            {
                if (!IsShortLoc)
                {
                    // Insert(0) shifts every item right by one, so the earlier first item ends at
                    // index 1. Without a side word, eight items become nine; a second call then
                    // finds hasSide false and Count 9, which the Count 8 test rejects.
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Same rule as the block above. The key differs only in its last segment, and string
            // == compares ordinally, so every character, the ± signs included, must match.
            if (ClassID == "Root±30±20±10±80±10±80±GMC160±GMC20")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Whole-shank value at index 0 for lengths 9 with a side, 8 without and 7 short. Short
            // example: seven items become eight, with the new value first.
            if (ClassID == "Root±30±20±10±80±10±80±140±40")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Same lengths and index as the other Root keys. A long list with a side and only 8
            // items matches neither long-form test and is left unchanged.
            if (ClassID == "Root±30±20±10±80±10±80±140±20")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Same pattern. With a side word the accepted length is 9, so nine items become ten,
            // and the side word moves one place right along with the rest.
            if (ClassID == "Root±30±20±10±80±10±80±140±50")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Whole-shank value first; lengths 9, 8 and 7 as in the other Root blocks.
            if (ClassID == "Root±30±20±10±80±10±80±140±30")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Same index and lengths. A short list with 8 items, already one longer than 7, is not
            // touched.
            if (ClassID == "Root±30±20±10±80±10±80±30±40")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Same rule: Insert(0) for lengths 9, 8 or 7, so the new value always ends as the
            // first item.
            if (ClassID == "Root±30±20±10±80±10±80±30±10")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Same pattern. Because IsShortLoc picks the branch, a short list with 8 items is
            // never judged against the long-form length of 8.
            if (ClassID == "Root±30±20±10±80±10±80±30±50")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Last of the Root keys, with the same index 0 and lengths 9, 8, 7.
            if (ClassID == "Root±30±20±10±80±10±80±30±20")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide && @params.Count == 8)
                        @params.Insert(0, "На весь стержень");
                }
                else if (@params.Count == 7)
                    @params.Insert(0, "На весь стержень");
            }
            // Four-item group again, here starting at index 3, with lengths 7 with a side, 6
            // without and 5 short. Short example: five items become nine; the first three stay,
            // the group fills indexes 3 to 6, and old items 3 and 4 move to 7 and 8.
            if (ClassID == "BD5A_87FD7E6B7BF440E9")
            {
                if (!IsShortLoc)
                {
                    // With a side word, seven items become eleven, and old items 3 to 6 move to 7
                    // to 10.
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    // Only for lists with no side word: six items become ten, with old items 3 to
                    // 5 now at 7 to 9.
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same start index 3 and lengths 7, 6, 5 as the block for BD5A_87FD7E6B7BF440E9.
            if (ClassID == "BD5A_CDE12A984C394098")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        // Consecutive indexes 3 to 6 keep the group in its written order, since
                        // each insert pushes the items already placed after it one step right.
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Group at index 3 for lengths 7, 6 or 5; any other length leaves the list as it is.
            if (ClassID == "BD5A_871C2A98F8294977")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same group and placement. Each block is a separate if, so a list is never changed by
            // a block whose key differs from ClassID.
            if (ClassID == "BD5A_E37FC0DDAD1549F9")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // The group starts at index 5 here, so the first five items stay in front. Accepted
            // lengths are 9, 8 and 7. Without a side, eight items become twelve, with old items 5
            // to 7 moved to 9 to 11.
            if (ClassID == "BD5A_0AB7921C2CC64077")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 9)
                    {
                        @params.Insert(5, "Без покрытия");
                        @params.Insert(6, "-");
                        @params.Insert(7, "Не требуется покрытия");
                        @params.Insert(8, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 8)
                    {
                        @params.Insert(5, "Без покрытия");
                        @params.Insert(6, "-");
                        @params.Insert(7, "Не требуется покрытия");
                        @params.Insert(8, "Без обработки");
                    }
                }
                else if (@params.Count == 7)
                {
                    // Short form: seven items become eleven, and old items 5 and 6 end at 9 and
                    // 10.
                    @params.Insert(5, "Без покрытия");
                    @params.Insert(6, "-");
                    @params.Insert(7, "Не требуется покрытия");
                    @params.Insert(8, "Без обработки");
                }
            }
            // Blocks run in sequence with no else, so this key also reaches the later block with
            // the same string. Once this block has inserted, Count is one above the length that
            // later block accepts for the same form and hasSide.
            if (ClassID == "B94B_84CA41F439F24096")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // General-purpose phrase before the last item for lengths 5, 4 or 3. With a side, five
            // items become six.
            if (ClassID == "B94B_9A40C3DC91B9446E")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            if (ClassID == "B94B_84CA41F439F24096")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase before the last item for lengths 4, 3 or 2. A three-item
            // long list without a side, [a, b, c], ends as [a, b, phrase, c].
            if (ClassID == "BASE_816C24AD69E247B4")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Group at index 3 as in the block for BD5A_87FD7E6B7BF440E9, but each form expects
            // one more item: 8, 7 or 6. Short example: six items become ten, with old items 3 to 5
            // moved to 7 to 9.
            if (ClassID == "BD5A_8F4C234A0CF841CB")
            {
                if (!IsShortLoc)
                {
                    // With a side word, eight items become twelve; old items 3 to 7 move to 7 to
                    // 11.
                    if (hasSide && @params.Count == 8)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 6)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same lengths 8, 7, 6 and start index 3 as the block above.
            if (ClassID == "BD5A_80CE2D3CAA35406D")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 8)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 6)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Back to lengths 7, 6, 5, with the group at index 3.
            if (ClassID == "BD5A_E970F6F3E667467C")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Group at index 3, lengths 7, 6 or 5. A long list without a side but with 7 items
            // fails the !hasSide test and is unchanged.
            if (ClassID == "BD5A_39B2B9C4FA2F4E5D")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same group and lengths 7, 6, 5; the first three items always stay ahead of the
            // group.
            if (ClassID == "BD5A_4D6F0BC236E64692")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same pattern as the blocks above. After an insert, the long form without a side
            // holds 10 items, which neither long-form test accepts.
            if (ClassID == "BD5A_2A878C0CEA4E4E5F")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Group at index 3 for lengths 7, 6 or 5; short lists reach only the Count == 5 test.
            if (ClassID == "BD5A_03DB00307C4344FE")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same lengths and index. Four inserts rather than one mean Count grows by 4, so a
            // short list of 5 ends with 9.
            if (ClassID == "BD5A_D12E3FF8FCC04758")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Group at index 3, lengths 7, 6, 5, as in the neighbouring blocks.
            if (ClassID == "BD5A_19630EFAD8294060")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same pattern. With a side word, old items 3 to 6 move to 7 to 10.
            if (ClassID == "BD5A_9D812E01D41B47BB")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Lengths 8, 7, 6 with the group at index 3, as for BD5A_8F4C234A0CF841CB.
            if (ClassID == "BD5A_F5E14F0918254A0C")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 8)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 6)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Same as the block above: lengths 8, 7 or 6, with the group at index 3.
            if (ClassID == "BD5A_068613D280684489")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 8)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 6)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Lengths 7, 6 or 5, group at index 3. Short example: five items become nine.
            if (ClassID == "BD5A_016B33189C424FC1")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 7)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 6)
                    {
                        @params.Insert(3, "Без покрытия");
                        @params.Insert(4, "-");
                        @params.Insert(5, "Не требуется покрытия");
                        @params.Insert(6, "Без обработки");
                    }
                }
                else if (@params.Count == 5)
                {
                    @params.Insert(3, "Без покрытия");
                    @params.Insert(4, "-");
                    @params.Insert(5, "Не требуется покрытия");
                    @params.Insert(6, "Без обработки");
                }
            }
            // Whole-shank value at the fixed index 2 with lengths 6, 5, 4, the same as the block
            // for B138_664A1EF05865483D. Short example: [a, b, c, d] becomes [a, b, whole-shank,
            // c, d].
            if (ClassID == "B94B_DB9E47EA9F584FC2")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 6)
                        @params.Insert(2, "На весь стержень");
                    if (!hasSide && @params.Count == 5)
                        @params.Insert(2, "На весь стержень");
                }
                else if (@params.Count == 4)
                    @params.Insert(2, "На весь стержень");
            }
            // General-purpose phrase before the last item for lengths 4, 3 or 2.
            if (ClassID == "BASE_F45E9709AD4B4997")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same as the block above. A one-item list in the short form is not changed, since
            // only Count 2 is accepted there.
            if (ClassID == "BASE_A592A68B26AD4A0A")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase for lengths 4, 3 or 2, placed before the last item. With
            // a side, [a, Справа, b, c] becomes [a, Справа, b, phrase, c].
            if (ClassID == "BASE_6F8A1F218C254EEC")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same aviation-and-general rule with lengths 4, 3, 2.
            if (ClassID == "BASE_9653B4F147A1464E")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase before the last item. Without a side, three items become
            // four.
            if (ClassID == "BASE_11E3A35C05B44E05")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2; a two-item short list [a, b] becomes [a,
            // phrase, b].
            if (ClassID == "BASE_9815C9E390A4409C")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Lengths are 6, 5 and 4 here, so the phrase goes to index 5, 4 or 3, still just
            // before the last item. Six items with a side become seven.
            if (ClassID == "B94B_E19DB80BB3344067")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 6)
                        @params.Insert(5, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                }
                else if (@params.Count == 4)
                    @params.Insert(3, "Для изделий общего применения");
            }
            // Same 6, 5, 4 lengths and before-last placement as the block above.
            if (ClassID == "B94B_7DB02E40A12C4F2C")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 6)
                        @params.Insert(5, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                }
                else if (@params.Count == 4)
                    @params.Insert(3, "Для изделий общего применения");
            }
            // Lengths 5, 4, 3, with the phrase before the last item.
            if (ClassID == "B94B_ADC7FA5DA05444B8")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase for lengths 5, 4 or 3. Without a side, [a, b, c, d] becomes
            // [a, b, c, phrase, d].
            if (ClassID == "BASE_8F8ACCA21972461B")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same lengths and phrase as the block above.
            if (ClassID == "BASE_AC981F09F30D4B7C")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase before the last item; lists of any length other than 5, 4 or
            // 3 for their form are left alone.
            if (ClassID == "BASE_88967224911B4EAF")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_1B4C1D013E364AC7")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2. With a side, four items become five,
            // and the side word keeps its index if it sits before index 3.
            if (ClassID == "BASE_76E067260AA0470B")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase for lengths 4, 3, 2.
            if (ClassID == "BASE_377EDDB5A52C4865")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same as the block above; short example [a, b] becomes [a, phrase, b].
            if (ClassID == "BASE_630FAFD20FA34119")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // No length test here: the block runs whenever the key matches and the first item is
            // neither the whole-shank value nor either of the two length words (elongated,
            // normal), whatever the form and hasSide. Reading @params[0] needs at least one item,
            // or it throws ArgumentOutOfRangeException. Because && reads it only once ClassID
            // matches, empty lists with other keys never reach it.
            if (ClassID == "A259_47281E0BE9CB4E73" && !(@params[0] == "На весь стержень") && (!(@params[0] == "Удлиненная") && !(@params[0] == "Нормальная")))
                @params.Insert(0, "На весь стержень");
            // Same index-0 test as the block above. When it passes, the whole-shank value goes to
            // index 0 in both forms, whatever hasSide is.
            if (ClassID == "A259_3D2724F355124B43" && !(@params[0] == "На весь стержень") && (!(@params[0] == "Удлиненная") && !(@params[0] == "Нормальная")))
            {
                if (!IsShortLoc)
                {
                    // hasSide is fixed for the whole call, so exactly one of these two tests
                    // passes and the list grows by one item.
                    if (hasSide)
                        @params.Insert(0, "На весь стержень");
                    if (!hasSide)
                        @params.Insert(0, "На весь стержень");
                }
                else
                    @params.Insert(0, "На весь стержень");
            }
            // General-purpose phrase before the last item for lengths 5, 4 or 3.
            if (ClassID == "BASE_60E71C659F724DAD")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Though the key shares its prefix with the coating-group blocks, this block inserts
            // the single aviation-and-general phrase before the last item, for lengths 4, 3 or 2.
            if (ClassID == "BD5A_1CC5E8B9FB6248B4")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same phrase and lengths as the block above. Without a side, [a, b, c] becomes [a, b,
            // phrase, c].
            if (ClassID == "BD5A_4ECA765ECA054454")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase, lengths 4, 3, 2.
            if (ClassID == "BD5A_6AB2ABF0C0424A9E")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same rule again; a short list needs exactly 2 items.
            if (ClassID == "BD5A_42AC4AA76998428D")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase before the last item for lengths 5, 4 or 3.
            if (ClassID == "BASE_94E018264CBD4C01")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same as the block above. With a side, five items become six, and the old last item
            // moves from index 4 to 5.
            if (ClassID == "BASE_38A108419DCC4E37")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 5, 4 or 3.
            if (ClassID == "BASE_4F43E5829FCC4FB0")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase for lengths 4, 3 or 2.
            if (ClassID == "BASE_8F345EEE153042C7")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same lengths and phrase. Short form: [a, b] becomes [a, phrase, b].
            if (ClassID == "BASE_8D5B41435BE24AA4")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 4, 3, 2.
            if (ClassID == "BASE_A449354BCA584BB7")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_70CACF0961B24428")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same as the block above; a long list without a side needs exactly 3 items.
            if (ClassID == "BASE_61AF85C04C4C4C8F")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3, 2.
            if (ClassID == "BASE_3FB52A7BA2E4475F")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same rule; with a side, [a, b, Сверху, c] becomes [a, b, Сверху, phrase, c].
            if (ClassID == "BASE_40CFF8FE0CDD469E")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_69885BFB5770468C")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_008C026DE9774C5A")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same as the block above.
            if (ClassID == "BASE_93EB94F039AD4EE3")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase for lengths 4, 3, 2.
            if (ClassID == "BASE_1C16EBA6B7F744EC")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same lengths; the phrase lands at Count minus 1, before the last item.
            if (ClassID == "BASE_33152AF36BF24F11")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3, 2.
            if (ClassID == "BASE_BAC03984B9914901")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_E8C05CC381164DDA")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same as the block above.
            if (ClassID == "BASE_2869EDFF2A2A4391")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase for lengths 5, 4 or 3. Short example: [a, b, c] becomes
            // [a, b, phrase, c].
            if (ClassID == "BASE_3C3430F8D58F4E38")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // Same lengths and phrase as the block above.
            if (ClassID == "BASE_886C8390DD6B447B")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 5, 4, 3.
            if (ClassID == "BASE_413A53F7BB32420E")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same rule: phrase at Count minus 1 for lengths 5, 4 or 3.
            if (ClassID == "BASE_7F3C584AC3304716")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase for lengths 5, 4, 3.
            if (ClassID == "BASE_F5D6ACEB17DD4D88")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same as the block above.
            if (ClassID == "BASE_8605ACA6D1154BB0")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 5, 4 or 3; without a side, four items become five.
            if (ClassID == "BASE_6AE7CE44290542E6")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Lengths 6, 5, 4, so the phrase lands at index 5, 4 or 3, before the last item.
            if (ClassID == "BASE_F8F35A86284649F3")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 6)
                        @params.Insert(5, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                }
                else if (@params.Count == 4)
                    @params.Insert(3, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 5, 4 or 3.
            if (ClassID == "BASE_AC15ADC3E4D94779")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same lengths and phrase.
            if (ClassID == "BASE_07D5CF0193D8430A")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 5, 4, 3.
            if (ClassID == "BASE_9238024DE78E4347")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // Same as the block above.
            if (ClassID == "BASE_722E4DA957184A06")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_D0EDDD8B8B1C443F")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3, 2.
            if (ClassID == "BASE_22CDE327D0F848CC")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_01B2CCDDA14A494E")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same as the block above.
            if (ClassID == "BASE_D9D687D66D644E29")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_A18751B0FD9E40A6")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same lengths and phrase; short example [a, b] becomes [a, phrase, b].
            if (ClassID == "BASE_9632BD24B9614BE2")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase, lengths 4, 3, 2.
            if (ClassID == "BASE_2DBEFB2CF7C64391")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same as the block above.
            if (ClassID == "BASE_433B087C84224EC8")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_6012304D789E4A3A")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same as the block above.
            if (ClassID == "BASE_9D7F254E58294DA5")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // General-purpose phrase for lengths 5, 4 or 3.
            if (ClassID == "BASE_D8EBAD3097CA4AC9")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same rule; with a side, five items become six.
            if (ClassID == "BASE_4F3E3166E6DC41B5")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 5, 4, 3.
            if (ClassID == "BASE_80EECF4C34954712")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_EAB082F18A7F4305")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 5, 4 or 3.
            if (ClassID == "BASE_C263C32B860D4AE2")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_34E512E0791245EC")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 5, 4, 3.
            if (ClassID == "BASE_49D87890E23F4AE2")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_0753A58B1F914297")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 5, 4 or 3.
            if (ClassID == "BASE_7005588291C947A2")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Same as the block above.
            if (ClassID == "BASE_D205719E4C9E4338")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 4, 3, 2.
            if (ClassID == "BASE_DB72982BD98B409A")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_BF207B412B3E4699")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_688A511D153E4EFD")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same as the block above.
            if (ClassID == "BASE_F9E6E9D08DF94B88")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3, 2.
            if (ClassID == "BASE_AFF43274E8314ED5")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same lengths and phrase as the block above.
            if (ClassID == "BASE_CEF907E785C244BD")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_39CB7C095A7047D1")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Same as the block above.
            if (ClassID == "BASE_65E4982D86204E00")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_24F958A8ED2141F4")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Same as the block above.
            if (ClassID == "BASE_0933E2EDB0B04427")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // General-purpose phrase, lengths 5, 4, 3.
            if (ClassID == "BASE_25D908E96847441D")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 5)
                        @params.Insert(4, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                }
                else if (@params.Count == 3)
                    @params.Insert(2, "Для изделий общего применения");
            }
            // Aviation-and-general phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_62C6571620EC4EC1")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // General-purpose phrase, lengths 4, 3 or 2.
            if (ClassID == "BASE_265BDE3F04FB40DE")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий общего применения");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий общего применения");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий общего применения");
            }
            // Group at index 1, so only the first item stays ahead of it. Lengths are 6 with a
            // side, 5 without and 4 short. Five items without a side become nine, with old items 1
            // to 4 moved to 5 to 8.
            if (ClassID == "BD5A_4266DD6607D349EC")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 6)
                    {
                        @params.Insert(1, "Без покрытия");
                        @params.Insert(2, "-");
                        @params.Insert(3, "Не требуется покрытия");
                        @params.Insert(4, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 5)
                    {
                        @params.Insert(1, "Без покрытия");
                        @params.Insert(2, "-");
                        @params.Insert(3, "Не требуется покрытия");
                        @params.Insert(4, "Без обработки");
                    }
                }
                else if (@params.Count == 4)
                {
                    // Short form: four items become eight, and old items 1 to 3 end at 5 to 7.
                    @params.Insert(1, "Без покрытия");
                    @params.Insert(2, "-");
                    @params.Insert(3, "Не требуется покрытия");
                    @params.Insert(4, "Без обработки");
                }
            }
            // Same start index 1 and lengths 6, 5, 4 as the block above.
            if (ClassID == "BD5A_4D6E4588CA6145C1")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 6)
                    {
                        @params.Insert(1, "Без покрытия");
                        @params.Insert(2, "-");
                        @params.Insert(3, "Не требуется покрытия");
                        @params.Insert(4, "Без обработки");
                    }
                    if (!hasSide && @params.Count == 5)
                    {
                        @params.Insert(1, "Без покрытия");
                        @params.Insert(2, "-");
                        @params.Insert(3, "Не требуется покрытия");
                        @params.Insert(4, "Без обработки");
                    }
                }
                else if (@params.Count == 4)
                {
                    @params.Insert(1, "Без покрытия");
                    @params.Insert(2, "-");
                    @params.Insert(3, "Не требуется покрытия");
                    @params.Insert(4, "Без обработки");
                }
            }
            // Group at index 1 for the smallest lists: 3 items with a side, 2 without, 1 short.
            // With a side, three items become seven.
            if (ClassID == "BD5A_22A56D68E78848AD")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 3)
                    {
                        @params.Insert(1, "Без покрытия");
                        @params.Insert(2, "-");
                        @params.Insert(3, "Не требуется покрытия");
                        @params.Insert(4, "Без обработки");
                    }
                    // Two items without a side: the group fills indexes 1 to 4, and the old second
                    // item moves to index 5.
                    if (!hasSide && @params.Count == 2)
                    {
                        @params.Insert(1, "Без покрытия");
                        @params.Insert(2, "-");
                        @params.Insert(3, "Не требуется покрытия");
                        @params.Insert(4, "Без обработки");
                    }
                }
                else if (@params.Count == 1)
                {
                    // With one item, Add puts the group at indexes 1 to 4, the same positions the
                    // long-form inserts use. Insert at index 1 would give the same result here,
                    // since List.Insert at an index equal to Count appends.
                    @params.Add("Без покрытия");
                    @params.Add("-");
                    @params.Add("Не требуется покрытия");
                    @params.Add("Без обработки");
                }
            }
            // Aviation-and-general phrase before the last item for lengths 4, 3 or 2.
            if (ClassID == "BASE_94F389DABE644508")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
            // Aviation-and-general phrase before the last item, lengths 4, 3 or 2. Without a side,
            // [a, b, c] becomes [a, b, phrase, c].
            if (ClassID == "BASE_66A70E0E5DD2488E")
            {
                if (!IsShortLoc)
                {
                    if (hasSide && @params.Count == 4)
                        @params.Insert(3, "Для изделий авиационной и общей техники");
                    if (!hasSide && @params.Count == 3)
                    {
                        @params.Insert(2, "Для изделий авиационной и общей техники");
                        return;
                    }
                }
                else if (@params.Count == 2)
                    @params.Insert(1, "Для изделий авиационной и общей техники");
            }
        }
    }
}
