/*
 * Turns an XML string into an XMLNode tree in one pass, character by character, driven by boolean
 * state flags. Each element becomes a node with "text" and "nodeName" entries, with attributes
 * under "@"-prefixed keys and children under their tag names as lists in document order.
 * parentStack holds the open ancestors, so closing tags can return to the parent. Processing
 * instructions and comments are skipped, and CDATA content is kept as text. For example, <a
 * x="1"><b>hi</b></a> gives root["a"][0]["@x"] = "1" and root["a"][0]["b"][0]["text"] = "hi".
 */
using System.Collections;

public class XMLParser 
{
    char lessthanChar = "<"[0],
         greaterthanChar = ">"[0],
         spaceChar = " "[0],
         quoteChar = "\""[0],
         slash = "/"[0],
         qmarkChar = "?"[0],
         equalsChar = "="[0],
         exclamationChar = "!"[0],
         dashChar = "-"[0],
         closingBracketChar = "]"[0];
    
    /// <summary>
    /// The returned node is a container, not the first element. Top-level elements sit in lists
    /// under its keys.
    /// </summary>
    public object Parse(string stringToParse){
        char c;
        string attrKey = null, attrValue, textStr, tagName;
        XMLNode currentNode, node, returnNode = new XMLNode();
        bool isQuote, isPastAttrEquals, isArrayElement, isAttrKey, skip, inComment, hasStarted, hasTextStarted;
        // Used as a stack. The last entry is the parent to restore when the current element
        // closes.
        XMLNodeList parentStack = new XMLNodeList();
        
