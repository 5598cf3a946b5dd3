using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// One JSON value: an object (named members), an array, or a plain value (number, string, bool or null).
/// </summary>
public class Ferr_JSONValue {
	// mObject is set for an object, mArray for an array; otherwise mData holds the plain value:
	// an int, long, float, double, string, bool, or null.
	List<Ferr_JSONObject> mObject;
	List<Ferr_JSONValue>  mArray;
	object                mData;
	
	/// <summary>An empty object, ready for members to be set by name.</summary>
	public Ferr_JSONValue() {
		mObject = new List<Ferr_JSONObject>();
	}
	/// <summary>A plain value (int, long, float, double, string, bool or null), an array from an
	/// object[], or the contents of another Ferr_JSONValue (shared, not copied).</summary>
	public Ferr_JSONValue(object aValue) {
		SetValue(aValue);
	}
	/// <summary>An array. Elements may be plain values, nested object[] arrays or Ferr_JSONValues.</summary>
	public Ferr_JSONValue(object[] aArray) { SetValue(aArray); }
	
	public static implicit operator Ferr_JSONValue(float  aValue) { return new Ferr_JSONValue((object)aValue); }
	public static implicit operator Ferr_JSONValue(int    aValue) { return new Ferr_JSONValue((object)aValue); }
	public static implicit operator Ferr_JSONValue(string aValue) { return new Ferr_JSONValue((object)aValue); }
	public static implicit operator Ferr_JSONValue(bool   aValue) { return new Ferr_JSONValue((object)aValue); }
	
	/// <summary>The plain value: int, long, float, double, string, bool, or null. Null for objects and arrays too.</summary>
	public object data { get { return mData; } }
	
	/// <summary>Element count of an array, member count of an object, 0 for anything else.</summary>
	public int Length { get { return mArray != null ? mArray.Count : mObject != null ? mObject.Count : 0; } }
	
	/// <summary>
	/// A member by name. A dotted key walks nested objects: "items.purchased" is this["items"]["purchased"].
	/// Getting a missing key gives a null value (data null, Length 0), never a null reference.
	/// Setting sets a member of this object; setting on a value that isn't an object throws.
	/// </summary>
	public Ferr_JSONValue this[string aKey] {
		get {
			string[] keys = aKey.Split('.');
			Ferr_JSONValue cur = this;
			for (int i = 0; i < keys.Length && cur != null; i++) {
				Ferr_JSONObject member = cur.Find(keys[i]);
				cur = member == null ? null : member.val;
			}
			return cur ?? MakeNull();
		}
		set {
			SetMember(aKey, value ?? MakeNull());
		}
	}
	
	/// <summary>An array element. Out of range, or on a value that isn't an array, gives a null value, like a missing key.</summary>
	public Ferr_JSONValue this[int aIndex] {
		get {
			if (mArray == null || aIndex < 0 || aIndex >= mArray.Count) return MakeNull();
			return mArray[aIndex];
		}
	}
	
	/// <summary>Replaces this value with the one parsed from aText. Throws on text that isn't JSON.</summary>
	public void FromString(string aText) {
		mObject = null;
		mArray  = null;
		mData   = null;
		string text = aText.Trim();
		if (text.Length == 0) throw new Exception("Bad JSON Value: empty text");
		char first = text[0], last = text[text.Length - 1];
		
		if (text.Length >= 2 && first == '{' && last == '}') {
			mObject = new List<Ferr_JSONObject>();
			string[] members = Ferr_JSON._Split(text.Substring(1, text.Length - 2).Trim(), ',', true);
			for (int i = 0; i < members.Length; i++) {
				Ferr_JSONObject member = new Ferr_JSONObject(members[i]);
				SetMember(member.name, member.val); // A repeated name keeps its last value.
			}
		} else if (text.Length >= 2 && first == '[' && last == ']') {
			mArray = new List<Ferr_JSONValue>();
			string[] items = Ferr_JSON._Split(text.Substring(1, text.Length - 2).Trim(), ',', true);
			for (int i = 0; i < items.Length; i++) {
				Ferr_JSONValue item = MakeNull();
				item.FromString(items[i]);
				mArray.Add(item);
			}
		} else if (text.Length >= 2 && first == '"' && last == '"') {
			mData = Unquote(text);
		} else if (text == "true") {
			mData = true;
		} else if (text == "false") {
			mData = false;
		} else if (text != "null") {
			mData = ParseNumber(text);
		}
	}
	
