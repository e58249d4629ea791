/*
 * Language picker model. It supplies the language nodes from the wrapped XML and resolves each
 * one's localized title. On a selection it sets the active language from the id's prefix and
 * closes its window.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using Engine.Localization;
using Xmls;
using Zenject;

namespace Kitchen
{
    public class LangsWindowModel : ILangsWindowModel
    {
        [Inject]
        private ILog _log;

        [Inject]
        private readonly ILanguageSource _languageSource;

        private readonly ILocalization _localization;
        private readonly IUIManager _uiManager;
        private readonly LangsXmlWrapper _langsXML;

        public LangsWindowModel(
            IUIManager uiManager,
            LangsXmlWrapper langsXML,
            ILanguageSource languageSource,
            ILocalization localization)
        {
            _uiManager = uiManager;
            _langsXML = langsXML;
            _languageSource = languageSource;
            _localization = localization;
        }

        public System.Action<string, object, object> OnChanged { get; set; }

        public void close()
        {
            _uiManager.closeWindow(this);
        }

        public void destroy()
        {
        }

        public void init()
        {
        }

        public List<XmlNode> langs()
        {
            return _langsXML.getLangs();
        }
        
        public string getTitle(string lang)
        {
            // Only the part before the first underscore is used, upper-cased: "en_US" looks up
            // LANG_EN, and an id without an underscore is used whole.
            return _localization[$"LANG_{lang.Split('_')[0].ToUpper()}"];
        }
        
        public void changeLang(string langId)
        {
            _log.log($"Lang changed to :: {langId.Split('_')[0]}");
            // Only the prefix is stored, so "ru_RU" activates "ru".
            _languageSource.activeLanguage = langId.Split('_')[0];
            _uiManager.closeWindow(this, true);
        }
    }
}
