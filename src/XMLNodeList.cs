/*
 * The list of nodes that XMLParser keeps under a tag name and that XMLNode's selectors index.
 */
using System.Collections;

public class XMLNodeList : ArrayList
{
}
