/*
 * Walks the hashtable tree that XMLParser builds, following a selector whose parts are separated
 * by '>'. Each tag name maps to a list of child nodes. The typed getters cast the single result,
 * so a selector must end on the kind of object requested.
 */
using System.Collections;
using UnityEngine;

public class XMLNode : Hashtable
{
	public XMLNodeList GetNodeList(string selector)
	{
		return (XMLNodeList)getObject(selector);
	}
	
	public XMLNode GetNode(string selector)
	{
		return (XMLNode)getObject(selector);
	}
	
	public string GetValue(string selector)
	{
		return (getObject(selector) as string);
	}
	
	object getObject(string selector)
	{
		// Example: "root>0>item>1>@id" takes list root, then index 0, then list item, then index
		// 1, then returns that node's @id attribute string.
		string[] selectorParts = selector.Split(new char[]{">"[0]});
		
		XMLNode node = this;
		XMLNodeList nodeList = null;
		
		bool foundList = false;
		
		for(int i = 0; i < selectorParts.Length; i ++)
		{
			// A part that follows a list must parse as an integer. int.Parse throws on anything
			// else, and an index past the list's end throws too.
			if(foundList)
			{
				// try to cast the next part of the selector as an int
				int currentSelectorAsInt = int.Parse(selectorParts[i]);
				// we'll try to get an XMLNode from the XMLNodeList at that index
				object nodeOrValue = node = (XMLNode)nodeList[currentSelectorAsInt];
				// reset this marker thingy
				foundList = false;
			}
			else
			{
				// we see if the current node has that part of the selector as a key
				object nodeOrValue = node[selectorParts[i]];
				
				if(nodeOrValue is ArrayList)
				{
					// if it does and it's an XMLNodeList, we hold onto it and
					// set a marker that'll tell us if next time through the loop
					// if we've found a list (if there's a next time through the loop)
					nodeList = (XMLNodeList)nodeOrValue;
					foundList = true;
				}
				else
				{
					// if this isn't the last part of the selctor,
					if(i != selectorParts.Length - 1)
					{
						string partsString = string.Empty;
						for (int j = 0; j <= i; j ++)
						{
							partsString += ">" + selectorParts[j];
						}
						Debug.Log("The " + selector + " selector targeted a value / node too high in the XMLNode structure. " +
							"You have: " + partsString);
					}
					// A string value, or null for a missing key, ends the walk at once even if
					// selector parts remain. In that case the leftover path is only logged.
					return nodeOrValue;
				}
			}
		}
		
		// A selector that ends on a list name returns the whole list. One that ends on an index
		// returns that node.
		if(foundList)
		{
			return nodeList;
		}
		
		return node;
	}
}
