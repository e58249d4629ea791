/*
 * Lottery exchange window view. Start registers the countdown label with the lottery timer helper.
 * It then shows either the exchange button or the close button, depending on whether enough fish
 * were collected, and fills the description, done and count texts from the lottery model.
 */
using Engine;
using Engine.Bindings;
using UnityEngine;
using UnityEngine.UI;
using app;
using kitchenLib;
using Xml = utils.XmlDataAdapter;
using Zenject;
using utils;

namespace Kitchen
{
    public class LotteryExchangeWindowView : MonoBehaviour, IWindowView
    {
        private LotteryExchangeWindowPresenter _presenter;
        
        [SerializeField]
        private Button _exchangeBtn;

        [SerializeField]
        private Button _closeBtn;
        
        [SerializeField]
        private Text _timerTF;
        
        [SerializeField]
        private Text _countTF;
        
        [SerializeField]
        private Text _doneTF;
        
        [SerializeField]
        private Text _descrTextTF;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (LotteryExchangeWindowPresenter) presenter;
        }

        void Start()
        {
            // closePressed is handed to the helper together with the label, which ties this timer
            // entry to the window's close path.
            app.Game.instance.user.lotteryModel.timerHelper.addData(TimeHelperType.LotteryExchangeHelper, _timerTF,
                closePressed);
            bool isCompleted = app.Game.instance.user.lotteryModel.completed();
            // Completed means currentFish is at least needFish. For example, 7 of 10 shows the
            // close button and a count text, while 10 of 10 shows the exchange button and the
            // completed text.
            _exchangeBtn.gameObject.SetActive(isCompleted);
            _closeBtn.gameObject.SetActive(!isCompleted);

            _descrTextTF.text =
                StringUtils.getTextWithEndingOvA("LOTTERY_EXCHANGE_DESCRIPTION",
                    app.Game.instance.user.lotteryModel.needFish);
            _doneTF.text = isCompleted ? app.Game.instance.getText("LOTTERY_EXCHANGE_COMPLETED") : string.Empty;
            _countTF.text =
                isCompleted
                    ? string.Empty
                    : StringUtils.getTextWithEndingOvA("LOTTERY_EXCHANGE_COUNT",
                        app.Game.instance.user.lotteryModel.currentFish);
        }

        public void onExchangeClick()
        {
            _presenter.onExchangeClick();
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }


    }
}
