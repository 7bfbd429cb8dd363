/*
 * Repairs location strings by rewriting their parameter lists for specific classes. Each location
 * has a prefix, a class name and a bracketed parameter list. Each method splits the string into a
 * list with GetLocParams and recovers the prefix (cPart or cShortLoc) and the class name from the
 * text before the first "[". It then edits the list by fixed rules keyed on class name, entry
 * count and marker values, and writes the result back through the ref argument as prefix + class +
 * "[" + entries joined by ";" + "]". The methods share no state, and each parses and rebuilds the
 * string by itself, so a later call sees the result of an earlier one. Most return whether the
 * rebuilt string differs from the input, while the four missing- and extra-parameter repairs
 * return a fixed value.
 */
using System;
using System.Collections.Generic;

namespace Welletec.Polynom.Api.Clients
{
	public static partial class RepairPartlibLocation
	{
		/// <summary>
		/// Adds parameters that a short or part location lacks, leaving the per-class rules to
		/// InsertMissingParameters. It always returns true whether or not anything was inserted, so
		/// callers cannot use the result to detect a change.
		/// </summary>
		private static bool RepairSmallLocationMissingParameters(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			// locStart is the index of the first "[". The class name is cut from a fixed offset up
			// to it, so a string without "[" (index -1), or with it before that offset, makes
			// Substring throw.
			int locStart = aLocation.IndexOf("[");
			// GetLocParams receives the bracket position and fills locParams in place; the steps
			// below edit that list and the tail of the method writes it back into aLocation.
			GetLocParams(aLocation, locStart, locParams);
			string pclass = string.Empty;
			string pref = string.Empty;
			// IndexOf finds the prefix anywhere in the string, and cPart is tested first, so a
			// string containing both is handled as a part location. If neither is found, pref and
			// pclass stay empty and the rebuilt text starts directly with "[".
			if (aLocation.IndexOf(cPart) > -1)
			{
				// After cPart the class name starts at offset 5; with "[" at index 25 it is the 20
				// characters from index 5 through 24.
				pclass = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				// After cShortLoc the class name starts at offset 9 instead.
				pclass = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}
			// The true flag selects the small-location rules inside InsertMissingParameters,
			// which edits locParams in place.
			InsertMissingParameters(pclass, locParams, true);

			// Rebuilds the bracket: every entry but the last gets a trailing ";" and the last is
			// appended bare, so ["a","b","c"] gives "a;b;" + "c" and the location ends in
			// "[a;b;c]". The list must hold at least one entry; with none, the final index is -1
			// and List throws ArgumentOutOfRangeException.
			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclass + "[" + lparams + locParams[locParams.Count - 1] + "]";
			return true;
		}
		/// <summary>
		/// Big-location counterpart of the method above, but it only recognises the cPart prefix.
		/// For any other location, pref and pclass stay empty and InsertMissingParameters receives
		/// an empty class name. Like the small variant it always returns true.
		/// </summary>
		private static bool RepairBigLocationMissingParameters(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);
			string pclass = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclass = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			// The false flag selects the big-location rules in InsertMissingParameters.
			InsertMissingParameters(pclass, locParams, false);

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclass + "[" + lparams + locParams[locParams.Count - 1] + "]";
			return true;
		}

