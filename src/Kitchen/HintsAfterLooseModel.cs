/*
 * Holds the picture id and text for a hint popup, set through setData before the view reads them,
 * and closes the popup through the UI manager. HintsTypes holds four string keys naming kinds of
 * hint.
 */
using System;
using Engine;
using utils;
using Zenject;

namespace Kitchen
{
    /// <summary>
    /// Static fields rather than const, so they can be reassigned at run time.
    /// </summary>
    public class HintsTypes
    {
        public static string SERVE_CLIENTS_TYPE = "serveClients";
        public static string TIME_TYPE = "time";
        public static string ESSENTIAL_DISH_TYPE = "essentialDishNeed";
        public static string POSSIBLE_TO_LOSE_TYPE = "possibleToLose";
    }
    
    public class HintsAfterLooseModel : IHintsAfterLooseModel
    {
        private readonly IUIManager _uiManager;
        private readonly Xmls.GameXmlWrapper _gameXml;

        private string _picID;
        private string _text;


        public HintsAfterLooseModel(IUIManager uiManager, Xmls.GameXmlWrapper gameXml)
        {
            _uiManager = uiManager;
            _gameXml = gameXml;
        }
        
        public Action<string, object, object> OnChanged { get; set; }

        /// <summary>
        /// Must be called before the view's Start, which reads both values; picID must be a decimal
        /// index into the view's sprite array.
        /// </summary>
        public void setData(string picID, string text)
        {
            _picID = picID;
            _text = text;
        }

        public string GetPicID()
        {
            return _picID;
        }

        public string GetText()
        {
            return _text;
        }

        public void init()
        {
            
        }

        public void destroy()
        {
        }

        public void close()
        {
            _uiManager.closeWindow(this, null);
        }
    }
}
