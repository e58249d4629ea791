/*
 * Wraps game server calls as URLRequest objects handed to the injected HTTP service, passing the
 * caller's success and error callbacks through, mostly unchanged. initialization stores the user
 * id, auth key, server URL, full logs URL and optional session key. Most request methods then
 * append a short path to the stored server URL and start their form data from
 * _defaultUrlVariables, which carries those credentials. initialization and updateUrls both
 * rebuild the HTTP service's command whitelist from the stored log and install URLs. Log uploads,
 * resource status and install tracking build their data or URL differently, and levelComplete also
 * raises a static event after its callback runs.
 */
using System;
using System.Collections.Generic;
using Engine;
using Engine.Net;
using UnityEngine;
using Zenject;

namespace Net {
    /// <summary>
    /// Общение с сервером
    /// </summary>
    public class ServerFacade : IServerFacade {
        #region LOCALS

        /// <summary>
        /// Filled by Zenject field injection after the constructor has run, whereas _httpService
        /// arrives through the constructor and is usable at once.
        /// </summary>
        [Inject]
        private readonly IUIManager _uiManager;

        /// <summary>
        /// The only transport in this class: each request built here is passed to this service, and
        /// every call passes false as the second argument.
        /// </summary>
        private readonly IHTTPService _httpService;

        /// <summary>
        /// Sent as uid in every request built from _defaultUrlVariables; set by initialization and
        /// overwritten later by flashvarsGet.
        /// </summary>
        private string _userId;
        /// <summary>
        /// Sent as atk next to uid; only initialization assigns it, so it stays null until that
        /// call.
        /// </summary>
        private string _authKey;
        /// <summary>
        /// Prefix for most request URLs. While it is still null, C# string concatenation treats it
        /// as empty, so a request made before initialization carries only the bare path, for
        /// example /s/b.
        /// </summary>
        private string _serverUrl;
        /// <summary>
        /// Used whole as the destination of sendFullLog rather than appended to _serverUrl;
        /// updateWhitelist also checks it for the /mo/lo segment.
        /// </summary>
        private string _fullLogsUrl;
        /// <summary>
        /// Assigned only by updateUrls; sendInstall uses it as the base of its GET URL and
        /// updateWhitelist whitelists it when it is non-null.
        /// </summary>
        private string _installsUrl;
        /// <summary>
        /// Optional. _defaultUrlVariables adds it as ssn only when it is non-empty, so
        /// initialization's default of an empty string leaves ssn out of every request.
        /// </summary>
        private string _sessionKey;

        /// <summary>
        /// Static, so handlers are shared by all instances of the class. It is raised only from the
        /// success path of levelComplete, with the level id parsed to an int, after the caller's
        /// own handler has run.
        /// </summary>
        public static event ServerFacadeEventHandler OnLevenComplete;