		/// <summary>
		/// Drops surplus parameters from short or part locations. Each rule below matches one class
		/// name together with one exact entry count and removes entries at fixed positions, so a
		/// location whose count differs from the listed one is left as it is. The rules run in
		/// sequence on the same list. The only class listed twice, A259_BCE07B02B73A499C, has
		/// counts 7 and 11, which a single removal cannot turn into each other, so no location is
		/// trimmed twice. Returns true in every case.
		/// </summary>
		private static bool RepairSmallLocationExtraParameters(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);
			string pclass = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclass = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclass = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}

			if (pclass == "A259_9B01380412114D89" && locParams.Count == 4) locParams.RemoveAt(2);
			if (pclass == "A259_CB89E5E85C0A49D4" && locParams.Count == 4) locParams.RemoveAt(2);
			if (pclass == "A259_A19D2FE6B9714B2C" && locParams.Count == 4) locParams.RemoveAt(2);
			if (pclass == "A259_01D0B87A3C884806" && locParams.Count == 4) locParams.RemoveAt(2);
			if (pclass == "A259_D566AF6727CE4DA3" && locParams.Count == 2) locParams.RemoveAt(0);
			// Removing index 1 and then index 0 drops the first two entries: [a,b,c] becomes [a,c]
			// and then [c].
			if (pclass == "A259_B7D466B612184360" && locParams.Count == 3) { locParams.RemoveAt(1); locParams.RemoveAt(0); }
			if (pclass == "A259_FD51AEB142C14039" && locParams.Count == 2) locParams.RemoveAt(0);
			if (pclass == "A259_E539FECE754243FA" && locParams.Count == 2) locParams.RemoveAt(0);
			// Removing the higher index first keeps index 0 pointing at the original first entry,
			// so [a,b,c] becomes [a,b] and then [b].
			if (pclass == "A259_D04F580C92714DC4" && locParams.Count == 3) { locParams.RemoveAt(2); locParams.RemoveAt(0); }
			if (pclass == "A259_95A8EF567BAB4059" && locParams.Count == 4) locParams.RemoveAt(0);
			if (pclass == "A259_BED4B66E026649C8" && locParams.Count == 4) locParams.RemoveAt(2);
			if (pclass == "A259_ED0322E5FB3842A7" && locParams.Count == 5) locParams.RemoveAt(3);
			if (pclass == "B94B_613614ABDAEC496F" && locParams.Count == 9) locParams.RemoveAt(5);
			if (pclass == "B94B_996B0AB5997B4BED" && locParams.Count == 9) locParams.RemoveAt(0);
			if (pclass == "A259_8938DD9BF39C45C3" && locParams.Count == 7) locParams.RemoveAt(3);
			if (pclass == "A259_AC3278D6E6B64822" && locParams.Count == 7) locParams.RemoveAt(3);
			if (pclass == "B94B_3B44B96F55F04FB2" && locParams.Count == 11) locParams.RemoveAt(3);
			if (pclass == "A259_B0B06BCDC55C4A7B" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_569BEE8491D84113" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_C3B3780CB3E14394" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_80F88AC84F004D9B" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_20BE9005B02A4DDD" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_28B7061BFE4046A8" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_CCA0884B519B43A9" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_37D9CE00A67048F6" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_84208D7779D34323" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_D88816D24E684470" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_D250CCC1A6134B7A" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_4BAD9AF8F364431F" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_D4E3F0EDA2584F74" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_A57480BAC12644D7" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_099DD92216B64968" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_0D6E033EA9584683" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_670571F599EB43D4" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_791694AEB9594E15" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_985E9A9BB33A40CC" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_3D097D5DB1774262" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_C5E35AC4D38B4AD4" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_C8B702FF06044A1C" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_F3E626DCAB264E81" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_1D7CDDBA0247412D" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_8333B043843C4402" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_539EFB81A2F94047" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_0B7F8B6B3B9B4293" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_2C26A086C0D94784" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_68D0254906BC4E40" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_0D31D38082A6402B" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_926590B4755049C5" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_F40DE9004A784E6F" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "A259_B1258E3EDF404419" && locParams.Count == 7) locParams.RemoveAt(3);
			if (pclass == "A259_BCE07B02B73A499C" && locParams.Count == 7) locParams.RemoveAt(3);
			if (pclass == "A259_BCE07B02B73A499C" && locParams.Count == 11) locParams.RemoveAt(3);
			if (pclass == "B94B_96AFC156482C44D3" && locParams.Count == 7) locParams.RemoveAt(0);
			if (pclass == "A259_E16270179D98452D" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_248DB792B8E644E1" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_8CE1413048184800" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_A33E5ECBC3864C21" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_3C8CF4AF69E44B82" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_35A0445BA44E4AAC" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_4C5EF5FF3D3C4192" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_65E4A768EEDA4105" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_AD2F6583FD0A4755" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_B1B6BBE2E91E4355" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_2F18EB2EEE17438F" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_EE3856EE6C334928" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_79B623E576244552" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "BD5A_F5E14F0918254A0C" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_A49D9AF7865D41E3" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_26F0820AC0CD456E" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "BD5A_068613D280684489" && locParams.Count == 6) locParams.RemoveAt(2);
			if (pclass == "A259_F6F88EE3C30C4190" && locParams.Count == 6) locParams.RemoveAt(1);
			if (pclass == "A259_C59C0B75CFAE4873" && locParams.Count == 6) locParams.RemoveAt(1);
			if (pclass == "A259_58A1E9F87B39412E" && locParams.Count == 6) locParams.RemoveAt(1);
			if (pclass == "A259_D3CDF50F088B4E2E" && locParams.Count == 6) locParams.RemoveAt(1);
			// This rule keys on a class name written with "±" separators instead of the prefixed
			// identifiers around it, and drops the first two of nine entries.
			if (pclass == "Root±140±10±10±90±50±10" && locParams.Count == 9) { locParams.RemoveAt(1); locParams.RemoveAt(0); }
			// Index 3 goes before index 2 so that original entries 2 and 3 are the ones removed;
			// in the other order the second removal would hit original entry 4.
			if (pclass == "BD5A_AD582DFB91284099" && locParams.Count == 9) { locParams.RemoveAt(3); locParams.RemoveAt(2); }
			if (pclass == "BD5A_413CE67A9D0F4B0D" && locParams.Count == 6) locParams.RemoveAt(3);
			if (pclass == "B94B_04B03170149E44BB" && locParams.Count == 3) locParams.RemoveAt(0);
			if (pclass == "B94B_0BE21F24310F4B1C" && locParams.Count == 3) locParams.RemoveAt(0);
			if (pclass == "B94B_C978115865BC4181" && locParams.Count == 3) locParams.RemoveAt(0);
			if (pclass == "B2AE_F62BE728F60E4BE5" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "B2AE_82A040AEF026403A" && locParams.Count == 8) locParams.RemoveAt(0);
			if (pclass == "B2AE_C71AD39EB7EB4E6E" && locParams.Count == 7) locParams.RemoveAt(0);
			if (pclass == "B2AE_C6320169EA5B4F23" && locParams.Count == 7) locParams.RemoveAt(0);
			if (pclass == "ACBD_133AD11A0ABB45E3" && locParams.Count == 3) locParams.RemoveAt(0);
			if (pclass == "ACBD_AFBAC8DE5FB94321" && locParams.Count == 6) locParams.RemoveAt(0);
			if (pclass == "ACBD_AB665ECC1F8A4DDE" && locParams.Count == 3) locParams.RemoveAt(0);
			if (pclass == "ACBD_9171DB670BFF400C" && locParams.Count == 3) locParams.RemoveAt(0);
			if (pclass == "A259_F8A667F480784D29" && locParams.Count == 2) locParams.RemoveAt(0);
			if (pclass == "A259_7542E72CE9B84073" && locParams.Count == 2) locParams.RemoveAt(0);
			if (pclass == "A259_06B7D7D73F4C4B17" && locParams.Count == 2) locParams.RemoveAt(0);
			if (pclass == "B94B_A66A3A23F44E414C" && locParams.Count == 2) locParams.RemoveAt(1);
			if (pclass == "B94B_C8AB99578433437B" && locParams.Count == 3) locParams.RemoveAt(2);
			if (pclass == "B94B_CE027D8DA8334C92" && locParams.Count == 3) locParams.RemoveAt(1);
			if (pclass == "B94B_0BF090951C89440A" && locParams.Count == 3) locParams.RemoveAt(1);
			if (pclass == "B94B_AB2FC1A132A14053" && locParams.Count == 4) locParams.RemoveAt(1);
			if (pclass == "B94B_72BB8A3419E44F47" && locParams.Count == 5) locParams.RemoveAt(3);
			if (pclass == "B94B_C2ED9E2D96B441DC" && locParams.Count == 5) locParams.RemoveAt(0);

			// Every rule above leaves at least one entry, so this rebuild only fails on a list
			// that was already empty.
			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclass + "[" + lparams + locParams[locParams.Count - 1] + "]";
			return true;
		}

		/// <summary>
		/// Leaves aLocation untouched and always reports false.
		/// </summary>
		private static bool RepairBigLocationExtraParameters(ref string aLocation)
		{
			return false;
		}

		/// <summary>
		/// For two classes, removes the entry at index 5 when the count matches a fixed trigger. In
		/// a full location the trigger is 7 entries with no direction word and 8 with one. In a
		/// short location (IsShortLoc) the trigger is 6 entries, whatever the direction words.
		/// Returns true only when the rebuilt string differs from the input.
		/// </summary>
		private static bool RemoveSixthParameter(string pclass, ref string aLocation, bool IsShortLoc)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			// boxU is true when any of the six listed words is a whole entry of the list.
			// List.IndexOf compares entire strings, so a word inside a longer entry does not
			// count. The count limits below allow one more entry when such a word is present.
			bool boxU =
				(locParams.IndexOf("Спереди") >=0) ||
				(locParams.IndexOf("Сзади") >=0) ||
				(locParams.IndexOf("Слева") >=0) ||
				(locParams.IndexOf("Справа") >=0) ||
				(locParams.IndexOf("Сверху") >=0) ||
				(locParams.IndexOf("Снизу")>=0);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}

			if (pclassClear == "A259_47281E0BE9CB4E73" || pclassClear == "A259_3D2724F355124B43")
			{
				if (!IsShortLoc)
				{
					// Example: a full location of one of these classes with a direction word and 8
					// entries loses entry 5 and keeps 7; without a direction word it is trimmed
					// only at 7 entries, leaving 6.
					if (boxU && locParams.Count == 8)
					{
						locParams.RemoveAt(5);
					}
					if (!boxU && locParams.Count == 7)
					{
						locParams.RemoveAt(5);
					}
				}
				else
				{
					if (locParams.Count == 6)
						locParams.RemoveAt(5);
				}
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;
		}

		/// <summary>
		/// For twelve listed classes, ensures the first parameter is "Да" or "Нет". When it is
		/// anything else, "Нет" is inserted in front and every existing entry moves one position
		/// right. A first entry already holding either value is kept, so a second run changes
		/// nothing. Returns whether the string changed.
		/// </summary>
		private static bool InsertMissingYesNoParameter(string pclass, ref string aLocation, bool IsShortLoc)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			bool boxU =
				(locParams.IndexOf("Спереди") >=0) ||
				(locParams.IndexOf("Сзади") >=0) ||
				(locParams.IndexOf("Слева") >=0) ||
				(locParams.IndexOf("Справа") >=0) ||
				(locParams.IndexOf("Сверху") >=0) ||
				(locParams.IndexOf("Снизу")>=0);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}

			if (pclassClear == "_E6A011FE02884732")
			{
				// Reading locParams[0] needs a non-empty list for these classes; an empty one
				// throws. Example: ["12","273"] becomes ["Нет","12","273"].
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_B0D7A61F7182446D")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_2F8215C5E04945DF")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_2FD3056A6DCA463D")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_A04C3DA80D3C4CAE")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_40BEADFB246A4345")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_F4800D813CCB406B")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_AAAB64FC04F04D08")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_64A906D4E5D44A71")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_E1848EF19EA549E8")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_AA0C5ACD3B754BFA")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}
			if (pclassClear == "_04113D1195FC4197")
			{
				if (!(locParams[0]=="Да" || locParams[0]=="Нет"))
				{
					locParams.Insert(0, "Нет");
				}			
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;
		}

		/// <summary>
		/// For two classes, rewrites a pair of equal values that stand on either side of two "273"
		/// entries. The positions depend on the layout. With a direction word the values are at 3
		/// and 7 around 4 and 6. With an S word and no direction word they are at 2 and 6 around 3
		/// and 5. With neither they are at 1 and 5 around 2 and 4, so each layout shifts the group
		/// by one place. Returns whether the string changed.
		/// </summary>
		private static bool RepairFiguresPairedWith273(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			bool boxU =
				(locParams.IndexOf("Спереди") >=0) ||
				(locParams.IndexOf("Сзади") >=0) ||
				(locParams.IndexOf("Слева") >=0) ||
				(locParams.IndexOf("Справа") >=0) ||
				(locParams.IndexOf("Сверху") >=0) ||
				(locParams.IndexOf("Снизу")>=0);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}

			// S marks a list holding one of three listed words. S2 takes S only without a
			// direction word, and W covers lists with neither. A list with both kinds of word
			// therefore follows the boxU branch alone, and the three branches exclude one another.
			bool S=
				(locParams.IndexOf("Стандартный") >=0) ||
				(locParams.IndexOf("Расширенный") >=0) ||
				(locParams.IndexOf("Упрощенный") >=0);

			bool S2 = S && !boxU;
			bool W = !boxU && !S;

			// For this class a "7" pair becomes "6,3", and "12", "16" and "18" pairs become "10"
			// in the S2 and boxU layouts, while the W layout only handles "7". Both ends must
			// carry the same value, and only the two ends are rewritten. Example in the S2 layout:
			// [a,b,"12","273",c,"273","12"] becomes [a,b,"10","273",c,"273","10"].
			if (pclassClear == "_AA0C5ACD3B754BFA")
			{
				if (S2)
				{
					// This reads index 6, so an S2 list for this class needs at least seven
					// entries. The boxU checks read up to index 7 and the W check up to index 5; a
					// shorter list throws.
					if (locParams[2] == "7" && locParams[3] == "273" && locParams[5] == "273" && locParams[6] == "7")
					{
						locParams[2] = "6,3";
						locParams[6] = "6,3";
					}
					// The checks run in sequence, but a value already rewritten to "6,3" or "10"
					// matches none of the later ones, so at most one rewrite applies per branch.
					if (locParams[2] == "12" && locParams[3] == "273" && locParams[5] == "273" && locParams[6] == "12")
					{
						locParams[2] = "10";
						locParams[6] = "10";
					}
					if (locParams[2] == "16" && locParams[3] == "273" && locParams[5] == "273" && locParams[6] == "16")
					{
						locParams[2] = "10";
						locParams[6] = "10";
					}
					if (locParams[2] == "18" && locParams[3] == "273" && locParams[5] == "273" && locParams[6] == "18")
					{
						locParams[2] = "10";
						locParams[6] = "10";
					}
				}
				if (boxU)
				{
					if (locParams[3] == "7" && locParams[4] == "273" && locParams[6] == "273" && locParams[7] == "7")
					{
						locParams[3] = "6,3";
						locParams[7] = "6,3";
					}
					if (locParams[3] == "12" && locParams[4] == "273" && locParams[6] == "273" && locParams[7] == "12")
					{
						locParams[3] = "10";
						locParams[7] = "10";
					}
					if (locParams[3] == "16" && locParams[4] == "273" && locParams[6] == "273" && locParams[7] == "16")
					{
						locParams[3] = "10";
						locParams[7] = "10";
					}
					if (locParams[3] == "18" && locParams[4] == "273" && locParams[6] == "273" && locParams[7] == "18")
					{
						locParams[3] = "10";
						locParams[7] = "10";
					}
				}
				if (W)
				{
					if (locParams[1] == "7" && locParams[2] == "273" && locParams[4] == "273" && locParams[5] == "7")
					{
						locParams[1] = "6,3";
						locParams[5] = "6,3";
					}	
				}
			}
			// For this class the mapping runs the other way: a "6,3" pair around the two "273"
			// entries becomes "7" in all three layouts.
			if (pclassClear == "_04113D1195FC4197")
			{
				if (S2)
				{
					if (locParams[2] == "6,3" && locParams[3] == "273" && locParams[5] == "273" && locParams[6] == "6,3")
					{
						locParams[2] = "7";
						locParams[6] = "7";
					}	
				}

				if (boxU)
				{
					if (locParams[3] == "6,3" && locParams[4] == "273" && locParams[6] == "273" && locParams[7] == "6,3")
					{
						locParams[3] = "7";
						locParams[7] = "7";
					}			
				}

				if (W)
				{
					if (locParams[1] == "6,3" && locParams[2] == "273" && locParams[4] == "273" && locParams[5] == "6,3")
					{
						locParams[1] = "7";
						locParams[5] = "7";
					}	
				}	
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;		
		}

		/// <summary>
		/// For two classes, changes a first parameter of "2,2" to "2,4" and of "2.2" to "2.4",
		/// keeping whichever decimal separator the value uses. Other values and positions are left
		/// alone, and the method returns whether the string changed. Entry 0 is read directly, so
		/// the list must be non-empty for these classes.
		/// </summary>
		private static bool ReplaceFirstValue22With24(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			bool boxU =
				(locParams.IndexOf("Спереди") >=0) ||
				(locParams.IndexOf("Сзади") >=0) ||
				(locParams.IndexOf("Слева") >=0) ||
				(locParams.IndexOf("Справа") >=0) ||
				(locParams.IndexOf("Сверху") >=0) ||
				(locParams.IndexOf("Снизу")>=0);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}

			bool S=
				(locParams.IndexOf("Стандартный") >=0) ||
				(locParams.IndexOf("Расширенный") >=0) ||
				(locParams.IndexOf("Упрощенный") >=0);

			bool S2 = S && !boxU;
			bool W = !boxU && !S;

			if (pclassClear == "BD5A_311A95201B7A4261" ||
				pclassClear == "BD5A_38C3E3609DC947BE")
			{
				if (locParams[0] == "2,2")
				{
					locParams[0] = "2,4";
				}
				if (locParams[0] == "2.2")
				{
					locParams[0] = "2.4";
				}
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;
		}

		/// <summary>
		/// Inserts a material code right after the material entry when the list has a fixed trigger
		/// length for its layout. S2 lists of 9 entries read the material at index 6 and insert at
		/// 7. Lists of 10 with a direction word read at 7 and insert at 8. W lists of 5 read at 2
		/// and insert at 3. The layouts exclude one another, so at most one insertion happens per
		/// call. Afterwards the list is one entry longer than its trigger, so a second call leaves
		/// it unchanged.
		/// </summary>
		private static bool InsertMaterialClass(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			bool boxU =
				(locParams.IndexOf("Спереди") >= 0) ||
				(locParams.IndexOf("Сзади") >= 0) ||
				(locParams.IndexOf("Слева") >= 0) ||
				(locParams.IndexOf("Справа") >= 0) ||
				(locParams.IndexOf("Сверху") >= 0) ||
				(locParams.IndexOf("Снизу") >= 0);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}

			bool S =
				(locParams.IndexOf("Стандартный") >= 0) ||
				(locParams.IndexOf("Расширенный") >= 0) ||
				(locParams.IndexOf("Упрощенный") >= 0);

			bool S2 = S && !boxU;
			bool W = !boxU && !S;

			// is14xxx marks five classes for which one steel maps to a different code in
			// GetMaterialClass.
			bool is14xxx = (pclassClear == "Root±160±30±80±10" ||
							pclassClear == "Root±160±30±70±10" ||
							pclassClear == "Root±160±30±70±20" ||
							pclassClear == "Root±160±30±80±20" ||
							pclassClear == "Root±160±30±80±30");

			// Example: an S2 list of 9 whose entry 6 is "Сталь 10 ГОСТ 1050-2013" gets "01"
			// inserted at index 7, and its former entry 7 moves to index 8. A material missing
			// from the table still gets an entry, the placeholder "-".
			string matclass = string.Empty;

			if (S2 && locParams.Count == 9)
			{
				matclass = GetMaterialClass(locParams[6], is14xxx);
				locParams.Insert(7, matclass);
			}

			if (boxU && locParams.Count == 10)
			{
				matclass = GetMaterialClass(locParams[7], is14xxx);
				locParams.Insert(8, matclass);
			}

			if (W && locParams.Count == 5)
			{
				matclass = GetMaterialClass(locParams[2], is14xxx);
				locParams.Insert(3, matclass);
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;
		}
		/// <summary>
		/// Looks up the code for an exact material name; any name not listed, including one with
		/// different spacing or wording, yields "-". All listed names are distinct, so at most one
		/// assignment fires and the order of the checks does not affect the result. For "Сталь 15
		/// ГОСТ 1050-2013" the flag picks "01" over "03".
		/// </summary>
		private static string GetMaterialClass(string materialName, bool is14xxx)
		{
			string Name = "-";

			if (materialName == "АД1 ГОСТ 4784-97") Name = "37";
			if (materialName == "АМг5 ГОСТ 4784-97") Name = "31";
			if (materialName == "АМц ГОСТ 4784-97") Name = "43";
			if (materialName == "АМг5П ГОСТ 4784-97") Name = "31";
			if (materialName == "Без указания материала") Name = "-";
			if (materialName == "Д18 ГОСТ 4784-97") Name = "36";
			if (materialName == "Д19 ГОСТ 4784-97") Name = "42";
			if (materialName == "Л63 ГОСТ 15527-2004") Name = "33";
			if (materialName == "М2 ГОСТ 859-2014") Name = "39";
			if (materialName == "М3 ГОСТ 859-2014") Name = "38";
			if (materialName == "СТ2 ОСТ 14-2-188-86") Name = "00";
			if (materialName == "СТ3 ОСТ 14-15-193-86") Name = "02";
			if (materialName == "Сталь 09Г2 ГОСТ 19281-2014") Name = "10";
			if (materialName == "Сталь 10 ГОСТ 1050-2013") Name = "01";
			if (materialName == "Сталь 10 ТУ 3-80-80") Name = "01";
			if (materialName == "Сталь 10кп 1050-2013") Name = "01";
			if (materialName == "Сталь 12Х18Н10Т ГОСТ 5632-2014") Name = "21";
			if (materialName == "Сталь 12Х18Н9Т ГОСТ 5632-2014") Name = "21";
			if (materialName == "Сталь 15 ГОСТ 1050-2013") Name = is14xxx ? "01" : "03";
			if (materialName == "Сталь 15кп ГОСТ 1050-2013") Name = "03";
			if (materialName == "Сталь 15 ТУ 3-80-80") Name = "03";
			if (materialName == "Сталь 30ХМА ГОСТ 4543-2016") Name = "11";
			return Name;
		}

		/// <summary>
		/// Replaces the entry "Сталь 45Г ГОСТ 4543-2016" with the same grade under "ГОСТ
		/// 1050-2013", wherever it stands and for every class. List.IndexOf returns only the first
		/// match, so a second identical entry stays as it is. Returns whether the string changed.
		/// </summary>
		private static bool UpdateSteel45GStandard(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}
			if (locParams.IndexOf( "Сталь 45Г ГОСТ 4543-2016") >= 0)
			{
				int index=locParams.IndexOf( "Сталь 45Г ГОСТ 4543-2016");;
				locParams[index] = "Сталь 45Г ГОСТ 1050-2013";
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;
		}

		/// <summary>
		/// Replaces the whole entry "УХЛЗ", whose last character is the Cyrillic letter З, with
		/// "УХЛ3", which ends in the digit 3. An entry that merely contains it is not touched. Only
		/// the first matching entry changes, and the class name plays no part.
		/// </summary>
		private static bool FixUhl3Spelling(ref string aLocation)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}
			if (locParams.IndexOf("УХЛЗ") >= 0)
			{
				int index = locParams.IndexOf("УХЛЗ");
				locParams[index] = "УХЛ3";
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;
		}

		/// <summary>
		/// For five classes, removes surplus entries according to the view flags, matching on the
		/// pclass argument rather than the class name read from aLocation. For the same class the
		/// 2D rules trigger at one entry more than the 3D rules. Returns whether the string
		/// changed.
		/// </summary>
		private static bool RemoveExtraParametersByView(string pclass, // based class
											bool is2d,
											bool is3d,
											bool isShort,
											ref string aLocation)
		{
			List<string> locParams = new List<string>();
			string locationOld = aLocation;
			int locStart = aLocation.IndexOf("[");
			GetLocParams(aLocation, locStart, locParams);

			string pclassClear = string.Empty;
			string pref = string.Empty;
			if (aLocation.IndexOf(cPart) > -1)
			{
				pclassClear = aLocation.Substring(5, locStart - 5);
				pref = cPart;
			}
			else if (aLocation.IndexOf(cShortLoc) > -1)
			{
				pclassClear = aLocation.Substring(9, locStart - 9);
				pref = cShortLoc;
			}

			// FD51 E539 D04F D566 B746
			if (pclass == "A259_FD51AEB142C14039" ||
				pclass == "A259_E539FECE754243FA" ||
				pclass == "A259_D04F580C92714DC4" ||
				pclass == "A259_D566AF6727CE4DA3" ||
				pclass == "A259_B7D466B612184360")
			{
				if (is2d)
				{
					if (pclass == "A259_FD51AEB142C14039" && locParams.Count == 4)
					{
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_E539FECE754243FA" && locParams.Count == 4)
					{
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_D04F580C92714DC4" && locParams.Count == 5)
					{
						// Index 2 goes before index 1, so entries 1 and 2 of the original list are
						// removed and entry 0 stays: [a,b,c,d,e] becomes [a,b,d,e] and then
						// [a,d,e].
						locParams.RemoveAt(2);
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_D566AF6727CE4DA3" && locParams.Count == 4)
					{
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_B7D466B612184360" && locParams.Count == 5)
					{
						locParams.RemoveAt(1);
					}
				}

				// When is2d and is3d are both true, the 3D rules see the list already shortened by
				// the 2D rules; A259_FD51AEB142C14039 with 4 entries drops to 3 and then to 2.
				if (is3d)
				{
					if (pclass == "A259_FD51AEB142C14039" && locParams.Count == 3)
					{
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_E539FECE754243FA" && locParams.Count == 3)
					{
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_D04F580C92714DC4" && locParams.Count == 4)
					{
						locParams.RemoveAt(2);
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_D566AF6727CE4DA3" && locParams.Count == 3)
					{
						locParams.RemoveAt(1);
					}
					if (pclass == "A259_B7D466B612184360" && locParams.Count == 4)
					{
						locParams.RemoveAt(1);
					}
				}
			}

			string lparams = string.Empty;
			for (int i = 0; i <= locParams.Count - 2; i++)
				lparams = lparams + locParams[i] + ";";
			aLocation = pref + pclassClear + "[" + lparams + locParams[locParams.Count - 1] + "]";

			return locationOld != aLocation;
		}
	}
}