	/// <summary>Compact JSON that FromString reads back to the same values.</summary>
	public override string ToString() {
		if (mObject != null || mArray != null) {
			int count = Length;
			string[] parts = new string[count];
			for (int i = 0; i < count; i++) {
				parts[i] = mObject != null ? mObject[i].ToString() : mArray[i].ToString();
			}
			return mObject != null ? "{" + string.Join(",", parts) + "}" : "[" + string.Join(",", parts) + "]";
		}
		if (mData == null)    return "null";
		if (mData is bool)    return (bool)mData ? "true" : "false";
		if (mData is string)  return Quote((string)mData);
		if (mData is float)   return ((float)mData).ToString("R", CultureInfo.InvariantCulture);
		if (mData is double)  return ((double)mData).ToString("R", CultureInfo.InvariantCulture);
		return Convert.ToString(mData, CultureInfo.InvariantCulture); // int or long
	}
	
	static Ferr_JSONValue MakeNull() {
		return new Ferr_JSONValue((object)null);
	}
	
	void SetValue(object aValue) {
		mObject = null;
		mArray  = null;
		mData   = null;
		if (aValue is Ferr_JSONValue) {
			Ferr_JSONValue other = (Ferr_JSONValue)aValue;
			mObject = other.mObject;
			mArray  = other.mArray;
			mData   = other.mData;
		} else if (aValue is object[]) { // object[][] and string[] arrive here too.
			object[] arr = (object[])aValue;
			mArray = new List<Ferr_JSONValue>(arr.Length);
			for (int i = 0; i < arr.Length; i++) {
				mArray.Add(arr[i] as Ferr_JSONValue ?? new Ferr_JSONValue(arr[i]));
			}
		} else if (aValue == null || aValue is bool || aValue is string || aValue is int || aValue is long || aValue is float || aValue is double) {
			mData = aValue;
		} else {
			throw new ArgumentException("Ferr_JSONValue can't hold a " + aValue.GetType().Name);
		}
	}
	
	Ferr_JSONObject Find(string aName) {
		if (mObject == null) return null;
		for (int i = 0; i < mObject.Count; i++) {
			if (mObject[i].name == aName) return mObject[i];
		}
		return null;
	}
	
	void SetMember(string aName, Ferr_JSONValue aVal) {
		if (mObject == null) throw new InvalidOperationException("Ferr_JSONValue: can't set \"" + aName + "\" on a value that isn't an object");
		Ferr_JSONObject member = Find(aName);
		if (member == null) {
			member = new Ferr_JSONObject(aName, aVal);
			mObject.Add(member);
		} else {
			member.val = aVal;
		}
	}
	
	static object ParseNumber(string aText) {
		int i; long l; double d;
		if (aText[0] == '-' || (aText[0] >= '0' && aText[0] <= '9')) {
			if (int.TryParse (aText, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i)) return i;
			if (long.TryParse(aText, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
			if (double.TryParse(aText, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d)) return d;
		}
		throw new Exception("Bad JSON Value: " + aText);
	}
	
	// Quotes and brackets inside strings are written as \u escapes, since Ferr_JSON._Split toggles
	// on \" too.
	static string Quote(string aText) {
		StringBuilder sb = new StringBuilder("\"");
		for (int i = 0; i < aText.Length; i++) {
			char c = aText[i];
			int  k = "\\\n\r\t".IndexOf(c);
			if      (k >= 0) sb.Append('\\').Append("\\nrt"[k]);
			else if (c < ' ' || c == '"' || c == '[' || c == ']' || c == '{' || c == '}') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		return sb.Append('"').ToString();
	}
	
	static string Unquote(string aText) {
		StringBuilder sb = new StringBuilder();
		int end = aText.Length - 1; // index of the closing quote
		for (int i = 1; i < end; i++) {
			char c = aText[i];
			if (c == '"') throw new Exception("Bad JSON String: " + aText);
			if (c != '\\') { sb.Append(c); continue; }
			if (++i >= end) throw new Exception("Bad JSON String: " + aText);
			int k = "\"\\/bfnrt".IndexOf(aText[i]);
			if (k >= 0) {
				sb.Append("\"\\/\b\f\n\r\t"[k]);
			} else if (aText[i] == 'u' && i + 4 < end) {
				sb.Append((char)int.Parse(aText.Substring(i + 1, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture));
				i += 4;
			} else {
				throw new Exception("Bad JSON String: " + aText);
			}
		}
		return sb.ToString();
	}
}