        returnNode["text"] = "";
        currentNode = returnNode;
        isArrayElement = false; // flag for if we're reading a tag name, as opposed to its attributes
        isQuote = false;
        hasStarted = false;
        hasTextStarted = false; // flag for if we're inside a <? ... ?> part
        inComment = false;
        skip = false;
        isAttrKey = false;
        isPastAttrEquals = false;
        attrKey = "";
        attrValue = "";
        textStr = "";
        tagName = "";
        for(var i = 0; i < stringToParse.Length; i++)
        {
            c = stringToParse[i];
            // Lookahead and lookbehind default to 'x', so positions past either end of the string
            // never match a markup character.
            char c2 = "x"[0],
                 c3 = "x"[0],
                 c4 = "x"[0];
            if(i + 1 < stringToParse.Length)
            {
                c2 = stringToParse[i + 1];
            }
            
            if(i + 2 < stringToParse.Length)
            {
                c3 = stringToParse[i+2];
            }
            
            if(i > 0)
            { 
                c4 = stringToParse[i-1]; 
            }
                
            if(hasTextStarted)
            { // we're inside the <? part
                if(c == qmarkChar && c2 == greaterthanChar)
                {
                    hasTextStarted = false;
                    // Together with the loop increment, this steps past both characters of "?>".
                    i += 1;
                }
                continue;
            }
            else if(!isQuote && c == lessthanChar && c2 == qmarkChar)
            { // we're at the start of the <? part
                hasTextStarted = true;
                continue;
            }
            else if(inComment)
            { // we're inside the <!-- part
                
                // A comment ends at "-->", found by pairing the previous character with the
                // current and next ones. Any other "<!" construct is skipped in the same way until
                // a "-->".
                if(c4 == dashChar && c == dashChar && c2 == greaterthanChar)
                {
                    inComment = false;
                    i++;
                }
                continue;
            }
            else if(!isQuote && c == lessthanChar && c2 == exclamationChar)
            { // we're at the start of the <!-- part
                // The length test keeps Substring(i, 9) within the string.
                if((stringToParse.Length > i + 9) && (stringToParse.Substring(i, 9) == "<![CDATA["))
                { // if this comment is a CDATA section, its content is kept as text
                    skip = true; // flag to collect text until the end of CDATA
                    // Adding 8, then the loop increment, lands on the first character after
                    // "<![CDATA[".
                    i += (9 - 1); // skip over CDATA
                }
                else
                {
                    inComment = true; // flag to skip over this comment
                }
                continue;
            }
            else if(skip)
            {
                // end of CDATA
                if(c == closingBracketChar && c2 == closingBracketChar && c3 == greaterthanChar)
                {
                    skip = false;
                    // Adding 2, then the loop increment, moves past "]]>".
                    i += (3 - 1);
                }
                else
                { // add to text
                    // CDATA characters, including '<' and '&', go into the pending text as
                    // written.
                    textStr += c;
                }
                continue;
            }
            else if(hasStarted)
            { // we're past the <
                // The tag name is still being read. It ends at the first space or '>', and that
                // character is not added to the name.
                if(isArrayElement){
                    
                    if(c == spaceChar)
                    {
                        isArrayElement = false;
                    }
                    
                    else if(c == greaterthanChar)
                    {
                        isArrayElement = false;
                        hasStarted = false;
                    }
                    
                    // Runs on the same character that ended the name, so the element is opened or
                    // closed before any attributes are read.
                    if(!isArrayElement && (tagName.Length > 0))
                    {
                        // The name after the slash is not compared with the open element. Whatever
                        // is on top of parentStack is restored, and a closing tag with nothing
                        // open indexes -1 and throws.
                        if(tagName[0] == slash)
                        { // a closing tag
                            if(textStr.Length > 0){
                                // append to 'text' field
                                currentNode["text"] = (string)currentNode["text"] + textStr;
                            }
                            // clear text
                            textStr = "";
                            // clear tag name
                            tagName = "";
                            // top node we were pushed down from
                            currentNode = (XMLNode)parentStack[parentStack.Count - 1];
                            // Text buffered before a closing tag belongs to the element being
                            // closed. Text before an opening tag goes to the element that contains
                            // it.
                            parentStack.RemoveAt(parentStack.Count - 1);
                        }
                        else
                        {
                            if(textStr.Length > 0){
                                // append to 'text' field
                                currentNode["text"] = (string)currentNode["text"] + textStr;
                            }
                            // clear text
                            textStr = "";
                            // create new child
                            node = new XMLNode();
                            node["text"] = "";
                            node["nodeName"] = tagName;
                            // add child to parent
                            
                            if(currentNode[tagName] == null)
                            {
                                currentNode[tagName] = new XMLNodeList();
                            }
                            
                            ArrayList siblings = (ArrayList)(currentNode[tagName]);
                            
                            siblings.Add(node);
                            
                            // push parent onto stack
                            parentStack.Add(currentNode);
                            currentNode = node;
                            // clear tag name
                            tagName = "";
                        }
                        
                    }
                    else
                    {  // add to tag name
                        tagName += c;
                    }
                }
                else
                {
                    
                    // A self-closing "/>" is recognised only after the name has ended at a space,
                    // as in <br /> or <a x="1"/>. It restores the parent straight away.
                    if(!isQuote && c == slash && c2 == greaterthanChar)
                    {
                        // close the unary tag
                        hasStarted = false;
                        isAttrKey = false;
                        isPastAttrEquals = false;
                        // add last attribute to tag
                        
                        if(attrKey != null)
                        {
                            if(attrValue != null)
                            { 
                                currentNode["@" + attrKey] = attrValue;
                            }
                            else
                            {
                                currentNode["@" + attrKey] = true;
                            }
                        }
                        
                        // Together with the loop increment, this skips the '>' of "/>".
                        i++; // skip past end of  tag
                        // top node we were pushed down from
                        currentNode = (XMLNode)parentStack[parentStack.Count - 1];
                        parentStack.RemoveAt(parentStack.Count - 1);
                        // clear attribute key name
                        attrKey = "";
                        // clear attribute value
                        attrValue = "";
                    }
                    else if(!isQuote && c == greaterthanChar)
                    {
                        // close the tag
                        hasStarted = false;
                        isAttrKey = false;
                        isPastAttrEquals = false;
                        // add last attribute to tag
                        
                        if(attrKey != null)
                        {
                            currentNode["@" + attrKey] = attrValue;
                        }
                        
                        attrKey = "";
                        attrValue = "";
                    }
                    else if(isAttrKey)
                    {
                        // A space or '=' ends the key, and the parser moves on to expect a value.
                        if(c == spaceChar || c == equalsChar)
                        {
                            isAttrKey = false;
                            isPastAttrEquals = true;
                        }
                        else
                        {
                            attrKey += c;
                        }
                    }
                    else if(isPastAttrEquals)
                    {
                    
                        // The first quote opens the value. The second stores it under "@" + key
                        // and resets the key and value for the next attribute.
                        if(c == quoteChar)
                        {
                            if(isQuote)
                            {
                                isPastAttrEquals = false;
                            
                                currentNode["@" + attrKey] = attrValue;
                                
                                attrValue = "";
                                attrKey = "";
                                isQuote = false;
                            }
                            else
                            {
                                isQuote = true;
                            }
                        }
                        else if(isQuote)
                        {
                            // Inside quotes every character is kept, including '<', '>' and '/',
                            // because the markup branches above test !isQuote.
                            attrValue += c;
                        }
                        else if(c == spaceChar)
                        {
                            
                            // An unquoted space after the key stores the attribute with whatever
                            // value has been collected.
                            isPastAttrEquals = false;
                            currentNode["@" + attrKey] = attrValue;
                            
                            attrValue = "";
                            attrKey = "";
                        }
                    }
                    else if(c == spaceChar)
                    { // whitespace between attributes
                        continue;
                    }
                    else
                    {
                        // new attribute
                        isAttrKey = true;
                        attrKey = "" + c; // concatenating with "" causes String instead of Char
                        attrValue = "";
                        isQuote = false;
                    }
                }
            }
            else if(c == lessthanChar)
            {
                // new tag
                hasStarted = true;
                // The characters after '<' are collected as a tag name until a space or '>'
                // arrives.
                isArrayElement = true;
            }
            else
            {
                // Whitespace and newlines are kept, and entities such as &amp; stay as written.
                // Text after the last tag is never flushed into a node.
                textStr += c;
            }
        }
        
        return returnNode;
    }
}
