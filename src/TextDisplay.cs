/*
 * Turns keys, enum values and numbers into labels. Text checks the wording table, then removes the
 * first matching key prefix, then splits the rest into words. GetLabel picks a label method by the
 * object's runtime type. Most enum labels pass through Words, the shared CamelCase splitter.
 * Messages use Sentence, which also lowercases every later word that is not all capitals. Percent,
 * CompressedNumber and FormatTimeShort format counts for display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Every label shown to the player. Labels come from the key or enum name split into words; the
/// table holds only the keys whose wording can't be read off the name.
/// </summary>
public static class TextDisplay {
	/// <summary>
	/// Checked before any prefix removal or splitting by Text, LabelForItem and Sentence, so an
	/// entry replaces the whole generated label.
	/// </summary>
	static readonly Dictionary<string, string> wording = new Dictionary<string, string> {
		{ "PlayerActionPrimary", "Primary Action" },
		{ "PlayerActionSecondary", "Secondary Action" },
		{ "PlayerActionAlt", "Alternate Action" },
		{ "PathModeSpecified", "Specified Path" },
		{ "PathModeAuto", "Automatic Path" },
		{ "SwitchStateOn", "On" },
		{ "SwitchStateOff", "Off" },
		{ "PrefVideoKeyVSync", "Vertical Sync" },
		{ "QuitToMain", "Quit to Main Menu" },
		{ "FilterAnything", "Anything" },
		{ "InOut", "In and Out" },
		{ "AlreadyProduing", "Already producing" },
	};

	// Longest first, so "PrefInterfaceKey" is stripped before "PrefInterface".
	static readonly string[] keyPrefixes = {
		"PrefVideoOptionFramerate", "PrefVideoOptionWindowMode", "PrefVideoOptionVsync", "PrefVideoOption",
		"PrefVideoKey", "PrefInterfaceKey", "PrefInterface", "PrefAudio", "PlayerAction"
	};

	/// <summary>
	/// LabelForMathOperator indexes this by the operator's integer value, so position 0 holds
	/// "None" and position 11 holds "%". A value outside 0..11 falls back to the split name.
	/// </summary>
	static readonly string[] mathSymbols = { "None", "+", "-", "*", "/", "==", "!=", ">", ">=", "<", "<=", "%" };

	public static string Text(string text) {
		// Null and empty input return an empty label before any lookup.
		if (string.IsNullOrEmpty(text)) {
			return string.Empty;
		}
		string label;
		if (wording.TryGetValue(text, out label)) {
			return label;
		}
		foreach (string prefix in keyPrefixes) {
			// The length test leaves a key that equals a prefix whole, so "PlayerAction" gives
			// "Player Action". "PrefAudioMasterVolume" gives "Master Volume". The comparison is
			// ordinal, so culture does not change the match.
			if (text.Length > prefix.Length && text.StartsWith(prefix, StringComparison.Ordinal)) {
				return Words(text.Substring(prefix.Length));
			}
		}
		return Words(text);
	}

	public static string RawText(string text) {
		return text;
	}

	/// <summary>
	/// String is tested first, and the four specific enum types come before the general Enum test,
	/// which would otherwise catch them. Any other object returns its ToString unchanged.
	/// </summary>
	public static string GetLabel(object obj) {
		if (null == obj) {
			return string.Empty;
		}
		if (obj is string) {
			return Text((string)obj);
		}
		if (obj is ItemType) {
			return LabelForItem((ItemType)obj);
		}
		if (obj is BuildingType) {
			return LabelForBuilding((BuildingType)obj);
		}
		if (obj is StructureType) {
			return LabelForStructureType((StructureType)obj);
		}
		if (obj is RecipeType) {
			return LabelForRecipeType((RecipeType)obj);
		}
		if (obj is Enum) {
			return Text(obj.ToString());
		}
		return obj.ToString();
	}

	public static string LabelForItem(ItemType currentItem) {
		string name = currentItem.ToString();
		string label;
		// The table wins over the prefix rules, so "FilterAnything" gives "Anything" rather than
		// "Any Anything".
		if (wording.TryGetValue(name, out label)) {
			return label;
		}
		// The substring lengths 6, 9, 7 and 3 are the lengths of "Filter", "Knowledge", "Utility"
		// and "Gem".
		if (name.StartsWith("Filter", StringComparison.Ordinal)) {
			return "Any " + Words(name.Substring(6));
		}
		if (name.StartsWith("Knowledge", StringComparison.Ordinal)) {
			return Words(name.Substring(9)) + " Knowledge";
		}
		if (name.StartsWith("Utility", StringComparison.Ordinal)) {
			return Words(name.Substring(7));
		}
		if (name.StartsWith("Gem", StringComparison.Ordinal)) {
			return Words(name.Substring(3)) + " Gem";
		}
		return Words(name);
	}

	public static string LabelForNaturalResource(ItemType item) {
		// Wood and Stone are named by what they grow or lie as. Every other item keeps its item
		// label.
		if (item == ItemType.Wood) {
			return "Tree";
		}
		if (item == ItemType.Stone) {
			return "Rock";
		}
		return LabelForItem(item);
	}

	public static string LabelForBuilding(BuildingType type) {
		return Words(type.ToString());
	}

	public static string LabelForStructureType(StructureType type) {
		return Words(type.ToString());
	}

	/// <summary>
	/// Research recipes drop their "Research" prefix: callers write "Research " before the label.
	/// </summary>
	public static string LabelForRecipeType(RecipeType type) {
		string name = type.ToString();
		// The length test keeps a name that is exactly "Research" whole.
		if (name.Length > 8 && name.StartsWith("Research", StringComparison.Ordinal)) {
			return Words(name.Substring(8));
		}
		return Words(name);
	}

	public static string DescriptionForRecipe(RecipeType type) {
		return Crafting.GetRecipe(type).GenericDescription();
	}

	public static string ResearchCompletionMessage(RecipeType recType) {
		return "Research complete: " + LabelForRecipeType(recType);
	}

	public static string LabelForInvalidReason(InvalidReason invalidReason) {
		return Sentence(invalidReason.ToString());
	}

	public static string LabelForCraftError(CraftResult r) {
		return Sentence(r.ToString());
	}

	public static string LabelForLoadResult(LoadResult result) {
		return Sentence(result.ToString());
	}

	public static string LabelForMathOperator(MathOperator mathOperator) {
		int index = (int)mathOperator;
		// An in-range value gives its symbol, so index 3 gives "*".
		return index >= 0 && index < mathSymbols.Length ? mathSymbols[index] : Words(mathOperator.ToString());
	}

	public static string LabelForLogicType(LogicGateType logicGateType) {
		if (logicGateType == LogicGateType.None) {
			return "None";
		}
		// Every name other than None is upper-cased whole.
		return logicGateType.ToString().ToUpperInvariant();
	}

	public static string LabelForTriggerType(AgentTriggerType agentTriggerType) {
		return Words(agentTriggerType.ToString());
	}

	public static string LabelForActiveState(bool flag) {
		return flag ? "Active" : "Inactive";
	}

	public static string LabelForAccessType(AccessType accessType) {
		// Unlike the other enum label methods, this goes through Text, so the wording table and
		// the key prefixes apply.
		return Text(accessType.ToString());
	}

	public static string ShortLabelForTool(CursorTool cursorTool) {
		return Words(cursorTool.ToString());
	}

	/// <summary>
	/// 0.25 gives "25%".
	/// </summary>
	public static string Percent(float value) {
		// Math.Round rounds a midpoint to even: 0.125 gives 12.5, then 12, so the result is "12%".
		return (int)Math.Round(value * 100f) + "%";
	}

	/// <summary>
	/// 1500 gives "1.5k", 2000000 gives "2M".
	/// </summary>
	public static string CompressedNumber(int count) {
		if (count < 1000) {
			return count.ToString(CultureInfo.InvariantCulture);
		}
		if (count < 1000000) {
			// The "0.#" format keeps at most one decimal and drops a zero one: 12345 gives
			// "12.3k", and 2000 gives "2k".
			return (count / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "k";
		}
		return (count / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
	}

	/// <summary>
	/// A count of seconds: 45 gives "45s", 90 gives "1m 30s", 3900 gives "1h 5m".
	/// </summary>
	public static string FormatTimeShort(int count) {
		// Integer division splits the count: 90 gives minutes 1 and seconds 30.
		int minutes = count / 60;
		int seconds = count % 60;
		if (minutes == 0) {
			return seconds + "s";
		}
		if (minutes < 60) {
			return seconds == 0 ? minutes + "m" : minutes + "m " + seconds + "s";
		}
		// Seconds are dropped once an hour is reached: 3725 gives "1h 2m".
		return (minutes / 60) + "h " + (minutes % 60) + "m";
	}

	/// <summary>
	/// Splits a CamelCase name into words: "LumberMill" gives "Lumber Mill", "House2" gives
	/// "House 2".
	/// </summary>
	static string Words(string name) {
		StringBuilder builder = new StringBuilder(name.Length + 8);
		for (int i = 0; i < name.Length; i++) {
			char c = name[i];
			if (i > 0) {
				char previous = name[i - 1];
				bool nextIsLower = i + 1 < name.Length && char.IsLower(name[i + 1]);
				// A capital starts a word after a lowercase letter or a digit. Inside a run of
				// capitals, a capital followed by a lowercase letter also starts a word, so
				// "VSync" gives "V Sync". A digit starts a word after a letter.
				if ((char.IsUpper(c) && (char.IsLower(previous) || char.IsDigit(previous) || (char.IsUpper(previous) && nextIsLower)))
					|| (char.IsDigit(c) && char.IsLetter(previous))) {
					builder.Append(' ');
				}
			}
			builder.Append(c);
		}
		return builder.ToString();
	}

	/// <summary>
	/// A message in sentence case: "CanNotAfford" gives "Can not afford".
	/// </summary>
	static string Sentence(string name) {
		string label;
		if (wording.TryGetValue(name, out label)) {
			return label;
		}
		string[] words = Words(name).Split(' ');
		for (int i = 1; i < words.Length; i++) {
			// Words that are all capitals or digits keep their case, and the first word is never
			// changed: "NotEnoughMP" gives "Not enough MP".
			if (words[i].ToUpperInvariant() != words[i]) {
				words[i] = words[i].ToLowerInvariant();
			}
		}
		return string.Join(" ", words);
	}
}
