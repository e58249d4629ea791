/*
 * Holds the recipe XML for the cookie shape popup and closes the popup through the UI manager. A
 * chosen product id is passed to closeWindow as the window result, while a plain close passes
 * null.
 */
using System;
using System.Xml;
using Engine;
using UnityEngine;

namespace Kitchen
{

    public class CookiesShapeModel:ICookiesShapeModel
    {
        private readonly IUIManager _uiManager;



        public CookiesShapeModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        /// <summary>
        /// Set only by setData; the view reads it in its Start.
        /// </summary>
        public XmlNode recipiesXml {get; private set;}

        public void init(){
        }

        public void close(){
            _uiManager.closeWindow(this, null);
        }

        public void setData(XmlNode recipiesXml)
        {
            this.recipiesXml = recipiesXml;
        }

        public void shapeSelected(int prodId){
            _uiManager.closeWindow(this, prodId);
        }

        public Action<String,object, object> OnChanged {
            get;
            set;
        }

        public void destroy() { }
    }

}
