/*
 * Builds the language list. On Start it binds LangItemView so that each resolve creates a fresh
 * prefab instance, creates one item per language node under the scroll content, and routes each
 * item's click to the model's changeLang. OnDestroy removes the binding again. init has to be
 * called before Start, since Start reads the presenter's model.
 */
using System.Collections.Generic;
using System.Xml;
using app;
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Xml = utils.XmlDataAdapter;

namespace Kitchen
{
    public class LangsWindowView : MonoBehaviour, IWindowView
    {
        [Inject]
        private ILog _log;

        [Inject]
        private DiContainer _container;
        
        private LangsWindowPresenter _presenter;

        public Button leftBtn;
        public Button rightBtn;

        public Text title;
        public GameObject scrollContent;
        public GameObject langItemView;
        
        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (LangsWindowPresenter) presenter;
        }

        void Start()
        {
            // Skipped when a binding already exists, so a second picker does not add a duplicate
            // binding.
            if (!_container.HasBinding<LangItemView>())
            {
                _container.Bind<LangItemView>().FromComponentInNewPrefab(langItemView).AsTransient();
            }
            
            initLangsView();
        }
        
        private void initLangsView()
        {
            List<XmlNode> langs = _presenter.model.langs();
            foreach (XmlNode node in langs)
            {
                LangItemView item = _container.Resolve<LangItemView>();
                GameObject itemObj = item.gameObject;
                item.OnLangClicked += ((langId) =>
                {
                     _presenter.model.changeLang(langId);
                });
                itemObj.transform.SetParent(scrollContent.transform);
                // SetParent keeps the world transform by default, so the local scale is reset to
                // keep the prefab at its own size under the scroll content.
                itemObj.transform.localScale = Vector3.one;
                // The sibling index read after reparenting gives each item its position in the
                // list.
                item.updateView(Xml.attrAsString(node, "type"), Xml.attrAsString(node, "id"), itemObj.transform.GetSiblingIndex(), _presenter.model.getTitle(Xml.attrAsString(node, "type")));
            }

            if (langs.Count <= 6)
            {
                leftBtn.gameObject.SetActive(false);
                rightBtn.gameObject.SetActive(false);
            }
        }
        
        public void backPressed()
        {
            _presenter.closePressed();
        }

        public void leftPressed()
        {
        }

        public void rightPressed()
        {
        }

        void OnDestroy()
        {
            _container.Unbind<LangItemView>();
        }
    }
}