        /// <summary>
        /// Only stores the service; URLs and credentials stay null until initialization or
        /// updateUrls assigns them.
        /// </summary>
        public ServerFacade(IHTTPService httpService) {
            _httpService = httpService;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Инициализирует переменные
        /// </summary>
        /// <param name="userId">id юзера</param>
        /// <param name="authKey">ключ авторизации</param>
        /// <param name="serverUrl">урл сервера</param>
        /// <param name="fullLogsUrl">урл для полных логов</param>
        /// <param name="sessionKey">ключ сессии</param>
        public void initialization(string userId, string authKey, string serverUrl, string fullLogsUrl,
            string sessionKey = "") {
            // Must run before the request methods, because they read the server URL and
            // credentials stored here. _installsUrl is not touched, so a value set by an earlier
            // updateUrls call survives re-initialization.
            _userId = userId;
            _authKey = authKey;
            _serverUrl = serverUrl;
            _fullLogsUrl = fullLogsUrl;
            _sessionKey = sessionKey;
            // Rebuilt here because _fullLogsUrl may have changed, and that URL decides whether
            // /mo/lo is whitelisted.
            updateWhitelist();
        }

        /// <summary>
        /// Отправляет запрос
        /// </summary>
        /// <param name="request">запрос</param>
        private void sendRequest(URLRequest request) {
            // Same call the other methods make directly on _httpService; the helper only fixes the
            // second argument to false, so the two forms behave the same.
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Update urls from server
        /// </summary>
        /// <param name="fullLogsUrl"></param>
        /// <param name="installsUrl"></param>
        public void updateUrls(string fullLogsUrl, string installsUrl) {
            // Replaces both URLs together. Passing null for installsUrl removes it from the
            // rebuilt whitelist and makes sendInstall build a URL that starts at ?data=.
            _fullLogsUrl = fullLogsUrl;
            _installsUrl = installsUrl;
            updateWhitelist();
        }

        /// <summary>
        /// Rebuilds the whitelist from scratch on each call, so entries for earlier URLs are not
        /// kept. It holds the base commands from RequestPrefix, plus /mo/lo when the full logs URL
        /// contains it, plus the whole install URL when one is set.
        /// </summary>
        private void updateWhitelist() {
            // Copied into a new list, so the additions below change this local list only, not the
            // sequence RequestPrefix returned.
            var whiteList = new List<string>(RequestPrefix.getWhiteListCommands());
            // Example: a full logs URL whose path contains /mo/lo matches, and the literal segment
            // /mo/lo is added rather than the whole URL. A null or non-matching URL adds nothing.
            if (_fullLogsUrl != null && _fullLogsUrl.IndexOf("/mo/lo") != -1) {
                whiteList.Add("/mo/lo");
            }

            if (_installsUrl != null) {
                // The whole install URL is whitelisted here, whereas the log case above adds only
                // the /mo/lo segment.
                whiteList.Add(_installsUrl);
            }

            // ToArray passes the service a separate array, so later changes to the local list do
            // not reach it.
            _httpService.setWhiteListCommands(whiteList.ToArray());
        }

        /// <summary>
        /// Покупает предмет распродажи
        /// </summary>
        /// <param name="currentMapId">Id текущей карты</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void buySaleItem(Action<object> completeHandler, Action<string> errorHandler,
            string currentMapId) {
            // The map id is sent under the key i, added to the credential fields from
            // _defaultUrlVariables; addKeyValues takes keys and values in alternating order.
            var request = new URLRequest() {
                url = _serverUrl + "/s/b",
                data = _defaultUrlVariables().addKeyValues("i", currentMapId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Получить предметы для распродажи
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        public void getShopSale(Action<object> completeHandler, Action<string> errorHandler) {
            // Sends only the credential fields; whatever the server returns goes to
            // completeHandler as is.
            var request = new URLRequest() {
                url = _serverUrl + "/s/g",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Запрашивает данные по всем переменным игры
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        public void flashvarsGet(Action<object> completeHandler, Action<string> errorHandler, string fbId,
            string offersIds) {
            // Overwrites the stored user id before the request is built. This request and every
            // later one then send fbId as uid instead of the id given to initialization.
            _userId = fbId;
            // v carries Application.version, Unity's application version string, and o carries the
            // offer ids string unchanged.
            var request = new URLRequest() {
                url = _serverUrl + "/mo/p",
                data = _defaultUrlVariables().addKeyValues(
                    "v", Application.version,
                    "o", offersIds),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Запрашивает данные по версиям ресурсов
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        public void filesVersionsGet(Action<object> completeHandler, Action<string> errorHandler,
            string deviceID) {
            // Same version field as flashvarsGet, plus the device id under d.
            var request = new URLRequest() {
                url = _serverUrl + "/mo/v",
                data = _defaultUrlVariables().addKeyValues(
                    "v", Application.version,
                    "d", deviceID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Запрашивает синхронизацию прогресса
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        public void syncProgress(Action<object> completeHandler, Action<string> errorHandler, string progress,
            string maxLevel, int debug) {
            // progress and maxLevel are sent as the caller's strings under d and l; debug is added
            // as the raw int without conversion.
            var request = new URLRequest() {
                url = _serverUrl + "/mo/s",
                data = _defaultUrlVariables().addKeyValues(
                    "d", progress,
                    "l", maxLevel,
                    "debug", debug),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Авторизует пользователя
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        /// <param name="guid">уникальный номер устройства</param>
        public void authorize(Action<object> completeHandler, Action<string> errorHandler, string guid) {
            // Chains two addKeyValues calls, so each call returns the dictionary it extended. p
            // takes Platform.name.
            var request = new URLRequest() {
                url = _serverUrl + "/a/i",
                data = _defaultUrlVariables().
                    addKeyValues("g", guid).
                    addKeyValues("p", Platform.name),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Отправляет на сервер шаги обучения пользователя
        /// </summary>
        /// <param name="tutorialState">статус обучения</param>
        public void tutorialUpdate(Action<object> completeHandler, Action<string> errorHandler,
            string tutorialState) {
            // The tutorial state string is forwarded unchanged under t.
            var request = new URLRequest() {
                url = _serverUrl + "/p/t",
                data = _defaultUrlVariables().addKeyValues(
                    "t", tutorialState),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Загружает данные по друзьям
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        public void friendsGet(Action<object> completeHandler, Action<string> errorHandler, string friendsIds) {
            // friendsIds is sent as one string under f; any joining of several ids must be done by
            // the caller.
            var request = new URLRequest() {
                url = _serverUrl + "/f/p",
                data = _defaultUrlVariables().addKeyValues(
                    "f", friendsIds),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Отправляет имя и аватар пользователя
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        public void sendUserNameAndAvatar(Action<object> completeHandler, Action<string> errorHandler,
            string name, string avatarLink) {
            // Name and avatar link go under n and i; neither is checked or encoded here.
            var request = new URLRequest() {
                url = _serverUrl + "/p/d",
                data = _defaultUrlVariables().addKeyValues(
                    "n", name,
                    "i", avatarLink),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Запрашивает старт уровня
        /// </summary>
        /// <param name="levelId">id уровня</param>
        /// <param name="isBonus">бонусный ли уровень</param>
        /// <param name="gameGUID">уникальный id сессии игры</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void levelStart(Action<object> completeHandler, Action<string> errorHandler, string levelId,
            string items, bool isBonus, string gameGUID) {
            // Bonus levels go to /bl/s and regular ones to /l/s; the keys and values are the same
            // for both.
            var request = new URLRequest() {
                url = _serverUrl + (isBonus ? "/bl/s" : "/l/s"),
                data = _defaultUrlVariables().addKeyValues(
                    "l", levelId,
                    // Предметы, с которыми начат уровень "id1:count1,id2:count2"
                    "i", items,
                    "g", gameGUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Запрашивает завершение уровня
        /// </summary>
        /// <param name="levelId">id уровня</param>
        /// <param name="gold">кол-во золота</param>
        /// <param name="status">статус завершения</param>
        /// <param name="task">выполнено - "true", не выполнено - "false"</param>
        /// <param name="isBonus">бонусный ли уровень</param>
        /// <param name="jsonWinKeys">сема с ключами, добавлняем key id + кол-во ключей</param>
        /// <param name="heartsCount">количество очков сердце</param>
        /// <param name="lotteryFish">количество лотерейных фишек</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void levelComplete(Action<object> completeHandler, Action<string> errorHandler, string levelId,
            int gold, bool status, string task, bool isBonus, string jsonWinKeys, int heartsCount,
            int lotteryFish) {
            // Example: a failed bonus run (status false, isBonus true) posts to /bl/c with s=0; a
            // passed regular run posts to /l/c with s=1. task is sent as the caller's string, not
            // converted.
            var request = new URLRequest() {
                url = _serverUrl + (isBonus ? "/bl/c" : "/l/c"),
                data = _defaultUrlVariables().addKeyValues(
                    "l", levelId,
                    "g", gold,
                    "s", status ? 1 : 0,
                    "t", task,
                    "a", jsonWinKeys,
                    "h", heartsCount,
                    "f", lotteryFish),
                onComplete = (object o) => {
                    // completeHandler is called directly here, so unlike the other methods it must
                    // not be null, and it runs before any event subscriber hears about the level.
                    completeHandler(o);
                    if (OnLevenComplete != null) {
                        // levelId must be an integer string such as 12, because Int32.Parse throws
                        // a FormatException otherwise; that would happen after the caller's
                        // handler has already run, and no subscriber would be notified.
                        OnLevenComplete(Int32.Parse(levelId));
                    }
                },
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Использует предмет
        /// </summary>
        /// <param name="itemId">Id предмета</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void itemsUse(Action<object> completeHandler, Action<string> errorHandler, string itemId) {
            // The item id goes under i.
            var request = new URLRequest() {
                url = _serverUrl + "/i/u",
                data = _defaultUrlVariables().addKeyValues("i", itemId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Даёт ежедневку
        /// </summary>
        /// <param name="completeHandler">обработчик завершения</param>
        public void dailyBonus(Action<object> completeHandler, Action<string> errorHandler) {
            // No payload beyond the credential fields.
            var request = new URLRequest() {
                url = _serverUrl + "/d/r",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Сообщает о пропуске уровня
        /// </summary>
        /// <param name="levelId">Id пройденного уровня</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void levelPass(Action<object> completeHandler, Action<string> errorHandler, string levelId) {
            // Regular levels only: the path is always /l/p, with no bonus variant as in levelStart
            // and levelComplete.
            var request = new URLRequest() {
                url = _serverUrl + "/l/p",
                data = _defaultUrlVariables().addKeyValues(
                    "l", levelId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Покупает оффер
        /// </summary>
        /// <param name="idOffer">Id оффера</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void buyOffer(Action<object> completeHandler, Action<string> errorHandler, string idOffer) {
            // The offer id goes under i; compare initOffer, which sends the same key to /o/i.
            var request = new URLRequest() {
                url = _serverUrl + "/o/b",
                data = _defaultUrlVariables().addKeyValues(
                    "i", idOffer),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Покупает предмет
        /// </summary>
        /// <param name="itemId">Id предмета</param>
        /// <param name="useItem">сразу использовать предмет</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void itemsBuy(Action<object> completeHandler, Action<string> errorHandler, string itemId,
            bool useItem = false) {
            // Convert.ToInt32 turns useItem into 1 or 0, so u is numeric; the default false sends
            // u=0.
            var request = new URLRequest() {
                url = _serverUrl + "/i/b",
                data = _defaultUrlVariables().addKeyValues(
                    "i", itemId,
                    "u", Convert.ToInt32(useItem)),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Обновляет время игры
        /// </summary>
        /// <param name="playTime">время игры</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void playTimeUpdate(Action<object> completeHandler, Action<string> errorHandler, int playTime) {
            // The int is sent unchanged under l; there is no conversion or range check here.
            var request = new URLRequest() {
                url = _serverUrl + "/p/l",
                data = _defaultUrlVariables().addKeyValues(
                    "l", playTime),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Регистрирует выбор героя
        /// </summary>
        /// <param name="heroId">Id героя</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void selectHero(Action<object> completeHandler, Action<string> errorHandler, string heroId) {
            // The hero id goes under i.
            var request = new URLRequest() {
                url = _serverUrl + "/p/h",
                data = _defaultUrlVariables().addKeyValues(
                    "i", heroId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Отправляет id открытой вкладки поста из идола если попапа два - отправляется id того который после второго
        /// </summary>
        /// <param name="postId">id попапа</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void postOpen(Action<object> completeHandler, Action<string> errorHandler, int postId) {
            // The path is /l/b, under the same l prefix as the level calls, with the post id sent
            // as an int under i.
            var request = new URLRequest() {
                url = _serverUrl + "/l/b",
                data = _defaultUrlVariables().addKeyValues(
                    "i", postId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Регистрирует выдачу награды за выполнение задачи
        /// </summary>
        /// <param name="taskId">id задачи</param>
        /// <param name="mapId">map id</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void taskRewardGive(Action<object> completeHandler, Action<string> errorHandler, int taskId,
            int mapId) {
            // The key order differs from the argument order: mapId goes under i and taskId under
            // t, even though taskId comes first in the signature.
            var request = new URLRequest() {
                url = _serverUrl + "/r/g",
                data = _defaultUrlVariables().addKeyValues(
                    "i", mapId,
                    "t", taskId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Отправляет подарки
        /// </summary>
        /// <param name="gifts">подарки</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void sendGift(Action<object> completeHandler, Action<string> errorHandler, string gifts) {
            // gifts is sent as one string under g.
            var request = new URLRequest() {
                url = _serverUrl + "/g/s",
                data = _defaultUrlVariables().addKeyValues(
                    "g", gifts),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Получает подарки
        /// </summary>
        /// <param name="gifts">подарки</param>
        /// <param name="completeHandler">обработчик завершения</param>
        /// <param name="send">если выполняется отправка в ответ</param>
        public void giftGet(Action<object> completeHandler, Action<string> errorHandler, string gifts,
            bool send) {
            // gifts is sent under k, not g as in sendGift. send is added as a bool rather than
            // converted to 1 or 0 as in itemsBuy, so its form on the wire depends on how the HTTP
            // layer writes bool values.
            var request = new URLRequest() {
                url = _serverUrl + "/g/r",
                data = _defaultUrlVariables().addKeyValues(
                    "k", gifts,
                    "s", send),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Регистрирует отправку захата оффера получателю
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void unlockSend(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID) {
            // The unlock calls /u/s, /u/r and /u/t all send the receiver id under i.
            var request = new URLRequest() {
                url = _serverUrl + "/u/s",
                data = _defaultUrlVariables().addKeyValues(
                    "i", receiverUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Запрос получателя о захвате
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="answer">значение выбора</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void unlockRequest(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID, bool answer) {
            // answer is passed as a bool under a, next to the receiver id.
            var request = new URLRequest() {
                url = _serverUrl + "/u/r",
                data = _defaultUrlVariables().addKeyValues(
                    "i", receiverUID,
                    "a", answer),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Принимаем захват оффера
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void unlockAccept(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID) {
            // The receiver id goes under i, with no answer field.
            var request = new URLRequest() {
                url = _serverUrl + "/u/t",
                data = _defaultUrlVariables().addKeyValues(
                    "i", receiverUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Отправка энергии
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void energySend(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID) {
            // The energy calls follow the unlock calls under /p/s, /p/r and /p/k.
            var request = new URLRequest() {
                url = _serverUrl + "/p/s",
                data = _defaultUrlVariables().addKeyValues(
                    "i", receiverUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Запрос энергии
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="answer">значение выбора</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void energyRequest(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID, bool answer) {
            // Same fields as unlockRequest, added in the opposite order.
            var request = new URLRequest() {
                url = _serverUrl + "/p/r",
                data = _defaultUrlVariables().addKeyValues(
                    "a", answer,
                    "i", receiverUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Принимаем энергии
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void energyAccept(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID) {
            // The receiver id goes under i, like unlockAccept.
            var request = new URLRequest() {
                url = _serverUrl + "/p/k",
                data = _defaultUrlVariables().addKeyValues(
                    "i", receiverUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Credential-only notice to /p/i; the premium counterpart is premiumRequestShown at /i/i.
        /// </summary>
        public void energyRequestShown(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/p/i",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Credential-only request to /b/g; getNPayBonusState below does the same with /b/c.
        /// </summary>
        public void updateNPayOfferData(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/b/g",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Credential-only request to /b/c.
        /// </summary>
        public void getNPayBonusState(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/b/c",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Запрос получателя о подарке
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="item">выбраный подарок</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void premiumRequest(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID, string item) {
            // Here the receiver id goes under f and the item under i, unlike premiumSend and
            // premiumAccept, which put the receiver id under i.
            var request = new URLRequest() {
                url = _serverUrl + "/i/s",
                data = _defaultUrlVariables().addKeyValues(
                    "i", item,
                    "f", receiverUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Запрос отправителя о запросе подарка
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="answer">значение выбора</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void premiumSend(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID, int answer) {
            // answer is an int here, unlike the bool answers of unlockRequest and energyRequest.
            var request = new URLRequest() {
                url = _serverUrl + "/i/r",
                data = _defaultUrlVariables().addKeyValues(
                    "i", receiverUID,
                    "a", answer),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Принимаем подарок
        /// </summary>
        /// <param name="receiverUID">UID получателя</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void premiumAccept(Action<object> completeHandler, Action<string> errorHandler,
            string receiverUID) {
            // The receiver id goes under i.
            var request = new URLRequest() {
                url = _serverUrl + "/i/k",
                data = _defaultUrlVariables().addKeyValues(
                    "i", receiverUID),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Credential-only notice to /i/i.
        /// </summary>
        public void premiumRequestShown(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/i/i",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Регистрирует выдачу сообщения об открытии окна
        /// </summary>
        /// <param name="id">id сообщения</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void notifyMessageShown(Action<object> completeHandler, Action<string> errorHandler, string id) {
            // The message id goes under i as a string.
            var request = new URLRequest() {
                url = _serverUrl + "/m/r",
                data = _defaultUrlVariables().addKeyValues(
                    "i", id),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Credential-only request to /t/l.
        /// </summary>
        public void lastTransactionInfo(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/t/l",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Credential-only request to /p/n.
        /// </summary>
        public void updateUserInfo(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/p/n",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Credential-only request to /p/e.
        /// </summary>
        public void updateProductsTimer(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/p/e",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// The viral calls share the /v prefix: post and group send an int under i, and
        /// viralComplete sends nothing extra.
        /// </summary>
        public void viralPost(Action<object> completeHandler, Action<string> errorHandler, int postId) {
            var request = new URLRequest() {
                url = _serverUrl + "/v/p",
                data = _defaultUrlVariables().addKeyValues(
                    "i", postId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// The group number goes under i as an int.
        /// </summary>
        public void viralGroup(Action<object> completeHandler, Action<string> errorHandler, int group) {
            var request = new URLRequest() {
                url = _serverUrl + "/v/g",
                data = _defaultUrlVariables().addKeyValues(
                    "i", group),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Credential-only request to /v/c.
        /// </summary>
        public void viralComplete(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/v/c",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// The caller's data string is forwarded whole under the key data, with no parsing here.
        /// </summary>
        public void buyOnFB(Action<object> completeHandler, Action<string> errorHandler, string data) {
            var request = new URLRequest() {
                url = _serverUrl + "/t/e",
                data = _defaultUrlVariables().addKeyValues(
                    "data", data),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        public void inviteFriendFBRespond(Action<object> completeHandler, Action<string> errorHandler,
            string data) {
            // Same pattern as buyOnFB, but with the key d and the path /f/r.
            var request = new URLRequest() {
                url = _serverUrl + "/f/r",
                data = _defaultUrlVariables().addKeyValues(
                    "d", data),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Инициализирует оффер
        /// </summary>
        /// <param name="offerId">Id оффера</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void initOffer(Action<object> completeHandler, Action<string> errorHandler, string offerId) {
            // The offer id goes under i.
            var request = new URLRequest() {
                url = _serverUrl + "/o/i",
                data = _defaultUrlVariables().addKeyValues(
                    "i", offerId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// /r/c here and /r/h in getChiefReward share the r prefix with taskRewardGive's /r/g; each
        /// sends its id as an int under i.
        /// </summary>
        public void getChestReward(Action<object> completeHandler, Action<string> errorHandler, int id) {
            var request = new URLRequest() {
                url = _serverUrl + "/r/c",
                data = _defaultUrlVariables().addKeyValues(
                    "i", id),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Регистрирует выдачу награды за игру "Устоял на ногах"
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void getChiefReward(Action<object> completeHandler, Action<string> errorHandler, int id) {
            // The id goes under i as an int.
            var request = new URLRequest() {
                url = _serverUrl + "/r/h",
                data = _defaultUrlVariables().addKeyValues(
                    "i", id),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Старт игры квиз
        /// </summary>
        /// <param name="money">бабки</param>
        /// <param name="typeRound">тип раунда</param>
        /// <param name="completeHandler">обработчик завершения</param>
        public void startQuizGame(Action<object> completeHandler, Action<string> errorHandler, int money,
            string typeRound) {
            // Nothing here enforces an order between the /q calls (start, round, answer, reward);
            // each is an independent request. money goes under m and typeRound under t.
            var request = new URLRequest() {
                url = _serverUrl + "/q/s",
                data = _defaultUrlVariables().addKeyValues(
                    "m", money,
                    "t", typeRound),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }
        /// <summary>
        /// A separate public overload, distinct from the private sendLog by signature; this one
        /// posts to /l/l with only the credential fields.
        /// </summary>
        public void sendLog(Action<object> completeHandler, Action<string> errorHandler, string data) {
            var request = new URLRequest() {
                url = _serverUrl + "/l/l",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Старт раунда квиза
        /// </summary>
        public void sendStartQuizRound(Action<object> completeHandler, Action<string> errorHandler) {
            // Credential-only request to /q/o.
            var request = new URLRequest() {
                url = _serverUrl + "/q/o",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Ответ игрока в игре квиз
        /// </summary>
        /// <param name="mark">1-correct answer,2-wrong answer</param>
        public void sendQuizAnswer(Action<object> completeHandler, Action<string> errorHandler, int mark) {
            // mark is sent unchanged under m; the values listed in the summary are not checked
            // here.
            var request = new URLRequest() {
                url = _serverUrl + "/q/a",
                data = _defaultUrlVariables().addKeyValues(
                    "m", mark),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Получить награду за игру квиз
        /// </summary>
        public void getQuizReward(Action<object> completeHandler, Action<string> errorHandler) {
            // Credential-only request to /q/r.
            var request = new URLRequest() {
                url = _serverUrl + "/q/r",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Send birthday to server
        /// </summary>
        /// <param name="birthday"></param>
        public void sendBirthday(Action<object> completeHandler, Action<string> errorHandler, string birthday) {
            // The birthday string is forwarded as given under bd, with no date parsing or format
            // check here.
            var request = new URLRequest() {
                url = _serverUrl + "/p/b",
                data = _defaultUrlVariables().addKeyValues(
                    "bd", birthday),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Credential-only request to /o/a.
        /// </summary>
        public void requestOfferType(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/o/a",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Турнир Спроси у толстопуза - list
        /// </summary>
        public void sendTourneyGetList(Action<object> completeHandler, Action<string> errorHandler) {
            // Credential-only request to /t/a.
            var request = new URLRequest() {
                url = _serverUrl + "/t/a",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Турнир Спроси у толстопуза - получить награду
        /// </summary>
        /// <param name="rangeId">id диапазона</param>
        public void getTournamentReward(Action<object> completeHandler, Action<string> errorHandler,
            string rangeId) {
            // The range id goes under i as a string.
            var request = new URLRequest() {
                url = _serverUrl + "/t/r",
                data = _defaultUrlVariables().addKeyValues(
                    "i", rangeId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// /l/a here and useLotteryTicket's /l/g carry no payload beyond the credential fields.
        /// </summary>
        public void exchangeLotteryFish(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/l/a",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Credential-only request to /l/g.
        /// </summary>
        public void useLotteryTicket(Action<object> completeHandler, Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/l/g",
                data = _defaultUrlVariables(),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// Resource logs go to the main server at /mo/l, whereas sendFullLog uses the separately
        /// stored full logs URL; both go through the private sendLog below.
        /// </summary>
        public void sendResLog(Action<object> completeHandler, Action<string> errorHandler, string deviceId,
            List<FileData> logFiles) {
            sendLog(_serverUrl + "/mo/l", completeHandler, errorHandler, deviceId, logFiles);
        }

        /// <summary>
        /// _fullLogsUrl is used as the entire URL, so it must already be set by initialization or
        /// updateUrls.
        /// </summary>
        public void sendFullLog(Action<object> completeHandler, Action<string> errorHandler, string deviceId,
            List<FileData> logFiles) {
            sendLog(_fullLogsUrl, completeHandler, errorHandler, deviceId, logFiles);
        }

        /// <summary>
        /// Builds its own dictionary instead of calling _defaultUrlVariables, so these uploads
        /// carry no uid, atk or ssn.
        /// </summary>
        private void sendLog(string url, Action<object> completeHandler, Action<string> errorHandler,
            string deviceId, List<FileData> logFiles) {
            // An empty list reports the string no files to errorHandler, when one is given, and
            // sends nothing; a null list throws when Count is read.
            if (logFiles.Count == 0) {
                if (errorHandler != null) {
                    errorHandler("no files");
                }

                return;
            }

            var sendObj = new Dictionary<string, object>();
            // Each file is keyed by device id, an underscore and its index: with deviceId abc and
            // two files the keys are abc_0 and abc_1. The index keeps them unique, so
            // Dictionary.Add does not throw.
            for (var i = 0; i < logFiles.Count; i++) {
                sendObj.Add(deviceId + "_" + i, logFiles[i]);
            }

            // v, the application version, is added after the file entries, in the same dictionary.
            var request = new URLRequest() {
                url = url,
                data = sendObj.addKeyValues("v", Application.version),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        public void reachResourses(Action<object> completeHandler, Action<string> errorHandler, string deviceId,
            string status) {
            // Starts from an empty dictionary rather than _defaultUrlVariables, so only d and s
            // are sent, with no credentials.
            var sendObj = new Dictionary<string, object>();

            var request = new URLRequest() {
                url = _serverUrl + "/mo/r",
                data = sendObj.addKeyValues("d", deviceId, "s", status),
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        public void registerTester(Action<object> completeHandler, Action<string> errorHandler,
            string advertisingId) {
            // The advertising id goes under the long key test_device_id, next to the usual
            // credential fields.
            var request = new URLRequest() {
                url = _serverUrl + "/mo/di",
                data = _defaultUrlVariables().addKeyValues("test_device_id", advertisingId),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        public void sendInstall(Action<object> completeHandler, Action<string> errorHandler,
            Dictionary<string, string> data) {
            // Only the caller's map is serialised to JSON; no uid, atk or ssn is included.
            var jData = externalLib.Json.ToJson(data, false, false);
            var get = "?data=" + WWW.EscapeURL(jData);
            // Example: for JSON j the final URL is _installsUrl, then ?data= with j escaped, then
            // &s= with the signature of j.
            var dataS = "&s=" + RequestSigner.simpleSignature(jData);
            // isPreconfigured and method GET are set only in this method; the URL already holds
            // all parameters, so no data field is given.
            var request = new URLRequest() {
                isPreconfigured = true,
                method = HttpMethod.GET,
                url = _installsUrl + get + dataS,
                onComplete = completeHandler,
                onError = errorHandler
            };
            _httpService.sendRequest(request, false);
        }

        /// <summary>
        /// deviceId comes first in this signature, before the callbacks, unlike the other public
        /// methods.
        /// </summary>
        public void serverTimeUpdate(string deviceId, Action<object> completeHandler,
            Action<string> errorHandler) {
            var request = new URLRequest() {
                url = _serverUrl + "/mo/t",
                data = _defaultUrlVariables().addKeyValues("d", deviceId, "v", Application.version),
                onComplete = completeHandler,
                onError = errorHandler
            };
            sendRequest(request);
        }

        /// <summary>
        /// Returns a new dictionary on each call, so extra keys added for one request never appear
        /// in another.
        /// </summary>
        private Dictionary<string, object> _defaultUrlVariables() {
            // uid and atk are always present, even as null values before initialization.
            var vars = new Dictionary<string, object> {
                { "uid", _userId },
                { "atk", _authKey }
            };
            // Example: with sessionKey left at its default empty string only uid and atk are sent;
            // a session key s1 adds ssn=s1.
            if (!String.IsNullOrEmpty(_sessionKey)) {
                vars.Add("ssn", _sessionKey);
            }

            return vars;
        }


        /// <summary>
        /// Forwards the flag to the HTTP service; this class keeps no online state of its own.
        /// </summary>
        public void setOnlineMode(bool value) {
            _httpService.setOnlineMode(value);
        }

        #endregion
    }
}
