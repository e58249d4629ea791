/*
 * Declares the map's XML-backed post collection, which adds and finds posts and refreshes them for
 * a user level.
 */
using Engine.Net;
using LitJson;
using Server;
using System.Xml;

namespace mapLib
{
    public interface IPosts
    {
        XmlNode xml { get; set; }

        void addPost (int postId, int mapId);

        Post GetPost (int postId);

        int length { get; }

		int xmlPostCount { get; }

		XmlNode getPostXml (int post);

		void updatePosts (int userLevel);

        Post activePost {get;}
    }
}
