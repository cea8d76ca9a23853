/*
 * The first use of Instance reads the table once in the private constructor; after that, every
 * lookup only queries the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player texts by key, read once from Resources/strings.json. A missing key returns the key.
/// </summary>
public class LocalizedStringScript {

	[System.Serializable]
	public class Entry {
		public string key;
		public string value;
	}

	[System.Serializable]
	public class Table {
		public Entry[] entries;
	}

	private static LocalizedStringScript _instance = null;
	public static LocalizedStringScript Instance {
		get {
			if (_instance == null) {
				_instance = new LocalizedStringScript();
			}
			return _instance;
		}
	}

	private Dictionary<string, string> _strings = new Dictionary<string, string>();

	private LocalizedStringScript() {
		Table table = JsonUtility.FromJson<Table>(Resources.Load<TextAsset>("strings").text);
		for (int i = 0; i < table.entries.Length; ++i) {
			// A key listed twice keeps its last value, because the indexer overwrites where Add
			// would throw.
			_strings[table.entries[i].key] = table.entries[i].value;
		}
	}

	/// <summary>
	/// Looks the key up exactly as given, with case counting.
	/// </summary>
	public string returnString(string in_key) {
		string value;
		if (_strings.TryGetValue(in_key, out value)) {
			return value;
		}
		return in_key;
	}
}
