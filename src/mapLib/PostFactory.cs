/*
 * Zenject factory creating a Post from an id and an XML node.
 */
using System.Xml;
using Zenject;

namespace mapLib
{
	public class PostFactory:PlaceholderFactory<int, XmlNode, Post>
	{}
}
