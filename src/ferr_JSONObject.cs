/*
 * Holds one JSON name/value pair. FromString splits the text on colons outside quotes and
 * brackets, strips quotes from the name and parses the rest as a Ferr_JSONValue. ToString writes
 * it back as "name":value.
 */
using System;

public class Ferr_JSONObject
{
    public string name;
    public Ferr_JSONValue val;

    public Ferr_JSONObject(string aText)
    {
        FromString(aText);
    }
    public Ferr_JSONObject(string aName, Ferr_JSONValue aVal)
    {
        name = aName;
        val = aVal;
    }

    public void FromString(string aText)
    {
        aText = aText.Trim();
        string[] nameVal = Ferr_JSON._Split(aText, ':', true);
        // Any colon outside quotes and brackets adds a part; for example, a:b:c gives three parts
        // and throws.
        if (nameVal.Length != 2)
        {
            throw new Exception("Bad JSON Object: " + aText);
        }
        // Every quote character is removed, including any inside the name.
        name = nameVal[0].Trim().Replace("\"", string.Empty);
        val = new Ferr_JSONValue();
        val.FromString(nameVal[1]);
    }

    public override string ToString()
    {
        // A null val is written as the literal null; the name is written without escaping.
        return '\"' + name + "\":" + (val == null ? "null" : val.ToString());
    }
}
