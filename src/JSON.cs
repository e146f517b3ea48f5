/*
 * Turns JSON text into nested Hashtable and ArrayList objects in one character-by-character pass,
 * keeping every scalar value, numbers and literals included, as its raw string text. The variables
 * node and array hold the object or array being filled, and inArray says which of them takes
 * values. The stack holds enclosing containers so a closing bracket can return to them. A colon
 * sets the key, and a value is stored when a comma, a closing bracket or the end of input follows
 * it.
 */
using System.Collections;
using UnityEngine;


public class JSON : MonoBehaviour
{
	/**
	 * Parse a JSON string to hashtable 
     *
     * \param json JSON formatted string
     * \return JSON string represented in a Hashtable format
	 */
    public static Hashtable ParseJSON(string json)
    {
        json = json.Trim();
        Hashtable node = new Hashtable();
        ArrayList stack = new ArrayList();
        ArrayList array = new ArrayList();

        bool valueEnded, inString; 
        char JSON_QUOTE = "\"".ToCharArray()[0];

        inString = false; 
        valueEnded = false;
        string token, key;
        token = string.Empty;
        key = string.Empty;
        var inArray = false;

        object parent;
        // Starting at 1 and stopping before the last character skips the outer braces, so the root
        // object is filled directly.
        for (int i = 1; i < json.Length - 1; i++)
        {
            char current = json[i];
            if (inString && current == '\\')
            {
                // The backslash and the next character are both kept, so escapes stay undecoded:
                // a\"b becomes the token a\"b, and the escaped quote does not end the string.
                token += current; token += json[++i];
            }
            else if (current == JSON_QUOTE)
            {
                if (inString)
                {
                    // valueEnded records that a quoted value closed, so an empty string "" is
                    // still stored though its token is empty.
                    inString = false; valueEnded = true;
                }
                else
                {
                    inString = true; token = string.Empty;
                }
            }
            else if (inString) { token += current; }
            else if (current == "{".ToCharArray()[0])
            {
                if (inArray)
                {
                    // An object inside an array: the array is pushed so the matching closing brace
                    // returns to it.
                    node = new Hashtable();
                    array.Add(node);
                    stack.Add(array);
                    inArray = false;
                }
                else
                {
                    // The key read before the colon names the new child object.
                    node[key] = new Hashtable();
                    stack.Add(node);
                    node = (Hashtable)node[key]; key = string.Empty;
                }
            }
            else if (current == "[".ToCharArray()[0])
            {
                if (inArray)
                {
                    array.Add(new ArrayList());
                    stack.Add(array);
                    array = (ArrayList)array[array.Count - 1];
                }
                else
                {
                    array = new ArrayList();
                    stack.Add(node);
                    node[key] = array;
                    key = string.Empty;
                }
                inArray = true;
            }
            else if (current == "}".ToCharArray()[0] || current == "]".ToCharArray()[0])
            {
                // An empty token with no closed quote means there is nothing to store, as after a
                // nested closing bracket.
                if (valueEnded || token != string.Empty)
                {
                    if (inArray)
                    { 
                        array.Add(token);
                    }
                    else
                    {
                        node[key] = token; key = string.Empty;
                    }
                    valueEnded = false; token = string.Empty;
                }

                // The popped container's type decides whether the values that follow go to an
                // object or an array.
                parent = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                if (parent is Hashtable) 
                {
                    node = (Hashtable)parent; inArray = false;
                }
                else { 
                    array = (ArrayList)parent; inArray = true;
                }
            }
            else if (current == ":".ToCharArray()[0]) 
            {
                // Whitespace outside quotes is skipped, so unquoted values and keys after a colon
                // carry no spaces.
                key = token; valueEnded = false; token = string.Empty;
            } 
            else if (current == ",".ToCharArray()[0])
            {
                if (valueEnded || token != string.Empty)
                {
                    if (inArray)
                    {
                        array.Add(token);
                    }
                    else
                    {
                        node[key] = token; key = string.Empty;
                    }
                    valueEnded = false; token = string.Empty;
                }
            }
            else if (!char.IsWhiteSpace(current)) { token += current; }
        }
        // The loop never reaches the root's closing brace, so the root's last value is stored
        // here.
        if (valueEnded || token != string.Empty)
        {
            if (inArray) { array.Add(token); }
            else { node[key] = token; key = string.Empty; }
            valueEnded = false;
        }

        return node;
    }
}
