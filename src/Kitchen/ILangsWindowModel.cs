/*
 * Language window model that lists language XML nodes, looks up a title by id, changes the
 * language by id, and closes.
 */
using System.Collections.Generic;
using System.Xml;

namespace Kitchen
{
	public interface ILangsWindowModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		List<XmlNode> langs();
        string getTitle(string id);
        void changeLang(string langId);
    }
}
