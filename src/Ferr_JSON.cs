using System;
using System.Collections.Generic;
using System.Reflection;

public static class Ferr_JSON {
	
	// State indication:
	public static bool failed = false;
	public static Exception error = null;
	
	/// <summary>
	/// Creates a Ferr_JSONValue object from a given text string! 
	/// </summary>
	/// <returns>Your new Ferr_JSONValue!</returns>
	/// <param name="aText">The JSON text string to create a Ferr_JSONValue from.</param>
	
	public static Ferr_JSONValue Parse(string aText) {
		Ferr_JSONValue val = null;
		// Resets the shared state on each call, so read failed and error right after Parse.
		failed = false;
		error = null;
		try {
			val = new Ferr_JSONValue();
			val.FromString(aText);
		} catch (Exception e) {
			error = e;
			failed = true;
		}
		// When parsing throws, the partly filled value is still returned, not null.
		return val;
	}
	
	public static Ferr_JSONValue MakeShallow(object obj) {
		Type t = obj.GetType ();
		// Only public instance fields are read. Properties are skipped.
		var fields = t.GetFields(BindingFlags.Instance | BindingFlags.Public); // We won't mess with private stuff, no.
		Ferr_JSONValue val = new Ferr_JSONValue ();
		for (int i = 0; i < fields.Length; i++) {
			var value = fields[i].GetValue(obj);
			// All numbers become float, so a long of 16777217 is stored as 16777216.
			if (value is float || value is int || value is double || value is long) {
				val[fields[i].Name] = Convert.ToSingle(value);
			} else if (value is string) {
				val[fields[i].Name] = (string)value;
			} else if (value is bool) {
				val[fields[i].Name] = (bool)value;
			} else { // If it's not a bool or number or string, just use its string form; null stays null.
				val[fields[i].Name] = value == null ? null : value.ToString();
			}
		}
		return val;
	}
	
	/// <summary>
	/// Performs a character-by-character split of a string, measuring { and [ brackets, and taking " into consideration.
	/// </summary>
	/// <returns>An array of the split strings.</returns>
	/// <param name="aText">The text to split.</param>
	/// <param name="aDelimeter">The delimeter character by which to split on.</param>
	/// <param name="aOuterOnly">Only counts brackets at the outermost level if set to true.</param>
	public static string[] _Split(string aText, char aDelimeter, bool aOuterOnly = false) {
		List<string> ret = new List<string>();
		string cur = string.Empty;
		bool inquote = false;
		int depth = 0;	// A simple count of how deep we are inside of brackets. 
		// Each of the following conditionals checks for an escape char... It doesn't check for the possibility that it happened with an escape backslash char!
		for (int i = 0; i < aText.Length; i++) {
			// Every quote toggles the flag, escaped ones included.
			if (aText[i] == '\"') {
				inquote = !inquote;
			}
			if (!inquote && (aText[i] == '{' || aText[i] == '[')) {
				depth++;
			}
			if (!inquote && (aText[i] == '}' || aText[i] == ']')) {
				depth--;
			}
			// Depth is updated before this check, so a delimiter directly after a closing bracket
			// still splits. _Split("a,[b,c],d", ',', true) gives a, [b,c], d. Without aOuterOnly
			// it gives a, [b, c], d.
			if (!aOuterOnly || depth <= 0) {
				if (!inquote && aText[i] == aDelimeter) {
					ret.Add(cur);
					cur = string.Empty;
					continue;
				}
			}
			cur += aText[i];
		}
		// "a,,b" keeps its empty middle piece, but "a," gives only a.
		if (cur != string.Empty) ret.Add(cur);// Unless it's empty, this final one should be added.
		return ret.ToArray();
	}
}
