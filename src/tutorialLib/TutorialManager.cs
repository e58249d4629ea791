/*
 * Runs a tutorial as a timer-driven state machine over numbered steps from the game's tutorial
 * XML, keeping progress in the user's tutorialState JSON and reporting it to the server.
 * initialization() picks the unfinished checkpoints, indexes the XML steps, registers a handler
 * per step id (static ones grouped by checkpoint label, plus an always-run dynamic set) and starts
 * a repeating timer. Each tick, timerTic calls the current label group and every dynamic handler;
 * most handlers wait until checkStep(id) and live kitchen or window state agree, then call setStep
 * to record progress and draw the highlight, and usually next() to advance the shared _step.
 */
using Engine;
using Engine.Localization;
using Engine.Time;
using LitJson;
using Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using utils;
using Xmls;
using Zenject;

namespace tutorialLib
{
    using mapLib;
    using Kitchen;
    using kitchenLib;

    /// <summary>
    /// Built by the Zenject container, which fills the [Inject] fields after construction, so
    /// initialization() must be called only after injection. Besides the injected services, most of
    /// the class reads and writes global state through app.Game.instance,
    /// kitchenLib.TKitchen.instance and the static TGuest members.
    /// </summary>
    public class TutorialManager
    {
        [Inject]
        private readonly ILocalization _localization;
        [Inject]
        private readonly ITimersManager _timerManager;
        [Inject]
        private readonly ILog _log;
        [Inject]
        private readonly IServerFacade _serverFacade;
        [Inject]
        private readonly IUIManager _uiManager;
        [Inject]
        private readonly IUIView _uiview;
        [Inject]
        private readonly ICoroutineHost _coroutineProvider;
        [Inject]
        private readonly Tutorial _tutorial;
        [Inject]
        private readonly GameXmlWrapper _gameXML;
        /// <summary>
        /// Step id the handlers are waiting for. setCurrentStep sets it to the first open
        /// checkpoint's step or -1, setStep jumps it to the id being shown, and next() or hide()
        /// advance it from there. Any value above 999999 makes every timer tick call free().
        /// </summary>
        private int _step;
        /// <summary>
        /// Step last applied by setStep. Handlers may call setStep on every tick while their
        /// condition holds; comparing with this field lets only the first call record progress and
        /// redraw the mask. startTutorial resets it to -1, and since every registered id is
        /// positive the first real step always applies.
        /// </summary>
        private int _currentStep;
        /// <summary>
        /// Label of the static handler group timerTic runs. It moves along _sortedStaticSteps and
        /// is empty when no group is left, in which case only the dynamic handlers run.
        /// </summary>
        private string _stepLabel;
        /// <summary>
        /// Maps the entry step of each unfinished checkpoint to {checkpoint label, needLevel or
        /// -1}. checkStep lets these ids fire whatever _step is, and setStep deletes an entry as
        /// soon as that step is shown.
        /// </summary>
        private Dictionary<int, object[]> _activeCheckPoint;
        /// <summary>
        /// Set by sequences that pause the kitchen (for example steps 51, 71, 1701 and 2701) and
        /// cleared at their closing step. While true, checkStep ignores checkpoint entries, so only
        /// the id equal to _step can act.
        /// </summary>
        private bool _blockOtherSteps;
        public Action<string, object, object> OnChanged { get; set; }
        /// <summary>
        /// True when setCurrentStep found at least one open checkpoint; when false,
        /// initialization() stops before any handler or timer is created.
        /// </summary>
        private bool _hasSteps;
        /// <summary>
        /// XML node of the step last applied. setStep reads its flags and texts, next() reads its
        /// 'to' attribute and getNextStepLabel reports its label; it stays null until the first
        /// setStep.
        /// </summary>
        private XmlNode _stepXML;
        /// <summary>
        /// Created in startTutorial; stop() and restart() do nothing while it is still null.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Checkpoint labels as returned by _gameXML.getTutorialCheckpoints(); their order decides
        /// which open checkpoint supplies the starting _step.
        /// </summary>
        private string[] _checkPoint;
        /// <summary>
        /// Records which hand held item 10000 when trashStep highlighted the trash: true for item1,
        /// false for item2. Step 22 then waits until that same hand is empty.
        /// </summary>
        private bool _burnTutorialIsFist;
        /// <summary>
        /// Booster id picked by step 1001, 1601 or 4901; the follow-up steps 1002, 1602 and 4902
        /// search the booster list again for this id to see whether it has been checked.
        /// </summary>
        private int _selectTiemId;
        /// <summary>
        /// Index into TGuest.guestsNow of the guest highlighted in step 609, either 0 or 1; step
        /// 610 watches that guest's reward.
        /// </summary>
        private int _servedGuestIndex;

        /// <summary>
        /// One-shot guards keyed by step id as a string and read through isStepPassed. Some
        /// handlers add their key when they act so their isStepPassed test blocks them on later
        /// ticks; Add throws on a repeated key, which that test in front prevents. free() clears
        /// them all.
        /// </summary>
        Dictionary<string, bool> _stepChecks = new Dictionary<string, bool>();
        /// <summary>
        /// Open static labels in ascending stepOrder; getNextStepLabel moves _stepLabel along this
        /// list.
        /// </summary>
        List<string> _sortedStaticSteps = new List<string>();
        /// <summary>
        /// stepOrder value to label, filled by setCurrentStep; when two open checkpoints share a
        /// stepOrder value only the first one met keeps it.
        /// </summary>
        Dictionary<int, string> _staticStepsOrder = new Dictionary<int, string>();
        /// <summary>
        /// Checkpoint label to its needLevel. timerTic leaves the current group once currentLevel
        /// is greater than this value, e.g. needLevel 5 with currentLevel 6 moves on to the next
        /// label.
        /// </summary>
        Dictionary<string, int> _staticStepsLevels = new Dictionary<string, int>();
        /// <summary>
        /// The handler groups of open labels only, copied from _allStaticSteps by
        /// createStaticSteps; timerTic runs _staticSteps[_stepLabel].
        /// </summary>
        Dictionary<string, Dictionary<int, Action<int>>> _staticSteps = new Dictionary<string, Dictionary<int, Action<int>>>();
        /// <summary>
        /// Step id to its XML node, filled in initialization() and read by setStep, whose indexer
        /// throws for an id not present here.
        /// </summary>
        Dictionary<int, XmlNode> _xmlSteps = new Dictionary<int, XmlNode>();
        /// <summary>
        /// Handlers run on every tick regardless of _stepLabel, keyed by step id; each receives its
        /// own key as the id argument.
        /// </summary>
        Dictionary<int, Action<int>> _dynamicSteps = new Dictionary<int, Action<int>>();
        /// <summary>
        /// Every registered static handler, grouped by XML label and then by step id;
        /// createAllStaticSteps fills it and createStaticSteps copies the open groups out of it.
        /// </summary>
        Dictionary<string, Dictionary<int, Action<int>>> _allStaticSteps = new Dictionary<string, Dictionary<int, Action<int>>>();

        /// <summary>
        /// Sets up and starts the tutorial, and the order is required: setCurrentStep fills
        /// _activeCheckPoint, _staticStepsOrder and _staticStepsLevels; the label maps must exist
        /// before createAllStaticSteps indexes them; createStaticSteps needs both; the timer starts
        /// last so no handler runs against half-built maps.
        /// </summary>
        public void initialization()
        {
            setCurrentStep();

            // With no open checkpoint nothing is indexed and no timer starts, so stop() and
            // restart() stay no-ops afterwards.
            if (_hasSteps == false)  return;

            // Reads the global app.Game.instance.gameXML rather than the injected _gameXML. Each
            // child needs a 'step' attribute that is unique, because Dictionary.Add throws on a
            // repeated key.
            XmlNodeList allTutorSteps = app.Game.instance.gameXML["tutorial"].ChildNodes;
            foreach (XmlNode x in allTutorSteps)
            {
                _xmlSteps.Add(x.attrAsInt("step"), x);
                // One empty handler map per distinct label. createAllStaticSteps indexes these
                // maps by fixed label strings, so every label it names must occur in the XML or
                // the indexer throws KeyNotFoundException.
                if (!_allStaticSteps.ContainsKey(x.attrAsString("label"))) _allStaticSteps.Add(x.attrAsString("label"), new Dictionary<int, Action<int>>());
            }

            // Registers every static handler, including those of finished checkpoints; only the
            // open groups are copied out afterwards.
            createAllStaticSteps();
            createDynamicSteps();
            createStaticSteps();

            startTutorial();
        }

        /// <summary>
        /// Copies the handler groups of open labels into _staticSteps and _sortedStaticSteps in
        /// ascending stepOrder. Example: _staticStepsOrder {3: label B, 1: label A} makes
        /// _sortedStaticSteps [A, B].
        /// </summary>
        void createStaticSteps()
        {
            var sortStep = from i in _staticStepsOrder orderby i.Key select i;
            foreach (var i in sortStep)
            {
                // Add throws if one label was stored under two stepOrder values, since
                // _staticSteps is keyed by label.
                _staticSteps.Add(i.Value, _allStaticSteps[i.Value]);
                _sortedStaticSteps.Add(i.Value);
            }

            // _stepLabel starts at the first key of _staticSteps; it is empty when no open
            // checkpoint has a stepOrder, leaving only dynamic handlers to run.
            _stepLabel = _staticSteps.Count > 0 ? _staticSteps.Keys.First() : string.Empty;
        }

        /// <summary>
        /// Returns the label after _stepLabel in _sortedStaticSteps, or an empty string after the
        /// last one. An unknown _stepLabel gives IndexOf -1 and so the first label. Example: [A, B,
        /// C] with _stepLabel B gives index 1 and returns C.
        /// </summary>
        string getNextStepLabel()
        {
            int index = _sortedStaticSteps.IndexOf(_stepLabel);
            string label = index + 1 < _sortedStaticSteps.Count ? _sortedStaticSteps[index + 1] : string.Empty;

            // When another label follows and a step has been shown, it reports the label of the
            // last applied step (_stepXML), not _stepLabel, to the server with value 1; leaving
            // the last group sends nothing.
            if (label != string.Empty && _stepXML != null)
            {
                JsonData data = new JsonData();
                data[_stepXML.attrAsString("label")] = 1;
                _serverFacade.tutorialUpdate(null, null, data.ToJson());
            }

            return label;
        }

        /// <summary>
        /// Decides whether a window can be highlighted: it must exist with a view and a GameObject,
        /// and if it carries a ShowPanelAnimation that must have stopped animating; a window
        /// without the component is ready at once. Handlers return early on false and try again on
        /// the next tick.
        /// </summary>
        bool isWindowReady(Type windowType)
        {
            bool isWindowReady = false;

            Window w = _uiManager.findWindow(windowType);
            if (w == null || w.view == null || w.view.getGameObject() == null) return isWindowReady;

            ShowPanelAnimation component = w.view.getGameObject().GetComponent<ShowPanelAnimation>();
            if (component != null)
            {
                isWindowReady = !component.IsAnimating;
            }
            else
            {
                isWindowReady = true;
            }

            return isWindowReady;
        }

        /// <summary>
        /// Coroutine helper started through _coroutineProvider: it yields WaitForEndOfFrame once,
        /// then runs the callback at the end of the current frame. Steps 602, 1601 and 2603 use it
        /// to search or highlight objects at the end of the frame in which the tick decided to act.
        /// </summary>
        System.Collections.IEnumerator delayedCall(Action callbackAction)
        {
            yield return new WaitForEndOfFrame();

            callbackAction();
        }

        /// <summary>
        /// Tells whether handler id may act now. An id that is still an open checkpoint entry may
        /// fire whatever _step is, provided _blockOtherSteps is false and
        /// app.Game.instance.getCommandCount is 0; in every other case the id must equal _step. A
        /// blocked entry can therefore still pass if _step happens to equal it.
        /// </summary>
        bool checkStep(int step)
        {
            // For an entry, its needLevel decides: -1 passes anywhere; otherwise && binds tighter
            // than ||, so it needs needLevel == currentLevel and needLevel equal to user.level or
            // maxOpenLevelId. Example: needLevel 7 with currentLevel 7 and user.level 7 passes;
            // with currentLevel 6 it returns false without testing _step.
            if (_activeCheckPoint.ContainsKey((int)step)
                                           && !_blockOtherSteps
                                           && app.Game.instance.getCommandCount == 0)
                return (int)_activeCheckPoint[step][1] == -1
                        || ((int)_activeCheckPoint[step][1] == currentLevel)
                            && ((int)_activeCheckPoint[step][1] == app.Game.instance.user.level
                            || (int)_activeCheckPoint[step][1] == app.Game.instance.user.maxOpenLevelId);
            else
                return _step == step;
        }

        /// <summary>
        /// Level the player is dealing with: the level in an open StartLevelWindow model, else the
        /// one in FinishLevelWindow, else the kitchen's loc.id when a kitchen exists, else -1. A
        /// window model holding -1 also falls through to the next source. Read by checkStep,
        /// timerTic and step 1404, which needs -1.
        /// </summary>
        int currentLevel
        {
            get
            {
                int level;
                Window startWindow = _uiManager.findWindow(typeof(StartLevelWindow));
                if (startWindow != null)
                {
                    StartLevelModel model = (StartLevelModel)startWindow.model;
                    level = model.level;
                }
                else
                {
                    level = -1;
                }

                if (level == -1)
                {
                    Window finishWindow = _uiManager.findWindow(typeof(FinishLevelWindow));
                    if (finishWindow != null)
                    {
                        FinishLevelModel model = (FinishLevelModel)finishWindow.model;
                        level = model.level;
                    }
                    else
                    {
                        level = -1;
                    }
                }

                if (level == -1)
                {
                    if (kitchenLib.TKitchen.instance != null)
                        level = kitchenLib.TKitchen.instance.loc.id;
                    else
                        level = -1;
                }

                return level;
            }
        }

        /// <summary>
        /// Applies step as the current one: records it in tutorialState and on the server once,
        /// closes its checkpoint entry, then hides or shows the overlay and rebuilds the highlight
        /// mask from stepData. A repeat call for the step already applied returns at once, which is
        /// what lets handlers call it on every tick.
        /// </summary>
        void setStep(int step, StepData stepData)
        {
            // Every caller here passes its own positive id, so _step jumps to it even when it was
            // elsewhere, e.g. when a checkpoint entry fires out of turn.
            if (step >= 0) _step = step;
            if (_currentStep == _step) return;

            _currentStep = _step;
            // step must be a key of _xmlSteps, that is, have a node in the tutorial XML.
            _stepXML = _xmlSteps[step];
            _log.log("STEP = " + step);
            
            // First showing of a checkpoint's entry step: tutorialState gets an empty array under
            // the checkpoint label, to collect the shown step ids, unless the label is already
            // there.
            if (_activeCheckPoint.ContainsKey(_step))
            {
                string checkPoint = _activeCheckPoint[_step][0].ToString();
                if (!app.Game.instance.user.tutorialState.hasOwnProperty(checkPoint))
                {
                    JsonData arrData = new JsonData();
                    arrData.SetJsonType(JsonType.Array);

                    // An empty JSON array root is turned into an object so the label can be stored
                    // as a key.
                    if (app.Game.instance.user.tutorialState.IsArray && app.Game.instance.user.tutorialState.Count == 0)
                    {
                        app.Game.instance.user.tutorialState.SetJsonType(JsonType.Object);
                    }

                    app.Game.instance.user.tutorialState[checkPoint] = arrData;
                }

                // After removal checkStep gates this id by _step alone, so the entry cannot fire
                // out of turn again.
                _activeCheckPoint.Remove(_step);
            }

            // Looks up the progress array under the step's own label. It must already exist as an
            // array, created above for an entry step or loaded from saved state, because Count,
            // indexing and Add below treat it as one.
            string currentCheckPoint = _stepXML.attrAsString("label");
            JsonData data = app.Game.instance.user.tutorialState[currentCheckPoint];

            bool isWrite = true;
            // Each stored id is parsed from its JSON text; a match means this step was recorded
            // before, so nothing is written or sent again.
            for (int i = 0; i < data.Count; i++)
            {
                int st = int.Parse(data[i].ToString());
                if (st == _step)
                {
                    isWrite = false;
                }
            }

            // A new step is appended locally, sent to the server as {label: step} unless the
            // step's hideTutorial flag is set, logged to statistics, and passed to the analytics
            // Tutorial call for every step except 0.
            if (isWrite)
            {
                app.Game.instance.user.tutorialState[currentCheckPoint].Add(_step);

                JsonData updateTutInfo = new JsonData();
                updateTutInfo[currentCheckPoint] = _step;
                bool hideTutorial = Convert.ToBoolean(_stepXML.attrAsInt("hideTutorial"));
                if (!hideTutorial)
                {
                    _serverFacade.tutorialUpdate(null, null, updateTutInfo.ToJson());
                }

                app.Game.instance.addStatistics("tutorial", new Dictionary<string, object>() { { "step", _step } }, true);

                if (_step != 0) DevToDev.Analytics.Tutorial(_step);
            }

            // A standby step only records progress: the overlay is hidden and no mask is built.
            bool isStandby = Convert.ToBoolean(_stepXML.attrAsInt("standby"));
            if (isStandby == true)
            {
                free();
                return;
            }

            // A hideTutorial step closes its stage: a static label moves _stepLabel to the next
            // group, which also reports the finished label; any other label is marked finished
            // locally and on the server.
            bool isHideTutorial = Convert.ToBoolean(_stepXML.attrAsInt("hideTutorial"));
            if (isHideTutorial == true)
            {
                if (_staticSteps.ContainsKey(_stepXML.attrAsString("label"))) _stepLabel = getNextStepLabel();
                else
                {
                    // Replacing the array with the number 1 marks the checkpoint done, since
                    // setCurrentStep reopens only labels that are missing or still arrays.
                    app.Game.instance.user.tutorialState[_stepXML.attrAsString("label")] = 1;
                    JsonData updateTutInfo = new JsonData();
                    updateTutInfo[_stepXML.attrAsString("label")] = 1;
                    _serverFacade.tutorialUpdate(null, null, updateTutInfo.ToJson());
                }
                
                // free() hides the overlay and clears _stepChecks; execution continues below and
                // the mask for this step is still rebuilt.
                free();
            }
            else
            {
                // Normal step: the overlay is shown, and the sound panel only while user.level is
                // below 8.
                _tutorial.Visible = true;
                _tutorial.showSoundPanel(app.Game.instance.user.level < 8);
            }

            // Mask geometry comes from the target's RectTransform. With no target (aPic null) the
            // position stays null, so the hole radius is 0 and no arrow position is passed.
            Vector2? clippingWorldPosition = null;
            string[] chiefShift = _stepXML.attrAsString("chiefShift").Split(',');
            int addSize = 0;
            int removeSize = 0;
            if (stepData.aPic != null)
            {
                var rect = stepData.aPic.GetComponent<RectTransform>();
                // For a rect pivoted at its left edge the hole is moved to its horizontal centre:
                // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so v[0] to
                // v[3] spans the world width. Example: position.x 100 and width 60 give a centre x
                // of 130 at the same y.
                if (rect.pivot.x == 0)
                {
                    Vector3[] v = new Vector3[4];
                    rect.GetWorldCorners(v);

                    Vector3 e = v[0];
                    Vector3 s = v[3];
                    float half = Vector2.Distance(e, s) / 2;
                    clippingWorldPosition = new Vector2(rect.position.x + half, rect.position.y);
                }
                else
                {
                    clippingWorldPosition = rect.position;
                }

                // Sizes are the rect's absolute sizeDelta plus the StepData padding, x into
                // addSize and y into removeSize. Example: sizeDelta (120, 80) with addSize (25,
                // 25) and zero removeSize gives 145 and 105; a removeSize of (30, 30) shrinks them
                // instead.
                addSize = (int)(Mathf.Abs(rect.sizeDelta.x) + (stepData.addSize.x - stepData.removeSize.x));
                removeSize = (int)(Mathf.Abs(rect.sizeDelta.y) + (stepData.addSize.y - stepData.removeSize.y));
            }

            // Body text uses the key TUTORIAL_<step> and is empty when missing; button text uses
            // the key named by the buttonText attribute and is null when missing.
            string text = _localization.containsString("TUTORIAL_" + _stepXML.attrAsInt("step")) ? _localization["TUTORIAL_" + _stepXML.attrAsInt("step")] : string.Empty;
            string buttonText = _localization.containsString(_stepXML.attrAsString("buttonText")) ? _localization[_stepXML.attrAsString("buttonText")] : null;
            Action buttonAction = null;
            // A non-zero 'next' attribute gives the overlay a button that calls hide(), which
            // hides the overlay and advances _step; this is one way steps whose handler never
            // calls next() move on.
            if (_stepXML.attrAsInt("next") != 0)
            {
                buttonAction = hide;
            }
            // chiefShift must hold two comma-separated numbers, parsed with float.Parse; a value
            // without two numbers throws here.
            _tutorial.createMask(
                stepData.clickType,
                clippingWorldPosition.HasValue ? _stepXML.attrAsInt("holeRadius") : 0,
                clippingWorldPosition,
                clippingWorldPosition.HasValue ? _stepXML.attrAsString("arrowPosition") : string.Empty,
                text,
                new Vector2(float.Parse(chiefShift[0]), float.Parse(chiefShift[1])),
                buttonAction,
                buttonText,
                addSize,
                removeSize);

            // With multiButton, hide() is passed to SetMultipleButton as a second way to advance;
            // otherwise null is passed.
            if (stepData.multiButton)
            {
                _tutorial.SetMultipleButton(hide);
            }
            else
            {
                _tutorial.SetMultipleButton(null);
            }
        }

        /// <summary>
        /// Depth-first search for the first descendant tagged TutorObject. A tagged child without
        /// TutorObjectHelper is returned as is; with the helper it is initialised and returned only
        /// when IsReady, else null, so the caller retries next tick. The first untagged child that
        /// has children ends the search with whatever its subtree yields, so its later siblings are
        /// not visited; nested calls use the default initFrameTime 0.
        /// </summary>
        GameObject findTutorObject(Transform target, float initFrameTime = 0)
        {
            for (int i = 0; i < target.childCount; i++)
            {
                Transform child = target.GetChild(i);
                if (child.gameObject.CompareTag("TutorObject"))
                {
                    TutorObjectHelper tutor = child.GetComponent<TutorObjectHelper>();
                    if (tutor == null) return child.gameObject;
                    else
                    {
                        tutor.Init(initFrameTime);
                        return tutor.IsReady ? tutor.gameObject : null;
                    }
                }
                else if (child.childCount > 0) return findTutorObject(child);
            }

            return null;
        }

        /// <summary>
        /// True only when the key was added and holds true; a missing key counts as not passed.
        /// </summary>
        bool isStepPassed(string step) { return _stepChecks.ContainsKey(step) && _stepChecks[step];  }

        /// <summary>
        /// Clears every one-shot guard and hides the overlay; the timer keeps running and _step is
        /// unchanged.
        /// </summary>
        void free()
        {
            _stepChecks.Clear();
            _tutorial.Visible = false;
        }

        /// <summary>
        /// Advances _step after a step is shown: a positive 'to' attribute on the last applied step
        /// jumps there, otherwise it moves to the next integer. Example: step 51 without 'to' gives
        /// 52, a step with to=7 gives 7. It reads _stepXML, so it must follow a setStep.
        /// </summary>
        void next(object e = null)
        {
            if (_stepXML.attrAsInt("to") > 0)
            {
                _step = _stepXML.attrAsInt("to");
            }
            else
            {
                _step++;
            }
        }

        /// <summary>
        /// Resets _currentStep to -1, attaches timerTic to a new repeating timer and starts it,
        /// then initialises the overlay under the UI view's transform.
        /// </summary>
        void startTutorial()
        {
            _currentStep = -1;
            _timer = _timerManager.createTimer(100);
            _timer.onTimer += timerTic;
            _timer.start();
            _tutorial.initialization(_uiview.transform);
        }

        /// <summary>
        /// Works out which checkpoints are still open and the starting step. A checkpoint is open
        /// when tutorialState lacks its label or holds an array there; any other value means
        /// finished.
        /// </summary>
        void setCurrentStep()
        {
            _checkPoint = _gameXML.getTutorialCheckpoints();
            _activeCheckPoint = new Dictionary<int, object[]>();
            
            _step = -1;

            for (int i = 0; i < _checkPoint.Length; i++)
            {
                string cp = _checkPoint[i];
                // The test reduces to: label missing, or present and an array.
                if (app.Game.instance.user.tutorialState.hasOwnProperty(cp) == false || (app.Game.instance.user.tutorialState.hasOwnProperty(cp) == true && app.Game.instance.user.tutorialState[cp].IsArray))
                {
                    XmlNode xml = _gameXML.getTutorialStepByLabel(cp);
                    // The first open checkpoint in _checkPoint order supplies the starting _step.
                    if (_step == -1)
                    {
                        _step = xml.attrAsInt("step");
                    }

                    // needLevel is -1 when the entry step has no needLevel attribute, which
                    // checkStep treats as any level.
                    _activeCheckPoint[xml.attrAsInt("step")] = new object[] { cp, xml.hasOwnProperty("needLevel") ? xml.attrAsInt("needLevel") : -1 };

                    //Собираем актуальные степы для всегда активных чекпоинтов
                    if (xml.hasOwnProperty("stepOrder") && !_staticStepsOrder.ContainsKey(xml.attrAsInt("stepOrder")))
                    {
                        // Only the first label met for a given stepOrder value is kept.
                        _staticStepsOrder.Add(xml.attrAsInt("stepOrder"), xml.attrAsString("label"));
                    }

                    //Уровни для отслеживания переключения всегда активных чекпоинтов
                    if (!_staticStepsLevels.ContainsKey(cp) && xml.hasOwnProperty("needLevel")){
                        // Keyed by checkpoint label; the first needLevel met for a label is kept.
                        _staticStepsLevels.Add(cp, xml.attrAsInt("needLevel"));
                    }
                }
            }

            _hasSteps = !(_step == -1);
        }

        /// <summary>
        /// Timer callback: runs the current static group, then every dynamic handler. Each handler
        /// in the group runs on every tick and filters itself through checkStep, so only the one
        /// matching _step or an open entry acts.
        /// </summary>
        void timerTic(TimerEvent type)
        {
            if (!string.IsNullOrEmpty(_stepLabel))
            {
                // Leaves the group once the current level is beyond its needLevel, e.g. needLevel
                // 3 and currentLevel 4.
                if (_staticStepsLevels.ContainsKey(_stepLabel) && currentLevel > _staticStepsLevels[_stepLabel])
                    _stepLabel = getNextStepLabel();

                // When the last group is left, this tick returns before the dynamic handlers;
                // later ticks skip the static part and run them as usual.
                if (string.IsNullOrEmpty(_stepLabel)) return;

                foreach (var i in _staticSteps[_stepLabel])
                {
                    i.Value(i.Key);
                }
            }

            foreach (var i in _dynamicSteps)
            {
                i.Value(i.Key);
            }

            // Values above 999999 hide the overlay and clear the guards on each tick.
            if (_step > 999999)
            {
                free();
            }
        }

        /// <summary>
        /// Used as the overlay's button and multi-button action: hides the overlay and advances
        /// _step from the last applied step's XML.
        /// </summary>
        void hide()
        {
            _tutorial.Visible = false;
            next();
        }

        /// <summary>
        /// Detaches timerTic and stops the timer; it does nothing before startTutorial.
        /// </summary>
        public void stop()
        {
            if (_timer == null) return;

            _timer.onTimer -= timerTic;
            _timer.stop();
        }

        /// <summary>
        /// Removing before adding keeps timerTic attached once, even if restart() runs twice or
        /// without a prior stop().
        /// </summary>
        public void restart()
        {
            if(_timer == null) return;

            _timer.onTimer -= timerTic;
            _timer.onTimer += timerTic;
            _timer.start();
        }

        #region DYNAMIC STEPS

        /// <summary>
        /// Registers handlers that timerTic runs on every tick regardless of _stepLabel. Most
        /// follow one pattern: wait for checkStep(id) plus a game or window condition, call setStep
        /// with the object to highlight, then next(). An empty StepData records the step and
        /// applies its XML flags without highlighting anything.
        /// </summary>
        void createDynamicSteps()
        {
            //@step 2; Ждем готовности окна проигрыша.
            _dynamicSteps.Add(2, (id) => {
                // Step 2 needs the fail window to make two open windows, user.level below 14 and
                // at least 10 energy.
                if (checkStep(id) && _uiManager.openCount == 2 && app.Game.instance.user.level < 14 && app.Game.instance.user.energy >= 10)
                {
                    // Returning here leaves _step at this id, so the same test repeats next tick
                    // until the window has finished animating; other handlers use the same early
                    // return.
                    if (!isWindowReady(typeof(FailLevelWindow))) return;

                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 3; Подсвечиваем кнопку повтора уровня.
            _dynamicSteps.Add(3, (id) => {
                if (checkStep(id))
                {
                    if (!isWindowReady(typeof(FailLevelWindow))) return;

                    // The cast assumes the fail window's view is a FailLevelView; isWindowReady
                    // above has already shown the window exists.
                    FailLevelView view = (FailLevelView)_uiManager.findWindow(typeof(FailLevelWindow)).view;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.buttonReplay.gameObject));
                    next();
                }
            });
            //@step4; Прячем, ждем закрытия окна.
            _dynamicSteps.Add(4, (id) => {
                // Step 4 needs no window count; it advances as soon as findWindow finds no fail
                // window.
                if (checkStep(id) && _uiManager.findWindow(typeof(FailLevelWindow)) == null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });
            //@step 5; Подсвечиваем список премиум-бонусов в окне выбора бонусов.
            _dynamicSteps.Add(5, (id) => {
                if (checkStep(id))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                    // The premium list is activated before setStep measures its RectTransform for
                    // the hole.
                    view.getPremiumScrollGameObject.SetActive(true);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.getPremiumScrollGameObject));
                    
                    next();
                }
            });
            //@step 6; Когда выбраны все слоты, подсвечиваем кнопку PLAY.
            _dynamicSteps.Add(6, (id) => {
                if (checkStep(id))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                    // Only when every premium slot is selected does the PLAY button get
                    // highlighted; until then _step stays at 6.
                    if (view.getPremiumItemsTotalCount == view.getPremiumItemsSelectedCount)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.buttonPlay.gameObject));
                        next();
                    }
                }
            });

            //@step 7; Ждем захода на уровень и прячем туториал-окно.
            _dynamicSteps.Add(7, (id) => {
                // Step 7 only waits for TKitchen.instance to exist.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 11; Ждем готовности окна проигрыша.
            _dynamicSteps.Add(11, (id) => {
                // Step 11 repeats the step 2 test but also needs checkpoint 'f' finished in
                // tutorialState (present and not an array) and no '11' guard.
                if (checkStep(id) && app.Game.instance.user.tutorialState.hasOwnProperty("f") && !app.Game.instance.user.tutorialState["f"].IsArray && _uiManager.openCount == 2 && app.Game.instance.user.level < 14 && app.Game.instance.user.energy >= 10 && !isStepPassed("11"))
                {
                    if (!isWindowReady(typeof(FailLevelWindow))) return;

                    setStep(id, new StepData());
                    next();
                }
            });
            //@step 12; Подсвечиваем кнопку повтора уровня.
            _dynamicSteps.Add(12, (id) => {
                if (checkStep(id))
                {
                    if (!isWindowReady(typeof(FailLevelWindow))) return;

                    FailLevelView view = (FailLevelView)_uiManager.findWindow(typeof(FailLevelWindow)).view;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.buttonReplay.gameObject));
                    next();
                }
            });
            //@step13; Прячем, ждем закрытия окна.
            _dynamicSteps.Add(13, (id) => {
                if (checkStep(id) && _uiManager.findWindow(typeof(FailLevelWindow)) == null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 21; Если в руках тряпка, подсвечиваем мусорку.
            _dynamicSteps.Add(21, trashStep);
            //@step 22; Прячем подсказку когда выкинули продукт.
            _dynamicSteps.Add(22, (id) => {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    // Waits until the hand that held item 10000 when trashStep fired is empty;
                    // then the kitchen and game are unpaused together.
                    if ((_burnTutorialIsFist && kitchenLib.TKitchen.instance.myPers.item1 == null)
                    || (!_burnTutorialIsFist && kitchenLib.TKitchen.instance.myPers.item2 == null))
                    {
                        kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                        setStep(id, new StepData());
                        next();
                    }
                }
            });

            //@step 31; Ждем открытия магазина.
            _dynamicSteps.Add(31, (id) => {
                // Step 31 records itself when the shop exists and does not call next(); step 32
                // acts only after _step reaches 32.
                if (checkStep(id) && _uiManager.openCount >= 1 && shop.TNewShop.instance != null && !isStepPassed("31"))
                {
                    setStep(id, new StepData());
                }
            });
            //@step 32; Прячем подсказку в магазине.
            _dynamicSteps.Add(32, (id) => {
                if (checkStep(id) && shop.TNewShop.instance != null && _uiManager.openCount >= 1)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 41; Ждем бонусного уровня в окне старта уровня.
            _dynamicSteps.Add(41, (id) =>
            {
                // Step 41 records itself only when the start window reports a bonus level; other
                // levels leave _step at 41.
                if (checkStep(id) && _uiManager.openCount > 1 && !isStepPassed("41"))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                    if (view.isBonusLevel == true)
                    {
                        setStep(id, new StepData());
                    }
                }
            });


            //@step 42; Прячем подсказку.
            _dynamicSteps.Add(42, (id) => {
                // Step 42 needs the start window still open among more than one window.
                if (checkStep(id) && _uiManager.openCount > 1 && _uiManager.findWindow(typeof(StartLevelWindow)) != null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 51; Запускаем готовку и подсвечиваем попкорн-машину.
            _dynamicSteps.Add(51, (id) =>
            {
                // Step 51 starts the popcorn sequence in a kitchen with only one window open.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1 && !isStepPassed("51"))
                {
                    // The location's 'special' element must exist; without it the handler returns
                    // and retries next tick.
                    XmlElement bonus = kitchenLib.TKitchen.instance.locXML["special"] as XmlElement;
                    if (bonus == null) return;
                    foreach (XmlNode chld in bonus.ChildNodes)
                    {
                        // Acts only when item 20052 is listed among the location specials and the
                        // user owns at least one. It turns off mask raycasts, blocks checkpoint
                        // entries, sets TGuest.newGuestHP to 2 and TItemDevice.oneCupOnly, and
                        // cooks 20052 on its device before highlighting the machine with
                        // NoneClick.
                        if (chld.attrAsInt("id") == 20052 && app.Game.instance.user.items.find(20052).count > 0)
                        {
                            _tutorial.tutorialView.maskRaycast = false;
                            _blockOtherSteps = true;

                            TGuest.newGuestHP = 2;
                            itemsLib.TItemDevice.oneCupOnly = true;

                            kitchenLib.TKitchen.instance.cookDishOnTechnik(20052);
                            setStep(id, new StepData(TutorialClickTypes.NoneClick, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("popcorn_machine_20052_20053_20054_").transform)));
                            next();
                        }
                    }
                }
            });
            //@step 52; Когда пришел гость, ставим на паузу и подсвечиваем попкорн-машину.
            _dynamicSteps.Add(52, (id) => {
                // Step 52 waits for guest place 1 to be visible with no BuyItemWindow open, pauses
                // kitchen and game, and highlights the machine for OnPointerDown without calling
                // next().
                if (checkStep(id) 
                    && kitchenLib.TKitchen.instance != null 
                    && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible
                    && _uiManager.findWindow(typeof(BuyItemWindow)) == null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    TGuest.guestsNow[0].pause(false);

                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("popcorn_machine_20052_20053_20054_").transform)));
                }
            });
            //@step 53; Убираем подсказку Продолжаем работу механизма и гостя
            _dynamicSteps.Add(53, (id) => {
                // maskRaycast false is the marker left by step 51; step 53 restores raycasts and
                // clears oneCupOnly before advancing.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _tutorial.tutorialView.maskRaycast == false)
                {
                    _tutorial.tutorialView.maskRaycast = true;
                    itemsLib.TItemDevice.oneCupOnly = false;
                    TGuest.guestsNow[0].pause(true);

                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 54; Подсвечиваем попкорн-машину.
            _dynamicSteps.Add(54, (id) => {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("popcorn_machine_20052_20053_20054_").transform)));
                    next();
                }
            });
            //@step 55; Подсвечиваем гостя.
            _dynamicSteps.Add(55, (id) => {
                // Step 55 waits for item1 to be held, then highlights guest place 1 for
                // OnPointerUp.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    TGuest.guestsNow[0].pause(false);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerUp, TGuest.placesMask[1].View.TutorMask));

                    next();
                }
            });
            //@step 56; Гость показывает рецепты, подсвечиваем попкорн-машину.
            _dynamicSteps.Add(56, (id) => {
                // Step 56 waits until item1 is empty again, pauses, sets TGuest.newGuestHP to 0
                // and has the first guest show its recipes before highlighting the machine.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    TGuest.newGuestHP = 0;
                    TGuest.guestsNow[0].showRecepies(TimerEvent.TIMER);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("popcorn_machine_20052_20053_20054_").transform)));

                    next();
                }
            });
            //@step 57; Прячем подсказку, когда механизм занят.
            _dynamicSteps.Add(57, (id) => {
                // Steps 57 and 58 share the same busy-device test; 57 only records itself, and 58
                // acts once _step reaches it, unpausing and lifting _blockOtherSteps.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.techIsBusy(20052) == true)
                {
                    setStep(id, new StepData());
                }
            });
            //@step 58; Убираем подсказку и прячем окно туториала
            _dynamicSteps.Add(58, (id) => {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.techIsBusy(20052) == true)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });
            
            //@step 61; Подсвечиваем тарелку.
            _dynamicSteps.Add(61, (id) => {
                // Step 61 follows step 51 for item 20059: the id must be among the location
                // specials and in the user's items.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1 && !isStepPassed("61"))
                {
                    XmlElement bonus = kitchenLib.TKitchen.instance.locXML["special"] as XmlElement;
                    if (bonus == null) return;
                    foreach (XmlNode chld in bonus.ChildNodes)
                    {
                        if (chld.attrAsInt("id") == 20059 && app.Game.instance.user.items.find(20059).count > 0)
                        {
                            _tutorial.tutorialView.maskRaycast = false;
                            _blockOtherSteps = true;
                            
                            // isDouble chooses the highlighted plate object: holdingPlate_20060_2_
                            // when true, holdingPlate_20059_ otherwise. Step 62 repeats the same
                            // choice.
                            setStep(id, app.Game.instance.user.items.find(20059).isDouble
                                 ? new StepData(TutorialClickTypes.OnPointerDown, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("holdingPlate_20060_2_").transform))
                                 : new StepData(TutorialClickTypes.OnPointerDown, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("holdingPlate_20059_").transform)));
                            next();
                        }
                    }
                }
            });
            //@step 62; Когда пришел гость, ставим на паузу и подсвечиваем тарелку.
            _dynamicSteps.Add(62, (id) => {
                if (checkStep(id) 
                    && kitchenLib.TKitchen.instance != null
                    && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, app.Game.instance.user.items.find(20059).isDouble
                                ? new StepData(TutorialClickTypes.OnPointerDown, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("holdingPlate_20060_2_").transform))
                                : new StepData(TutorialClickTypes.OnPointerDown, findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("holdingPlate_20059_").transform)));
                }
            });
            //@step 63; Убираем подсказку, показываем окно с тарелкой.
            _dynamicSteps.Add(63, (id) => {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    _tutorial.tutorialView.maskRaycast = true;
                    // Opens PlatterTutorialWindow; step 64 then waits for it to close before
                    // unpausing.
                    _uiManager.showWindow(typeof(PlatterTutorialWindow), 2, null);
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });
            //@step 64; Прячем окно туториала.
            _dynamicSteps.Add(64, (id) => {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.findWindow(typeof(PlatterTutorialWindow)) == null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 71; Когда появились часы, ставим игру на паузу.
            _dynamicSteps.Add(71, (id) => {
                // Step 71 waits for the time icon of TTimeCounter.win to be active with one window
                // open, then pauses and blocks checkpoint entries.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TTimeCounter.win != null && TTimeCounter.win.timeIcon.activeSelf &&  _uiManager.openCount == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    _blockOtherSteps = true;
                    setStep(id, new StepData());
                    next();
                }
            });
            //@step 72; Подсвечивается кнопка часы с объяснением «Жми на часы»
            _dynamicSteps.Add(72, (id) => {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TTimeCounter.win != null && TTimeCounter.win.timeIcon.activeSelf &&  _uiManager.openCount == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    // The clock clip is activated before its RectTransform is measured for the
                    // hole; step 72 does not call next().
                    TTimeCounter.win.clockClip.SetActive(true);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, TTimeCounter.win.clockClip));
                }
            });
            //@step 73; Прячем подсказку
            _dynamicSteps.Add(73, (id) => {
                // Step 73 closes the clock sequence by unpausing and clearing the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 918; Подсвечивается иконка задания с объяснением «У тебя есть невыполненная задача! Нажми сюда!»
            _dynamicSteps.Add(918, (id) => {
                // Step 918 needs user.level from 9 to 13, at least one completed task, an
                // available task button, no kitchen and exactly one window.
                if (checkStep(id) 
                    && app.Game.instance.user.level >= 9 && app.Game.instance.user.level < 14
                    && app.Game.instance.user.completeTask.Count > 0
                    && ui.TDownPanelView.instance != null
                    && ui.TDownPanelView.instance.isTaskAvailable
                    && kitchenLib.TKitchen.instance == null 
                    && _uiManager.openCount == 1)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, ui.TDownPanelView.instance.taskButton));
                    next();
                }
            });
            //@step 919; Подсвечиваем награду задачи.
            _dynamicSteps.Add(919, (id) => {
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(WinTasksPopupWindow))) return;

                    WinTasksPopupView view = (WinTasksPopupView)_uiManager.findWindow(typeof(WinTasksPopupWindow)).view;
                    view.chiefPerson.SetActive(false);
                    // The chief figure is hidden first; multiButton true hands hide() to the
                    // overlay's multi-button, and the handler itself never calls next().
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.completeTask.reward_icon, true));
                }
            });
            //@step 920; Подсвечиваем кнопку задачи.
            _dynamicSteps.Add(920, (id) => {
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(WinTasksPopupWindow))) return;

                    WinTasksPopupView view = (WinTasksPopupView)_uiManager.findWindow(typeof(WinTasksPopupWindow)).view;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.completeTask.button));
                    next();
                }
            });
            //@step 921; Ждем закрытия задачи.
            _dynamicSteps.Add(921, (id) => {
                // Step 921 records itself once the popup's completeTask is null.
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(WinTasksPopupWindow))) return;

                    WinTasksPopupView view = (WinTasksPopupView)_uiManager.findWindow(typeof(WinTasksPopupWindow)).view;
                    if (view.completeTask == null)
                    {
                        setStep(id, new StepData());
                    }
                }
            });
            //@step 922; Прячем окно туториала.
            _dynamicSteps.Add(922, (id) => {
                // Step 922 needs the task popup open and settled again.
                if (checkStep(id) && _uiManager.openCount == 2 && isWindowReady(typeof(WinTasksPopupWindow)))
                {
                    setStep(id, new StepData());
                    next();
                }
            });
        }
        #endregion

        /// <summary>
        /// Registers the static handlers into their label groups; only the groups of open
        /// checkpoints are copied into _staticSteps later. Steps that call setStep without next()
        /// wait for hide() from the overlay's button or multi-button, or for another checkpoint
        /// entry, to move _step on.
        /// </summary>
        void createAllStaticSteps()
        {
            // Group gf1 highlights guest place 1, item4, the pot, the device's offered dish, guest
            // place 1 again and the reward.
            _allStaticSteps["gf1"].Add(101, (id) =>
            {
                // Step 101 highlights guest place 1 with NoneClick and multiButton and calls
                // pause(true) on that place; it does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1].IsVisible)
                {
                    setStep(id, new StepData(TutorialClickTypes.NoneClick, TGuest.placesMask[1].View.TutorMask, true));
                    TGuest.placesMask[1].pause(true);
                }
            });

            _allStaticSteps["gf1"].Add(102, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1].IsVisible)
                {
                    // Highlights the child named 'item4' for OnPointerDown.
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item4");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            _allStaticSteps["gf1"].Add(103, (id) =>
            {
                // Step 103 waits for item1, clears item2, highlights the pot and sets
                // cookingFactorFromTutorial to 2000; the factor is set after next() within the
                // same call.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("pot_20001_20002_20003_20004_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    next();

                    kitchenLib.TKitchen.instance.cookingFactorFromTutorial = 2000;
                }
            });


            _allStaticSteps["gf1"].Add(104, (id) =>
            {
                // Step 104 waits for the last used device to be busy, then calls
                // isDishBurnsOnTechnik(20001, false); 20001 appears in the pot's child name.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy)
                {
                    kitchenLib.TKitchen.instance.isDishBurnsOnTechnik(20001, false);
                    setStep(id, new StepData());
                    next();
                }
            });
            _allStaticSteps["gf1"].Add(105, (id) =>
            {
                // Step 105 highlights the dish movie clip the device now offers.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.selectItem != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.lastItemDev.selectItem.movieClip.gameObject));
                    next();
                }
            });
            _allStaticSteps["gf1"].Add(106, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    // Step 106 calls pause(false) on place 1, turns off TReward.autoHideEnable and
                    // highlights the guest for OnPointerUp; step 108 turns auto-hide back on.
                    TGuest.placesMask[1].pause(false);
                    rewardLib.TReward.autoHideEnable = false;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerUp, TGuest.placesMask[1].View.TutorMask));

                    next();
                }
            });
            _allStaticSteps["gf1"].Add(107, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask[1].reward != null)
                {
                    // Step 107 moves the character to (400, 440) and highlights the reward's
                    // TutorObject once place 1 has a reward.
                    kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition(new Vector2(400, 440));

                    GameObject reward = findTutorObject(TGuest.placesMask[1].reward.movieClip);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, reward));

                    next();
                }
            });

            _allStaticSteps["gf1"].Add(108, (id) =>
            {
                // Step 108 waits for kitchen gold above 0.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.gold > 0)
                {
                    rewardLib.TReward.autoHideEnable = true;
                    setStep(id, new StepData());
                    next();
                }
            });


            //@step 201; Подсвечиваем окно покупки механизма.
            _allStaticSteps["pt"].Add(201, (id) =>
            {
                // Step 201 needs the buy window open and settled; the '201' guard stops it acting
                // again until free() clears the guards. Steps 301 and 401 follow the same pattern.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount >= 2 && !isStepPassed("201") && isWindowReady(typeof(BuyItemWindow)))
                {
                    Window window = _uiManager.findWindow(typeof(BuyItemWindow));
                    _stepChecks.Add("201", true);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, window.view.getGameObject()));
                    next();
                }
            });

            //@step 202; Прячем подсказку ждем покупки механизма.
            _allStaticSteps["pt"].Add(202, (id) =>
            {
                // Step 202 advances once only one window is open, i.e. the buy window has closed.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 203; Прячем подсказку и ждем объявления нового гостя.
            _allStaticSteps["dr"].Add(203, (id) =>
            {
                // Group dr starts at step 203 once guest places exist and no buy window is open.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && _uiManager.findWindow(typeof(BuyItemWindow)) == null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //204; Подсвечиваем гостя.
            _allStaticSteps["dr"].Add(204, (id) =>
            {
                // Step 204 highlights guest place 1 for OnPointerUp when it is visible and at
                // least one window is open.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible && _uiManager.openCount >= 1)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerUp, TGuest.placesMask[1].View.TutorMask));
                    next();
                }
            });

            //@step 205; Покажи рецепт.
            _allStaticSteps["dr"].Add(205, (id) =>
            {
                // Step 205 needs the first guest's recipeButtonState, cast to int, to be 0, then
                // highlights the TutorObject under its NeedResipies.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.guestsNow.Count > 0 && (int)TGuest.guestsNow[0].recipeButtonState == 0)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, findTutorObject(TGuest.guestsNow[0].NeedResipies.transform)));
                    next();
                }
            });

            //@step 206; Когда покажется список рецептов, подсвечиваем рецепт.
            _allStaticSteps["dr"].Add(206, (id) =>
            {
                // Step 206 waits for recipeButtonState 1 and the recipe container, empties both
                // hands, and records the step and its '206' guard only once a TutorObject is
                // found; otherwise it retries next tick.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.guestsNow.Count > 0 && (int)TGuest.guestsNow[0].recipeButtonState == 1 && kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer != null && !isStepPassed("206"))
                {
                    kitchenLib.TKitchen.instance.myPers.item1 = null;
                    kitchenLib.TKitchen.instance.myPers.item2 = null;

                    GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer);
                    if (go != null)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, go, true));
                        _stepChecks.Add("206", true);
                    }
                }
            });

            //@step 207; Подсвечиваем продукт.
            _allStaticSteps["dr"].Add(207, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null)
                {
                    // Despite the variable name, the child highlighted is 'item1'.
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item1");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 208; Когда продукт в руках, подсвечиваем сковородку.
            _allStaticSteps["dr"].Add(208, (id) =>
            {
                // Step 208 repeats step 103 with the frying pan.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("fryingPan_20007_20008_20009_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    next();

                    kitchenLib.TKitchen.instance.cookingFactorFromTutorial = 2000;
                }
            });

            //@step 209; Ждем пока механизм занят, прячем подсказку.
            _allStaticSteps["dr"].Add(209, (id) =>
            {
                // Step 209 calls isDishBurnsOnTechnik(20007, false) once the device is busy; 20007
                // appears in the frying pan's child name.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy)
                {
                    kitchenLib.TKitchen.instance.isDishBurnsOnTechnik(20007, false);
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 210; Как только появилось блюдо, подсветить его.
            _allStaticSteps["dr"].Add(210, (id) =>
            {
                // Step 210 highlights the dish the device offers.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.selectItem != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.lastItemDev.selectItem.movieClip.gameObject));
                    next();
                }
            });
            //@step 211; Когда блюдо в руках, подсвечиваем гостя.
            _allStaticSteps["dr"].Add(211, (id) =>
            {
                // Step 211 highlights guest place 1 for OnPointerUp once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerUp, TGuest.placesMask[1].View.TutorMask));
                    next();
                }
            });


            //@step 212; Прячем подсказку.
            _allStaticSteps["dr"].Add(212, (id) =>
            {
                // Steps 212 and 213 share one test and neither calls next(); 213 acts only after
                // _step reaches it.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    setStep(id, new StepData());
                }
            });

            //@step 213; Прячем подсказку.
            _allStaticSteps["dr"].Add(213, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    setStep(id, new StepData());
                }
            });

            //@step 301; Подсвечиваем окно покупки механизма.
            _allStaticSteps["cb"].Add(301, (id) =>
            {
                // Buy-window pattern of step 201, guarded by '301'.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount >= 2 && !isStepPassed("301") && isWindowReady(typeof(BuyItemWindow)))
                {
                    Window window = _uiManager.findWindow(typeof(BuyItemWindow));
                    _stepChecks.Add("301", true);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, window.view.getGameObject()));
                    next();
                }
            });

            //@step 302; Ждем покупки механизма и прячем подсказку.
            _allStaticSteps["cb"].Add(302, (id) =>
            {
                // Step 302 advances once only one window is open.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1)
                {
                    setStep(id, new StepData());
                    next();
                }
            });


            //@step 303; Ждем появления нового гостя: прячем подсказку.
            _allStaticSteps["aa"].Add(303, (id) =>
            {
                // Group aa starts in a kitchen with exactly one window.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 304; Когда гость показал рецепт, ставим на паузу и подсвечиваем его рецепты.
            _allStaticSteps["aa"].Add(304, (id) =>
            {
                // Step 304 pauses kitchen and game when place 1 has recipe state 1, then
                // highlights the first guest's recipes.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, findTutorObject(TGuest.guestsNow[0].NeedResipies.transform)));
                    next();
                }
            });

            //@step 305; Подсвечиваем рецепт.
            _allStaticSteps["aa"].Add(305, (id) =>
            {
                // Step 305 follows step 206 without clearing the hands; the '305' guard is added
                // only after a TutorObject is found.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.guestsNow[0].recipeButtonState == 1 && kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer != null && !isStepPassed("305"))
                {
                    GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer);
                    if (go != null)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, go, true));
                        _stepChecks.Add("305", true);
                    }
                }
            });

            //@step 306; Подсвечиваем продукт.
            _allStaticSteps["aa"].Add(306, (id) =>
            {
                // Step 306 highlights item2.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    var item2 = kitchenLib.TKitchen.instance.clip.items_getChild("item2");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item2.gameObject));
                    next();
                }
            });

            //@step 307; Подсвечиваем второй продукт.
            _allStaticSteps["aa"].Add(307, (id) =>
            {
                // Step 307 clears item2 and highlights item7 once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    var item7 = kitchenLib.TKitchen.instance.clip.items_getChild("item7");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item7.gameObject));

                    next();
                }
            });

            //@step 308; Подсвечиваем доску для смешивания.
            _allStaticSteps["aa"].Add(308, combineBoardStep);
            // Step 309 unpauses once the last device is busy.
            _allStaticSteps["aa"].Add(309, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;

                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 401; Подсвечиваем окно покупки механизма.
            _allStaticSteps["2a"].Add(401, (id) =>
            {
                // Buy-window pattern of step 201, guarded by '401'.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount >= 2 && !isStepPassed("401") && isWindowReady(typeof(BuyItemWindow)))
                {
                    Window window = _uiManager.findWindow(typeof(BuyItemWindow));
                    _stepChecks.Add("401", true);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, window.view.getGameObject()));
                    next();
                }
            });

            //@step 402; Прячем подсказку ждем покупку механизма.
            _allStaticSteps["2a"].Add(402, (id) =>
            {
                // Step 402 advances once only one window is open.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 403; Прячем подсказку ждем появления нового гостя.
            _allStaticSteps["2"].Add(403, (id) =>
            {
                // Group 2 starts in a kitchen with exactly one window.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1)
                {
                    setStep(id, new StepData());
                    next();
                }
            });


            //@step 404; Когда гость показал рецепт, подсвечиваем рецепт.
            _allStaticSteps["2"].Add(404, (id) =>
            {
                // Step 404 also needs the recipe container to have children before pausing and
                // searching it; it calls setStep only when a TutorObject is found and never calls
                // next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1
                && kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer.childCount > 0)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer);
                    if (go != null)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, go, true));
                    }
                }
            });


            //@step 405; Подсвечиваем продукт.
            _allStaticSteps["2"].Add(405, (id) =>
            {
                // Step 405 highlights item2.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    var item2 = kitchenLib.TKitchen.instance.clip.items_getChild("item2");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item2.gameObject));
                    next();
                }
            });

            //@step 406; Подсвечиваем мусорку.
            _allStaticSteps["2"].Add(406, trashHintStep);

            //@step 407; Подсвечиваем продукт.
            _allStaticSteps["2"].Add(407, (id) =>
            {
                // Step 407 waits for item1 to be empty, then highlights item26.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    var item26 = kitchenLib.TKitchen.instance.clip.items_getChild("item26");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item26.gameObject));
                    next();
                }
            });

            //@step 408; Подсвечиваем сковородку.
            _allStaticSteps["2"].Add(408, (id) =>
            {
                // Step 408 clears item2 and highlights the frying pan's TutorObject.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("fryingPan_20007_20008_20009_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    next();
                }
            });
            //@step 409; Прячем подсказку механизмов.
            _allStaticSteps["2"].Add(409, (id) =>
            {
                // Step 409 unpauses once item1 is empty again.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 501; Прячем подсказку и ждем момента когда будет показан рецепт который нуже сделать.
            _allStaticSteps["q"].Add(501, (id) =>
            {
                // Step 501 needs a kitchen with one window and no '501' guard.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1 && !isStepPassed("501"))
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 502; Подсвечиваем гостя.
            _allStaticSteps["q"].Add(502, (id) =>
            {
                // Step 502 pauses when place 1 is visible with recipe state 1 and highlights the
                // first guest's recipes with multiButton.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible && TGuest.placesMask[1].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, findTutorObject(TGuest.guestsNow[0].NeedResipies.transform), true));
                }
            });

            //@step 503; Подсвечиваем рецепт.
            _allStaticSteps["q"].Add(503, (id) =>
            {
                // Step 503 highlights the recipe in the container with multiButton when one is
                // ready; neither step 502 nor 503 calls next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1)
                {
                    GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer);
                    if (go != null) setStep(id, new StepData(TutorialClickTypes.OnPointerClick, go, true));
                }
            });

            //@step 504; Подсвечиваем продукт.
            _allStaticSteps["q"].Add(504, (id) =>
            {
                // Step 504 sets TGuest.newGuestHP to 2 and calls pause(false) on place 2 before
                // highlighting item7; step 507 sets newGuestHP back to 0.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    TGuest.newGuestHP = 2;
                    TGuest.placesMask[2].pause(false);
                    var item7 = kitchenLib.TKitchen.instance.clip.items_getChild("item7");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item7.gameObject));
                    next();
                }
            });

            //@step 505; Подсвечиваем второй продукт.
            _allStaticSteps["q"].Add(505, (id) =>
            {
                // Step 505 clears item2 and highlights item8 once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    var item8 = kitchenLib.TKitchen.instance.clip.items_getChild("item8");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item8.gameObject));
                    next();
                }
            });

            //@step 506; Подсвечиваем печь.
            _allStaticSteps["q"].Add(506, backOvenStep);

            //@step 507; Прячем подсказку и ждем еще новых гостей.
            _allStaticSteps["q"].Add(507, (id) =>
            {
                // Step 507 needs both hands empty, then resets guest HP, unpauses and moves the
                // character to its default position.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null && kitchenLib.TKitchen.instance.myPers.item2 == null)
                {
                    TGuest.newGuestHP = 0;
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition();
                    setStep(id, new StepData());
                    next();
                }
            });


            //@step 601; Прячем подсказку и ждем момента когда будет показан рецепт который нуже сделать (второе блюдо).
            _allStaticSteps["qq"].Add(601, (id) =>
            {
                // Group qq starts like group q, guarded by '601'.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1 && !isStepPassed("601"))
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 602; Подсвечиваем место с рецептом.
            _allStaticSteps["qq"].Add(602, (id) =>
            {
                // Step 602 pauses, then defers the search to the end of the frame. While _step
                // stays 602 each tick can start another deferred call; setStep's same-step check
                // makes every call after the first return early.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    _coroutineProvider.StartCoroutine(delayedCall(() =>
                    {
                        GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer.parent);
                        if (go != null) setStep(id, new StepData(TutorialClickTypes.OnPointerClick, go, true));
                    }));
                }
            });

            //@step 603; Подсвечиваем продукт.
            _allStaticSteps["qq"].Add(603, (id) =>
            {
                // Step 603 highlights item4.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item4");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 604; Подсвечиваем нарезатель.
            _allStaticSteps["qq"].Add(604, (id) =>
            {
                // Step 604 clears item2, sets cookingFactorFromTutorial to 2000 and highlights the
                // cutting board's TutorObject.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;

                    kitchenLib.TKitchen.instance.cookingFactorFromTutorial = 2000;
                    GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("cuttingBoard_20022_20023_20024_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, go));
                    next();
                }
            });

            //@step 605; Ждем пока механизм занят, прячем подсказку.
            _allStaticSteps["qq"].Add(605, (id) =>
            {
                // Step 605 calls pause(false) on the busy device before recording itself.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy)
                {
                    kitchenLib.TKitchen.instance.lastItemDev.pause(false);
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 606; Как только появилось блюдо, подсветить его.
            _allStaticSteps["qq"].Add(606, (id) =>
            {
                // Step 606 highlights the dish the device offers.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.selectItem != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.lastItemDev.selectItem.movieClip.gameObject));
                    next();
                }
            });

            //@step 607; Подсвечиваем печь.
            _allStaticSteps["qq"].Add(607, (id) =>
            {
                // Step 607 clears item2, sends the character home and highlights the back oven
                // object itself rather than a TutorObject under it.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition();
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("backOven_20017_20018_");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 608; Прячем подсказку и ждем еще новых гостей.
            _allStaticSteps["qq"].Add(608, (id) =>
            {
                // Step 608 unpauses once item1 is empty.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition();
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 609; Подсвечиваем того гостя который ждет сок.
            _allStaticSteps["sp"].Add(609, (id) =>
            {
                // Step 609 needs at least two guests, both with recipeButtonState 0, and
                // TGuest.count of 4 or more; it acts only while either hand holds item 10069.
                if (checkStep(id) && TGuest.guestsNow != null && TGuest.guestsNow.Count > 1 && TGuest.guestsNow[0].recipeButtonState == 0 && TGuest.guestsNow[1].recipeButtonState == 0 && TGuest.count >= 4)
                {
                    if ((kitchenLib.TKitchen.instance.myPers.item1 != null && kitchenLib.TKitchen.instance.myPers.item1.itemId == 10069)
                     || (kitchenLib.TKitchen.instance.myPers.item2 != null && kitchenLib.TKitchen.instance.myPers.item2.itemId == 10069)) // если в руках персонажа стакан с соком, переключаемся на ожидающего сок гостя
                    {
                        kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                        // Picks guest 1 only when guest 0's first dish is not 10069 and guest 1's
                        // is; every other case picks guest 0. Example: first dishes {10069, 10001}
                        // give 0; {10001, 10069} give 1.
                        _servedGuestIndex = TGuest.guestsNow[0].getDishId[0] != 10069 && TGuest.guestsNow[1].getDishId[0] == 10069 ? 1 : 0;
                        setStep(id, new StepData(TutorialClickTypes.OnPointerDown, TGuest.guestsNow[_servedGuestIndex].clientClip.TutorMask, true));
                    }
                }
            });

            //@step 610; Прячем подсказку после обслуживания гостя.
            _allStaticSteps["sp"].Add(610, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.guestsNow != null && TGuest.guestsNow.Count > 0)
                {
                    // Step 610 advances once that guest has a reward, or has none while the
                    // kitchen stays paused and the overlay is hidden.
                    if (TGuest.guestsNow[_servedGuestIndex].reward != null || (TGuest.guestsNow[_servedGuestIndex].reward == null && kitchenLib.TKitchen.instance.paused && !_tutorial.Visible))
                    {
                        kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                        setStep(id, new StepData());
                        next();
                    }
                }
            });

            //@step 801; На случай если бустера нет в инвентаре отдаем.
            _allStaticSteps["q1"].Add(801, (id) =>
            {
                // Step 801 sets the local count of item 30204 to 1 and, if the server item store
                // has no '30204', adds one and saves it.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1 && !isStepPassed("801"))
                {
                    app.Game.instance.user.items.find(30204).count = 1;
                    Server.SItem items = new Server.SItem();
                    JsonData it = items.getItems();
                    if (it.hasOwnProperty("30204") == false)
                    {
                        items.addItem("30204", 1);
                        items.save();
                    }

                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 802; Когда гость показал рецепт, подсвечиваем рецепт.
            _allStaticSteps["q1"].Add(802, (id) =>
            {
                // Step 802 pauses on recipe state 1 and searches the parent of the recipe
                // container.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer.parent);
                    if (go != null)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, go, true));
                    }
                }
            });


            //@step 803; Подсвечиваем нужный продукт.
            _allStaticSteps["q1"].Add(803, (id) =>
            {
                // Step 803 highlights the child 'item6'.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item6");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 804; Подсвечиваем нарезатель.
            _allStaticSteps["q1"].Add(804, (id) =>
            {
                // Step 804 clears item2 and highlights the cutting board object itself.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("cuttingBoard_20022_20023_20024_");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });



            //@step 808; Ждем пока механизм занят, прячем подсказку.
            _allStaticSteps["q1"].Add(808, (id) =>
            {
                // Step 808 calls pause(false) on the busy device before recording itself.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy)
                {
                    kitchenLib.TKitchen.instance.lastItemDev.pause(false);
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 809; Как только появилось блюдо, подсветить его.
            _allStaticSteps["q1"].Add(809, selectItemStep);
            //@step 810; Подсвечиваем фритюрницу.
            _allStaticSteps["q1"].Add(810, (id) =>
            {
                // Step 810 highlights the deep fryer's TutorObject once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("deepFryer_20027_20028_20029_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    next();
                }
            });

            //@step 811; Прячем подсказку и ждем еще новых гостей.
            _allStaticSteps["q1"].Add(811, (id) =>
            {
                // Step 811 unpauses once item1 is empty.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 812; Подсвечиваем бустер.
            _allStaticSteps["q1"].Add(812, (id) =>
            {
                // Step 812 is limited to loc.id 7 and needs any of places 1 to 3 to hold a guest
                // in recipe state 1 with a reward; it then needs zero kitchen gold and
                // IngameBoosterPanel.oneTutorOnly before highlighting the first booster mask.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.loc.id == 7 && TGuest.placesMask != null && (TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1 && TGuest.placesMask[1].reward != null || TGuest.placesMask[2] != null && TGuest.placesMask[2].getRecipeState == 1 && TGuest.placesMask[2].reward != null || TGuest.placesMask[3] != null && TGuest.placesMask[3].getRecipeState == 1 && TGuest.placesMask[3].reward != null))
                {
                    if (kitchenLib.TKitchen.instance.gold == 0 && IngameBoosterPanel.oneTutorOnly)
                    {
                        kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                        IngameBoosterPanel booster = kitchenLib.TKitchen.instance.clip.boostersPanel.GetComponent<IngameBoosterPanel>();
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, booster.firstTutorMask));
                        next();
                    }
                }
            });

            //@step 813; Прячем подсказку после активации бустера.
            _allStaticSteps["q1"].Add(813, (id) =>
            {
                // Steps 813 and 815 share one test: loc.id 7, booster 30204's level attribute at
                // most maxOpenLevelId + 1, both pause flags set, and
                // BonusElementAnimationView.boosterId equal to 30204.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.loc.id == 7 && app.Game.instance.user.maxOpenLevelId + 1 >= app.Game.instance.user.items.find(30204).xml.attrAsInt("level") && app.Game.instance.paused && kitchenLib.TKitchen.instance.paused && Kitchen.BonusElementAnimationView.boosterId == 30204)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 814; Подсвечиваем бустер ускоритель.
            _allStaticSteps["q1"].Add(814, (id) =>
            {
                // Step 814 needs loc.id 7 with instantCook off and instantCookShowTutorial on. It
                // resets boosterId to 0 before highlighting, so step 815 waits for a fresh 30204
                // activation.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && kitchenLib.TKitchen.instance.loc.id == 7
                    && !itemsLib.TItemDevice.instantCook
                    && itemsLib.TItemDevice.instantCookShowTutorial)
                {
                    // On the last client (currentClient equals xmlClientCount) it acts only if
                    // some place holds a guest without a reward; the break stops at the first such
                    // guest so the step is applied once per tick.
                    if (kitchenLib.TKitchen.instance.currentClient == kitchenLib.TKitchen.instance.xmlClientCount)
                    {
                        foreach (kitchenLib.TGuest guest in TGuest.placesMask)
                            if (guest != null && guest.reward == null)
                            {
                                kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                                Kitchen.BonusElementAnimationView.boosterId = 0;
                                IngameBoosterPanel booster = kitchenLib.TKitchen.instance.clip.boostersPanel.GetComponent<IngameBoosterPanel>();
                                setStep(id, new StepData(TutorialClickTypes.OnPointerClick, booster.firstTutorMask));
                                next();
                                break;
                            }
                    }
                    else
                    {
                        kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                        Kitchen.BonusElementAnimationView.boosterId = 0;
                        IngameBoosterPanel booster = kitchenLib.TKitchen.instance.clip.boostersPanel.GetComponent<IngameBoosterPanel>();
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, booster.firstTutorMask));
                        next();
                    }
                }
            });

            //@step 815; Прячем подсказку после активации бустера.
            _allStaticSteps["q1"].Add(815, (id) =>
            {
                if (checkStep(id)
                    && kitchenLib.TKitchen.instance != null
                    && kitchenLib.TKitchen.instance.loc.id == 7
                    && app.Game.instance.user.maxOpenLevelId + 1 >= app.Game.instance.user.items.find(30204).xml.attrAsInt("level")
                    && app.Game.instance.paused
                    && kitchenLib.TKitchen.instance.paused
                    && Kitchen.BonusElementAnimationView.boosterId == 30204)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 901; Подсвечиваем кнопку PLAY в окне выбора бонусов.
            _allStaticSteps["w"].Add(901, (id) =>
            {
                // Step 901 highlights PLAY once the start window is settled with two windows open
                // and no '901' guard.
                if (checkStep(id) && _uiManager.openCount == 2 && !isStepPassed("901"))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.buttonPlay.gameObject));
                    next();
                }
            });

            //@step 902; Ждем закрытия окна выбора бонусов.
            _allStaticSteps["w"].Add(902, (id) =>
            {
                // Step 902 returns while the start window exists and advances as soon as it is
                // gone.
                if (checkStep(id))
                {
                    Window window = _uiManager.findWindow(typeof(StartLevelWindow));
                    if (window != null)
                    {
                        return;
                    }
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 903; Прячем подсказку и ждем момента когда будет показан рецепт который нуже сделать.
            _allStaticSteps["w1"].Add(903, (id) =>
            {
                // Group w1 starts in a kitchen with one window.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 904; Подсвечиваем рецепт.
            _allStaticSteps["w1"].Add(904, (id) =>
            {
                // Step 904 pauses on recipe state 1 and searches the recipe container's parent; it
                // does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    GameObject go = findTutorObject(kitchenLib.TKitchen.instance.clip.recipePanel.ReceipesContainer.parent);
                    if (go != null)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, go, true));
                    }
                }
            });

            //@step 905; Подсвечиваем нужный продукт.
            _allStaticSteps["w1"].Add(905, (id) =>
            {
                // Step 905 highlights the child 'item1'.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item1");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });
            //@step 906; Подсвечиваем сковородку.
            _allStaticSteps["w1"].Add(906, (id) =>
            {
                // Step 906 clears item2, sets the cooking factor to 2000 and highlights the frying
                // pan's TutorObject.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;
                    kitchenLib.TKitchen.instance.cookingFactorFromTutorial = 2000;
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("fryingPan_20007_20008_20009_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    next();
                }
            });

            //@step 907; Блюдо сгорело, подсвечиваем продукт.
            _allStaticSteps["w1"].Add(907, burnedDishStep);
            //@step 909; Подсвечиваем доску для смешивания.
            _allStaticSteps["w1"].Add(909, combineBoardClearStep);
            //@step 910; Подсвечиваем сковородку.
            _allStaticSteps["w1"].Add(910, (id) =>
            {
                // Step 910 highlights the frying pan once item1 is empty.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("fryingPan_20007_20008_20009_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    next();
                }
            });

            //@step 911; Подсвечиваем доску для смешивания.
            _allStaticSteps["w1"].Add(911, combineBoardHintStep);
            //@step 912; Прячем подсказку и ждем еще новых гостей.
            _allStaticSteps["w1"].Add(912, (id) =>
            {
                // Step 912 unpauses once item1 is empty.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 1001; Подсвечиваем иконку бустера в окне выбора бонусов. сам бустер найдем в xml
            _allStaticSteps["30202"].Add(1001, (id) =>
            {
                // Step 1001 needs the start window settled, no '1001' guard and at least the
                // energy named by the location's 'energy' attribute. It highlights the booster
                // whose id attribute equals the checkpoint label stored in _activeCheckPoint, so
                // that label must be the booster id, and the lookup needs the id to still be an
                // open entry.
                if (checkStep(id) && _uiManager.openCount == 2 && !isStepPassed("1001") && isWindowReady(typeof(StartLevelWindow)))
                {
                    StartLevelModel model = (StartLevelModel)_uiManager.findWindow(typeof(StartLevelWindow)).model;
                    if (app.Game.instance.user.energy >= model.startKitchenData.location.location.xml.attrAsInt("energy"))
                    {
                        List<BoosterItemView> boostrs = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).getBoosterItems;
                        BoosterItemView boost = null;
                        foreach (BoosterItemView bst in boostrs)
                        {
                            if (bst.xmlData.attrAsString("id") == (string)_activeCheckPoint[id][0])
                            {
                                boost = bst;
                                break;
                            }
                        }

                        if (boost != null)
                        {
                            _selectTiemId = boost.xmlData.attrAsInt("id");
                            setStep(id, new StepData(TutorialClickTypes.OnPointerClick, boost.gameObject));
                            next();
                        }
                    }
                }
            });

            //@step 1002; Подсвечиваем кнопку бустера выбранного
            _allStaticSteps["30202"].Add(1002, (id) =>
            {
                if (checkStep(id) && _uiManager.openCount == 2 && isWindowReady(typeof(StartLevelWindow)))
                {
                    List<BoosterItemView> boostrs = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).getBoosterItems;
                    BoosterItemView boost = null;
                    foreach (BoosterItemView bst in boostrs)
                    {
                        if (bst.xmlData.attrAsInt("id") == _selectTiemId)
                        {
                            boost = bst;
                            break;
                        }
                    }

                    // Step 1002 highlights PLAY only after the chosen booster is checked.
                    if (boost != null && boost.isChecked)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).buttonPlay.gameObject));
                        next();
                    }
                }
            });
            //@step 1003; Ждем закрытия окна
            _allStaticSteps["30202"].Add(1003, (id) =>
            {
                // Step 1003 needs no window count; it advances once the start window is gone.
                if (checkStep(id))
                {
                    Window window = _uiManager.findWindow(typeof(StartLevelWindow));
                    if (window == null)
                    {
                        setStep(id, new StepData());
                        next();
                    }
                }
            });

            //@step 1004; Ставим игру на паузу, когда гость показал рецепт.
            _allStaticSteps["30202"].Add(1004, (id) =>
            {
                // Step 1004 pauses on recipe state 1 with one window open and does not call
                // next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && _uiManager.openCount == 1 && TGuest.placesMask[1] != null && TGuest.placesMask[1].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, new StepData());
                }
            });

            //@step 1005; Показываем анимацию бонуса, по закрытию снимаем паузу.
            _allStaticSteps["30202"].Add(1005, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    // Step 1005 opens the bonus animation window with item 30202's XML wrapped as
                    // object[] { XmlNode[] }; its close callback unpauses the kitchen and game.
                    XmlNode bonusXML = app.Game.instance.gameXML.getItem(30202);
                    _uiManager.showWindow(typeof(BonusElementAnimationWindow), -1, (sender, res) =>
                    {
                        kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    }).setData(new object[] { new XmlNode[] { bonusXML } });
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 1102; Подсвечиваем кнопку PLAY в окне выбора бонусов.
            _allStaticSteps["mi"].Add(1102, (id) =>
            {
                // Step 1102 checks energy like step 1001, highlights PLAY, advances, and then
                // hides the overlay at once.
                if (checkStep(id) && _uiManager.openCount == 2 && !isStepPassed("1102"))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelModel model = (StartLevelModel)_uiManager.findWindow(typeof(StartLevelWindow)).model;
                    if (app.Game.instance.user.energy >= model.startKitchenData.location.location.xml.attrAsInt("energy"))
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).buttonPlay.gameObject));
                        next();
                        _tutorial.Visible = false;
                    }
                }
            });

            //@step 1103; Ставим игру на паузу.
            _allStaticSteps["mi"].Add(1103, (id) =>
            {
                // Step 1103 pauses in the kitchen and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, new StepData());
                }
            });

            //@step 1104; Снимаем паузу.
            _allStaticSteps["mi"].Add(1104, (id) =>
            {
                // Step 1104 unpauses and advances.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 1301; Подсвечиваем список рецептов в окне выбора бонусов
            _allStaticSteps["r"].Add(1301, (id) =>
            {
                // Step 1301 activates the recipe list and highlights it with NoneClick; it does
                // not call next().
                if (checkStep(id) && _uiManager.openCount == 2 && !isStepPassed("1301"))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                    view.getRecipesScrollGameObject.SetActive(true);
                    setStep(id, new StepData(TutorialClickTypes.NoneClick, view.getRecipesScrollGameObject));
                }
            });

            //@step 1302; Подсвечиваем нужный рецепт.
            _allStaticSteps["r"].Add(1302, (id) =>
            {
                // Step 1302 deactivates the list, highlights recipe 10017 if it is listed, and
                // calls next() whether or not it was found.
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                    view.getRecipesScrollGameObject.SetActive(false);
                    List<RecipeItemView> recipes = view.getRecipeItems;
                    foreach (RecipeItemView rcp in recipes)
                    {
                        if (rcp.xmlData.attrAsInt("id") == 10017)
                        {
                            setStep(id, new StepData(TutorialClickTypes.OnPointerClick, rcp.gameObject));
                            break;
                        }
                    }
                    next();
                }
            });
            //@step 1303; Прячем подсказку на кухне.
            _allStaticSteps["r"].Add(1303, (id) =>
            {
                // Step 1303 records itself in the kitchen and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData());
                }
            });

            //@step 1304; Прячем подсказку.
            _allStaticSteps["r"].Add(1304, (id) =>
            {
                // Step 1304 has no condition besides checkStep.
                if (checkStep(id))
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 1401; Подсвечиваем список премиум-бонусов в окне выбора бонусов.
            _allStaticSteps["zz"].Add(1401, (id) =>
            {
                // Step 1401 needs enough energy, then activates and highlights the premium list.
                if (checkStep(id) && _uiManager.openCount == 2 && !isStepPassed("1401"))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelModel model = (StartLevelModel)_uiManager.findWindow(typeof(StartLevelWindow)).model;
                    if (app.Game.instance.user.energy >= model.startKitchenData.location.location.xml.attrAsInt("energy"))
                    {
                        StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                        view.getPremiumScrollGameObject.SetActive(true);
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.getPremiumScrollGameObject));
                        next();
                    }
                }
            });

            //@step 1402; Подсвечиваем GO кнопку, как будут выбны все слоты.
            _allStaticSteps["zz"].Add(1402, (id) =>
            {
                // Step 1402 highlights PLAY once every premium slot is selected.
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelView view = (StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view;
                    if (view.getPremiumItemsTotalCount == view.getPremiumItemsSelectedCount)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.buttonPlay.gameObject));
                        next();
                    }
                }
            });

            //@step 1403; Скрывам подсказку
            _allStaticSteps["zz"].Add(1403, (id) =>
            {
                // Step 1403 advances once a kitchen exists.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 1404; Подсвечиваем кнопку открытия эпизода.
            _allStaticSteps["un"].Add(1404, (id) =>
            {
                // Step 1404 does not call checkStep: it acts whenever currentLevel is -1,
                // user.level is 14, money is at least 5 and the unlock window is settled. On
                // repeats _step is set back to 1404, setStep returns early, and next() moves it on
                // again.
                if (currentLevel == -1 && app.Game.instance.user.level == 14 && app.Game.instance.user.money >= 5)
                {
                    if (!isWindowReady(typeof(UnlockEpisodeWindow))) return;

                    UnlockEpisodeView view = (UnlockEpisodeView)_uiManager.findWindow(typeof(UnlockEpisodeWindow)).view;
                    view.chiefPerson.SetActive(false);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.hireBtn));
                    next();
                }
            });

            //@step 1405; Ждем закрытия окна, прячем подсказку.
            _allStaticSteps["un"].Add(1405, (id) =>
            {
                // Step 1405 returns while the unlock window exists and advances once it is gone.
                if (checkStep(id))
                {
                    Window window = _uiManager.findWindow(typeof(UnlockEpisodeWindow));
                    if (window != null)
                    {
                        return;
                    }
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 1601; Подсвечиваем иконку бустера в окне выбора бонусов. сам бустер найдем в xml
            _allStaticSteps["30201"].Add(1601, (id) =>
            {
                // Step 1601 also needs at least one 30201 item. Its booster search is deferred to
                // the end of the frame, where it checks _activeCheckPoint again because setStep
                // may have removed the entry by then.
                if (checkStep(id) && _uiManager.openCount == 2 &&
                   !isStepPassed("1601") &&
                   isWindowReady(typeof(StartLevelWindow)) &&
                   app.Game.instance.user.items.find(Convert.ToInt32("30201")).count > 0)
                {
                    StartLevelModel model = (StartLevelModel)_uiManager.findWindow(typeof(StartLevelWindow)).model;
                    if (app.Game.instance.user.energy >= model.startKitchenData.location.location.xml.attrAsInt("energy"))
                    {
                        _coroutineProvider.StartCoroutine(delayedCall(() =>
                        {
                            List<BoosterItemView> boostrs = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).getBoosterItems;
                            BoosterItemView boost = null;
                            foreach (BoosterItemView bst in boostrs)
                            {
                                if (_activeCheckPoint.ContainsKey(id) && bst.xmlData.attrAsString("id") == (string)_activeCheckPoint[id][0])
                                {
                                    boost = bst;
                                    break;
                                }
                            }

                            if (boost != null)
                            {
                                _selectTiemId = boost.xmlData.attrAsInt("id");
                                setStep(id, new StepData(TutorialClickTypes.OnPointerClick, boost.gameObject));
                                next();
                            }
                        }));
                    }
                }
            });

            //@step 1602; Подсвечиваем кнопку бустера выбранного
            _allStaticSteps["30201"].Add(1602, (id) =>
            {
                // Step 1602 highlights PLAY once the chosen booster is checked.
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    List<BoosterItemView> boostrs = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).getBoosterItems;
                    BoosterItemView boost = null;
                    foreach (BoosterItemView bst in boostrs)
                    {
                        if (bst.xmlData.attrAsInt("id") == _selectTiemId)
                        {
                            boost = bst;
                            break;
                        }
                    }

                    if (boost != null && boost.isChecked)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).buttonPlay.gameObject));
                        next();
                    }
                }
            });

            //@step 1603; Ждем закрытия окна
            _allStaticSteps["30201"].Add(1603, (id) =>
            {
                // Step 1603 waits for a kitchen rather than for the window to close.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 1701; Подсвечиваем кнопку бустера 30203, как только на столе появился гость
            _allStaticSteps["30203"].Add(1701, (id) =>
            {
                // Step 1701 needs booster 30203 unlocked (level attribute at most maxOpenLevelId +
                // 1) and owned, place 1 visible, oneTutorOnly set and one window. It pauses,
                // blocks checkpoint entries and highlights the third booster mask.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null &&
                            app.Game.instance.user.maxOpenLevelId + 1 >= app.Game.instance.user.items.find(30203).xml.attrAsInt("level") &&
                            app.Game.instance.user.items.find(30203).count > 0 &&
                            TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible && IngameBoosterPanel.oneTutorOnly &&
                            _uiManager.openCount == 1 && !isStepPassed("1701"))
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    _blockOtherSteps = true;
                    IngameBoosterPanel booster = kitchenLib.TKitchen.instance.clip.boostersPanel.GetComponent<IngameBoosterPanel>();
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, booster.thirdTutorMask));
                    next();
                }
            });

            //@step 1702; Ждем когда активируется бустер
            _allStaticSteps["30203"].Add(1702, (id) =>
            {
                // Step 1702 waits for boosterId 30203 while both pause flags are set, then
                // unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null &&
                                app.Game.instance.user.maxOpenLevelId + 1 >= app.Game.instance.user.items.find(30203).xml.attrAsInt("level") &&
                                app.Game.instance.paused && kitchenLib.TKitchen.instance.paused && Kitchen.BonusElementAnimationView.boosterId == 30203)
            {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 2603; Подсвечиваем иконку ключа в окне поздравления, после победы.
            _allStaticSteps["k"].Add(2603, (id) =>
            {
                // Step 2603 highlights, at the end of the frame, the first reward of type Keys in
                // the finish window; with none it records nothing, and it never calls next().
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(FinishLevelWindow))) return;

                    _coroutineProvider.StartCoroutine(delayedCall(() =>
                    {
                        List<RewardItemView> rewards = ((FinishLevelView)_uiManager.findWindow(typeof(FinishLevelWindow)).view).getRewardItems;
                        foreach (RewardItemView rwrd in rewards)
                        {
                            if (rwrd.rewardData.type == RewardData.RewardType.Keys)
                            {
                                setStep(id, new StepData(TutorialClickTypes.OnPointerClick, rwrd.gameObject));
                                break;
                            }
                        }
                    }));
                }
            });

            //@step 2604; Подсвечиваем кнопку закрытия окна, после победы.
            _allStaticSteps["k"].Add(2604, (id) =>
            {
                // Step 2604 highlights the finish window's close button.
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(FinishLevelWindow))) return;

                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, ((FinishLevelView)_uiManager.findWindow(typeof(FinishLevelWindow)).view).CloseBtn));
                    next();
                }
            });
            //@step 2605; Подсвечиваем кнопку охранного поста на карте.
            _allStaticSteps["k"].Add(2605, (id) =>
            {
                // Step 2605 needs the map with security post 1, no kitchen and one window, then
                // highlights the guard's unlock button.
                if (checkStep(id)
                 && _uiManager.openCount == 1
                 && kitchenLib.TKitchen.instance == null
                 && TMapView.instance.securityPost != null && TMapView.instance.securityPost.PostId == 1)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, TMapView.instance.securityPost.guardView.unlockButton.gameObject));
                    next();
                }
            });

            //@step 2606; Подсвечиваем кнопку открытия
            _allStaticSteps["k"].Add(2606, (id) =>
            {
                // Step 2606 highlights the buy button of the stop-blockpost window.
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(TStopBlockpostWindow))) return;

                    StopBlockpostView view = (StopBlockpostView)_uiManager.findWindow(typeof(TStopBlockpostWindow)).view;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.buyButton));
                    next();
                }
            });

            //@step 2607; Прячем подсказку ждем открытия пропуска
            _allStaticSteps["k"].Add(2607, (id) =>
            {
                // Step 2607 does not check the window count; it advances as soon as findWindow
                // returns null.
                if (checkStep(id) && _uiManager.findWindow(typeof(TStopBlockpostWindow)) == null)
                {
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 2701; Когда появился гость, ставим игру на паузу.
            _allStaticSteps["c7"].Add(2701, (id) =>
            {
                // Step 2701 pauses and blocks entries once place 1 is visible with no buy window,
                // guarded by '2701'.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && TGuest.placesMask != null && _uiManager.findWindow(typeof(BuyItemWindow)) == null
                    && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible
                    && !isStepPassed("2701"))
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    _blockOtherSteps = true;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 2702; Подсвечиваем гостя.
            _allStaticSteps["c7"].Add(2702, (id) =>
            {
                // Step 2702 highlights the first guest's TutorMask and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, TGuest.guestsNow[0].clientClip.TutorMask));
                }
            });

            //@step 2703; Продолжаем работу механизма и гостя
            _allStaticSteps["c7"].Add(2703, (id) =>
            {
                // Step 2703 unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 4101; Подсвечиваем кнопку бустера 30205, как только на столе появился гость
            _allStaticSteps["30205"].Add(4101, (id) =>
            {
                // Step 4101 follows step 1701 for booster 30205 and highlights the second booster
                // mask.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null &&
                            app.Game.instance.user.maxOpenLevelId + 1 >= app.Game.instance.user.items.find(30205).xml.attrAsInt("level") &&
                            app.Game.instance.user.items.find(30205).count > 0 &&
                            TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible && IngameBoosterPanel.oneTutorOnly &&
                            _uiManager.openCount == 1 && !isStepPassed("4101"))
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    _blockOtherSteps = true;
                    IngameBoosterPanel booster = kitchenLib.TKitchen.instance.clip.boostersPanel.GetComponent<IngameBoosterPanel>();
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, booster.secondTutorMask));
                    next();
                }
            });

            //@step 4102; Ждем, когда бустер активируется
            _allStaticSteps["30205"].Add(4102, (id) =>
            {
                // Step 4102 follows step 1702 for booster 30205.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null &&
                                app.Game.instance.user.maxOpenLevelId + 1 >= app.Game.instance.user.items.find(30205).xml.attrAsInt("level") &&
                                app.Game.instance.paused && kitchenLib.TKitchen.instance.paused && Kitchen.BonusElementAnimationView.boosterId == 30205)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 4901; Подсвечиваем иконку бустера в окне выбора бонусов. сам бустер найдем в xml
            _allStaticSteps["30206"].Add(4901, (id) =>
            {
                // Step 4901 follows step 1001 and also needs at least one 30206 item.
                if (checkStep(id) && _uiManager.openCount == 2 && !isStepPassed("4901"))
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    StartLevelModel model = (StartLevelModel)_uiManager.findWindow(typeof(StartLevelWindow)).model;
                    if (app.Game.instance.user.energy >= model.startKitchenData.location.location.xml.attrAsInt("energy") &&
                            app.Game.instance.user.items.find(Convert.ToInt32("30206")).count > 0)
                    {
                        List<BoosterItemView> boostrs = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).getBoosterItems;
                        BoosterItemView boost = null;
                        foreach (BoosterItemView bst in boostrs)
                        {
                            if (bst.xmlData.attrAsString("id") == (string)_activeCheckPoint[id][0])
                            {
                                boost = bst;
                                break;
                            }
                        }

                        if (boost != null)
                        {
                            _selectTiemId = boost.xmlData.attrAsInt("id");
                            setStep(id, new StepData(TutorialClickTypes.OnPointerClick, boost.gameObject));
                            next();
                        }
                    }
                }
            });

            //@step 4902; Подсвечиваем кнопку бустера TimerBooster выбранного
            _allStaticSteps["30206"].Add(4902, (id) =>
            {
                // Step 4902 highlights PLAY once the chosen booster is checked.
                if (checkStep(id) && _uiManager.openCount == 2)
                {
                    if (!isWindowReady(typeof(StartLevelWindow))) return;

                    List<BoosterItemView> boostrs = ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).getBoosterItems;
                    BoosterItemView boost = null;
                    foreach (BoosterItemView bst in boostrs)
                    {
                        if (bst.xmlData.attrAsInt("id") == _selectTiemId)
                        {
                            boost = bst;
                            break;
                        }
                    }

                    if (boost != null && boost.isChecked)
                    {
                        setStep(id, new StepData(TutorialClickTypes.OnPointerClick, ((StartLevelView)_uiManager.findWindow(typeof(StartLevelWindow)).view).buttonPlay.gameObject));
                        next();
                    }
                }
            });

            //@step4903; Ждем закрытия окна
            _allStaticSteps["30206"].Add(4903, (id) =>
            {
                // Step 4903 advances once the start window is gone.
                if (checkStep(id))
                {
                    Window window = _uiManager.findWindow(typeof(StartLevelWindow));
                    if (window == null)
                    {
                        setStep(id, new StepData());
                        next();
                    }
                }
            });

            //@step 4904; Прячем подсказку на кухне.
            _allStaticSteps["lc"].Add(4904, (id) =>
            {
                // Group lc starts in a kitchen with no buy window and blocks checkpoint entries
                // until step 4906.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null &&
                            _uiManager.findWindow(typeof(BuyItemWindow)) == null && !isStepPassed("4904"))
                {
                    _blockOtherSteps = true;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 4905; Подсвечиваем часы.
            _allStaticSteps["lc"].Add(4905, (id) =>
            {
                // Step 4905 pauses, activates the clock clip and highlights it; it does not call
                // next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null &&
                            _uiManager.findWindow(typeof(BuyItemWindow)) == null &&
                            TTimeCounter.win != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    TTimeCounter.win.clockClip.SetActive(true);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, TTimeCounter.win.clockClip));
                }
            });

            //@step 4906; Снимаем паузу, прячем подсказку.
            _allStaticSteps["lc"].Add(4906, (id) =>
            {
                // Step 4906 unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TTimeCounter.win != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 7701; Когда появился гость, ставим игру на паузу.
            _allStaticSteps["c8"].Add(7701, (id) =>
            {
                // Step 7701 pauses, blocks entries and calls pause(false) on the first guest once
                // place 1 is visible with no buy window.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && TGuest.placesMask != null && _uiManager.findWindow(typeof(BuyItemWindow)) == null
                    && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible
                    && !isStepPassed("7701"))
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    _blockOtherSteps = true;
                    TGuest.guestsNow[0].pause(false);
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 7702; Ставим гостя на паузу.
            _allStaticSteps["c8"].Add(7702, (id) =>
            {
                // Step 7702 does not check for a kitchen; it waits for the first guest's
                // recipeButtonState 0, calls pause(true) on it and advances.
                if (checkStep(id) && TGuest.guestsNow != null && TGuest.guestsNow.Count > 0 && TGuest.guestsNow[0].recipeButtonState == 0)
                {
                    TGuest.guestsNow[0].pause(true);
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 7703; Подсвечиваем рецепты гостя.
            _allStaticSteps["c8"].Add(7703, (id) =>
            {
                // Step 7703 highlights the first guest's recipes and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, findTutorObject(TGuest.guestsNow[0].NeedResipies.transform)));
                }
            });

            //@step 7704; Продолжаем работу механизма и гостя
            _allStaticSteps["c8"].Add(7704, (id) =>
            {
                // Step 7704 unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 10301; Прячем подсказку на кухне.
            _allStaticSteps["ed"].Add(10301, (id) =>
            {
                // Group ed starts once no buy window is open and trainingRecipe is false, blocking
                // entries.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && _uiManager.findWindow(typeof(BuyItemWindow)) == null
                    && !kitchenLib.TKitchen.instance.trainingRecipe
                    && !isStepPassed("10301"))
                {
                    _blockOtherSteps = true;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 10302; Подсвечиваем блюдо у часов.
            _allStaticSteps["ed"].Add(10302, (id) =>
            {
                // Step 10302 pauses and highlights the clock's dish holder; it does not call
                // next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && _uiManager.findWindow(typeof(BuyItemWindow)) == null
                    && TTimeCounter.win != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, TTimeCounter.win.dishHolder));
                }
            });

            //@step 10303; Продолжаем работу механизма и гостя
            _allStaticSteps["ed"].Add(10303, (id) =>
            {
                // Step 10303 unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 13201; Когда появился гость, ставим игру на паузу.
            _allStaticSteps["c4"].Add(13201, (id) =>
            {
                // Step 13201 matches step 2701 but also needs trainingRecipe false.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && TGuest.placesMask != null && _uiManager.findWindow(typeof(BuyItemWindow)) == null
                    && !kitchenLib.TKitchen.instance.trainingRecipe
                    && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible
                    && !isStepPassed("13201"))
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    _blockOtherSteps = true;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 13202; Подсвечиваем рецепты гостя.
            _allStaticSteps["c4"].Add(13202, (id) =>
            {
                // Step 13202 highlights the first guest's recipes and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, findTutorObject(TGuest.guestsNow[0].NeedResipies.transform)));
                }
            });

            //@step 13203; Продолжаем работу механизма и гостя
            _allStaticSteps["c4"].Add(13203, (id) =>
            {
                // Step 13203 unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 21601; Прячем подсказку и ждем момента когда будет показан рецепт, для нового гостя с рецептом.
            _allStaticSteps["s"].Add(21601, (id) =>
            {
                // Group s blocks entries once place 1 is visible, one window is open and
                // trainingRecipe is false.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && TGuest.placesMask != null
                    && _uiManager.openCount == 1
                    && !kitchenLib.TKitchen.instance.trainingRecipe
                    && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible
                    && !isStepPassed("21601"))
                {
                    _blockOtherSteps = true;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 21602; Подсвечиваем место с рецептом.
            _allStaticSteps["s"].Add(21602, (id) =>
            {
                // Step 21602 pauses on the first guest's recipe state 1 and highlights its
                // recipes; it does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.guestsNow[0].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, findTutorObject(TGuest.guestsNow[0].NeedResipies.transform)));
                }
            });

            //@step 21603; Подсвечиваем рисоварку.
            _allStaticSteps["s"].Add(21603, riceCookerStep);

            //@step 21604; Ждем пока механизм занят, прячем подсказку.
            _allStaticSteps["s"].Add(21604, (id) =>
            {
                // Step 21604 calls pause(false) on the busy device before recording itself.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy)
                {
                    kitchenLib.TKitchen.instance.lastItemDev.pause(false);

                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 21605; Когда рис готов, подсвечиваем рисоварку.
            _allStaticSteps["s"].Add(21605, riceCookerReadyStep);

            //@step 21606; Подсвечиваем гостя.
            _allStaticSteps["s"].Add(21606, (id) =>
            {
                // Step 21606 calls pause(false) on the first guest and highlights place 1 for
                // OnPointerUp.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    TGuest.guestsNow[0].pause(false);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerUp, TGuest.placesMask[1].View.TutorMask));
                    next();
                }
            });

            //@step 21607; Подсвечиваем сундук с наградой гостя.
            _allStaticSteps["s"].Add(21607, (id) =>
            {
                // Step 21607 moves the character to (400, 440) and highlights place 1's reward
                // chest with multiButton; it does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null &&
                    kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition(new Vector2(400, 440));
                    setStep(id, new StepData(TutorialClickTypes.OnPointerUp, TGuest.placesMask[1].rewardChest.movieClip.gameObject, true));
                }
            });
            //@step 21608; Прячем подсказку.
            _allStaticSteps["s"].Add(21608, (id) =>
            {
                // Steps 21608 and 21609 only record themselves; each needs _step to reach it
                // first.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData());
                }
            });
            //@step 21609; Прячем подсказку.
            _allStaticSteps["s"].Add(21609, (id) =>
            {
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    setStep(id, new StepData());
                }
            });
            //@step 21610; Снимаем паузу и прячем сундук с наградой.
            _allStaticSteps["s"].Add(21610, (id) =>
            {
                // Step 21610 unpauses, lifts the block and deactivates the reward chest's movie
                // clip.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    TGuest.placesMask[1].rewardChest.movieClip.gameObject.SetActive(false);
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 30201; Прячем подсказку и ждем гостя.
            _allStaticSteps["bb"].Add(30201, (id) =>
            {
                // Group bb blocks entries at step 30201 and keeps the block until step 30214.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && _uiManager.openCount == 1
                    && !kitchenLib.TKitchen.instance.trainingRecipe
                    && TGuest.placesMask != null
                    && !isStepPassed("30201"))
                {
                    _blockOtherSteps = true;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 30202; Подсвечиваем продукт.
            _allStaticSteps["bb"].Add(30202, (id) =>
            {
                // Step 30202 highlights item13, then pauses the kitchen and game.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible)
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item13");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    next();
                }
            });

            //@step 30203; Подсвечиваем второй продукт.
            _allStaticSteps["bb"].Add(30203, (id) =>
            {
                // Step 30203 highlights item30 once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item30");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 30204; Подсвечиваем смеситель.
            _allStaticSteps["bb"].Add(30204, (id) =>
            {
                // Step 30204 needs both hands full before highlighting the mixer.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null && kitchenLib.TKitchen.instance.myPers.item2 != null)
                {
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("mixer_20037_20038_20039_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    next();
                }
            });

            //@step 30205; Подсвечиваем продукт.
            _allStaticSteps["bb"].Add(30205, (id) =>
            {
                // Step 30205 waits for empty hands, moves the character to (0, 0) and highlights
                // item11.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null && kitchenLib.TKitchen.instance.myPers.item2 == null)
                {
                    kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition(new Vector2(0, 0));
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item11");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 30206; Подсвечиваем смеситель.
            _allStaticSteps["bb"].Add(30206, (id) =>
            {
                // Step 30206 clears item2 and highlights the mixer.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    kitchenLib.TKitchen.instance.myPers.item2 = null;

                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("mixer_20037_20038_20039_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    next();
                }
            });

            //@step 30207; Запускаем смеситель и подсвечиваем готовое блюдо.
            _allStaticSteps["bb"].Add(30207, mixerCookStep);

            //@step 30208; Подсвечиваем доску для выпечки.
            _allStaticSteps["bb"].Add(30208, (id) =>
            {
                // Step 30208 highlights the baking board once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("bakingBoard_20115_20116_20117_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    next();
                }
            });

            //@step 30209; Подсвечиваем продукт.
            _allStaticSteps["bb"].Add(30209, (id) =>
            {
                // Step 30209 highlights item14 once item1 is empty.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item14");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 30210; Подсвечиваем второй продукт.
            _allStaticSteps["bb"].Add(30210, (id) =>
            {
                // Step 30210 highlights item110 once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item110");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 30211; Подсвечиваем снова доску готовки.
            _allStaticSteps["bb"].Add(30211, (id) =>
            {
                // Step 30211 needs both hands full before highlighting the baking board again.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null && kitchenLib.TKitchen.instance.myPers.item2 != null)
                {
                    GameObject stol = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("bakingBoard_20115_20116_20117_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, stol));
                    next();
                }
            });

            //@step 30212; Подсвечиваем выбор формы печенья.
            _allStaticSteps["bb"].Add(30212, cookieShapeStep);

            //@step 30213; После выбора формы запускаем выпечку, прячем подсказку.
            _allStaticSteps["bb"].Add(30213, (id) =>
            {
                // Step 30213 acts once one window is open and the shape popup is not ready (closed
                // or still animating); it cooks on device 20115 and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1 && !isWindowReady(typeof(CookiesShapePopup)))
                {
                    kitchenLib.TKitchen.instance.cookDishOnTechnik(20115);
                    setStep(id, new StepData());
                }
            });

            //@step 30214; Прячем подсказки.
            _allStaticSteps["bb"].Add(30214, (id) =>
            {
                // Step 30214 uses the same test, unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 1 && !isWindowReady(typeof(CookiesShapePopup)))
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 30401; Прячем подсказку и ждем момента когда будет показан рецепт который нуже сделать.
            _allStaticSteps["tm"].Add(30401, (id) =>
            {
                // Group tm blocks entries and turns mask raycasts off; step 30403 waits for that
                // state and turns them back on.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                    && TGuest.placesMask != null
                    && _uiManager.findWindow(typeof(BuyItemWindow)) == null
                    && !kitchenLib.TKitchen.instance.trainingRecipe
                    && !isStepPassed("30401"))
                {
                    _blockOtherSteps = true;
                    _tutorial.tutorialView.maskRaycast = false;
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 30402; Подсвечиваем гостя.
            _allStaticSteps["tm"].Add(30402, (id) =>
            {
                // Step 30402 pauses once place 1 is visible, no buy window is open and the first
                // guest has recipe state 1; it uses multiButton and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null
                && _uiManager.findWindow(typeof(BuyItemWindow)) == null
                && TGuest.placesMask != null && TGuest.placesMask[1] != null && TGuest.placesMask[1].IsVisible && TGuest.guestsNow[0].getRecipeState == 1)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                    setStep(id, new StepData(TutorialClickTypes.OnPointerClick, findTutorObject(TGuest.guestsNow[0].NeedResipies.transform), true));
                }
            });

            //@step 30403; Подсвечиваем продукт.
            _allStaticSteps["tm"].Add(30403, (id) =>
            {
                // Step 30403 also needs both hands empty.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && !_tutorial.tutorialView.maskRaycast && kitchenLib.TKitchen.instance.myPers.item1 == null && kitchenLib.TKitchen.instance.myPers.item2 == null)
                {
                    _tutorial.tutorialView.maskRaycast = true;
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item21");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 30404; Подсвечиваем второй продукт.
            _allStaticSteps["tm"].Add(30404, (id) =>
            {
                // Step 30404 acts when either hand holds something.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && ((kitchenLib.TKitchen.instance.myPers.item1 != null) || (kitchenLib.TKitchen.instance.myPers.item2 != null)))
                {
                    var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("item110");
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject));
                    next();
                }
            });

            //@step 30405; Подсвечиваем кастрюлю.
            _allStaticSteps["tm"].Add(30405, (id) =>
            {
                // Step 30405 needs both hands full, highlights the pot and sets the cooking factor
                // to 1000 instead of the 2000 used elsewhere.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null && kitchenLib.TKitchen.instance.myPers.item2 != null)
                {
                    GameObject pot = findTutorObject(kitchenLib.TKitchen.instance.clip.items_getChild("pot_20001_20002_20003_20004_").transform);
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, pot));
                    kitchenLib.TKitchen.instance.cookingFactorFromTutorial = 1000;
                    next();
                }
            });

            //@step 30406; Ждем пока механизм занят, прячем подсказку.
            _allStaticSteps["tm"].Add(30406, (id) =>
            {
                // Step 30406 calls isDishBurnsOnTechnik(20001, false) and pause(false) on the busy
                // device.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy)
                {
                    kitchenLib.TKitchen.instance.isDishBurnsOnTechnik(20001, false);
                    kitchenLib.TKitchen.instance.lastItemDev.pause(false);
                    setStep(id, new StepData());
                    next();
                }
            });

            //@step 30407; Как только появилось блюдо, подсветить его.
            _allStaticSteps["tm"].Add(30407, (id) =>
            {
                // Step 30407 highlights the dish the device offers.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.selectItem != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.lastItemDev.selectItem.movieClip.gameObject));
                    next();
                }
            });
            //@step 30408; Когда блюдо в руках, подсвечиваем гостя.
            _allStaticSteps["tm"].Add(30408, (id) =>
            {
                // Step 30408 highlights place 1 for OnPointerUp once item1 is held.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
                {
                    setStep(id, new StepData(TutorialClickTypes.OnPointerUp, TGuest.placesMask[1].View.TutorMask));

                    next();
                }
            });

            //@step 30409; Прячем подсказку.
            _allStaticSteps["tm"].Add(30409, (id) =>
            {
                // Step 30409 records itself when item1 is empty and does not call next().
                if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
                {
                    setStep(id, new StepData());
                }
            });

            //@step 30410: Скрываем окно
            _allStaticSteps["tm"].Add(30410, (id) =>
            {
                // Step 30410 unpauses and lifts the block.
                if (checkStep(id) && kitchenLib.TKitchen.instance != null)
                {
                    kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = false;
                    _blockOtherSteps = false;
                    setStep(id, new StepData());
                    next();
                }
            });
        }

        #region DYNAMIC HELPERS
        /// <summary>
        /// Handler for dynamic step 21. It runs only while tutorialState has no 'bd', a kitchen
        /// exists, and either a non-time level has mansCount of 2 or more or a time level's clock
        /// is not finished. It looks for item 10000 in item1 (when item2 is empty) or in item2,
        /// records the hand in _burnTutorialIsFist, moves the character home, pauses, and
        /// highlights the trash padded by 25 on each axis.
        /// </summary>
        void trashStep(int id)
        {
            if (checkStep(id) && !app.Game.instance.user.tutorialState.hasOwnProperty("bd") && kitchenLib.TKitchen.instance != null)
            {
                bool basicLevel = kitchenLib.TKitchen.instance.loc.doorType != DoorType.time && kitchenLib.TKitchen.instance.mansCount >= 2;
                // TTimeCounter.win is read without a null check, so time-door levels need it to
                // exist.
                bool timeLevel = kitchenLib.TKitchen.instance.loc.doorType == DoorType.time && !TTimeCounter.win.finished;
                if (basicLevel || timeLevel)
                {
                    bool isItem = kitchenLib.TKitchen.instance.myPers.item1 != null || kitchenLib.TKitchen.instance.myPers.item2 != null;
                    if (isItem && !isStepPassed("21"))
                    {
                        // If item1 is held with item2 empty, only item1 is examined; otherwise
                        // item2 is non-null, because isItem is true and either item1 is null or
                        // item2 is set.
                        if (kitchenLib.TKitchen.instance.myPers.item1 != null && kitchenLib.TKitchen.instance.myPers.item2 == null)
                        {
                            if (kitchenLib.TKitchen.instance.myPers.item1.itemId == 10000)
                            {
                                _burnTutorialIsFist = true;
                                kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition();
                                kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                                kitchenLib.TKitchen.instance.myPers.pause(false);
                                TutorialManager.StepData pstFstTs = new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.clip.items_getChild("trash_20000_").gameObject)
                                { addSize = Vector2.one * 25 };
                                setStep(id, pstFstTs);
                                next();
                            }
                        }
                        else if (kitchenLib.TKitchen.instance.myPers.item2.itemId == 10000)
                        {
                            _burnTutorialIsFist = false;
                            kitchenLib.TKitchen.instance.myPers.moveToDefaultPosition();
                            kitchenLib.TKitchen.instance.paused = app.Game.instance.paused = true;
                            kitchenLib.TKitchen.instance.myPers.pause(false);
                            TutorialManager.StepData pstRt = new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.clip.items_getChild("trash_20000_").gameObject)
                            { addSize = Vector2.one * 25 };
                            setStep(id, pstRt);
                            next();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for step 308: waits for item2 and highlights the combine board with 20 units of
        /// padding on each axis.
        /// </summary>
        void combineBoardStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item2 != null)
            {
                var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("combineBoard_20012_20013_20014_");
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject) { addSize = Vector2.one * 20 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 406: highlights the trash, padded by 25, while item1 is held.
        /// </summary>
        void trashHintStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
            {
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.clip.items_getChild("trash_20000_").gameObject) { addSize = Vector2.one * 25 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 506: needs both hands full, sets the cooking factor to 2000 and
        /// highlights the back oven padded by 25.
        /// </summary>
        void backOvenStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null && kitchenLib.TKitchen.instance.myPers.item2 != null)
            {
                kitchenLib.TKitchen.instance.cookingFactorFromTutorial = 2000;
                var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("backOven_20017_20018_");
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject) { addSize = Vector2.one * 25 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 809: highlights the device's offered dish padded by 20.
        /// </summary>
        void selectItemStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.selectItem != null)
            {
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.lastItemDev.selectItem.movieClip.gameObject) { addSize = Vector2.one * 20 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 907: once item1 is empty, marks device 20007, calls pause(false) on the
        /// last device and highlights item5 shrunk by 30 per axis, so a 100 by 100 rect becomes 70
        /// by 70.
        /// </summary>
        void burnedDishStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null)
            {
                kitchenLib.TKitchen.instance.isDishBurnsOnTechnik(20007, false);
                kitchenLib.TKitchen.instance.lastItemDev.pause(false);
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.clip.items_getChild("item5").gameObject) { removeSize = Vector2.one * 30 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 909: clears item2 once item1 is held and highlights the combine board.
        /// </summary>
        void combineBoardClearStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
            {
                kitchenLib.TKitchen.instance.myPers.item2 = null;
                var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("combineBoard_20012_20013_20014_");
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject) { addSize = Vector2.one * 20 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 911: same as step 909 without clearing item2.
        /// </summary>
        void combineBoardHintStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 != null)
            {
                var item4 = kitchenLib.TKitchen.instance.clip.items_getChild("combineBoard_20012_20013_20014_");
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, item4.gameObject) { addSize = Vector2.one * 20 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 21603: sets the cooking factor to 2000 and highlights the riceTutorArea
        /// child found recursively under the rice cooker; it has no hand or device condition.
        /// </summary>
        void riceCookerStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null)
            {
                kitchenLib.TKitchen.instance.cookingFactorFromTutorial = 2000;
                GameObject go = kitchenLib.TKitchen.instance.clip.items_getChild("rice_cooker_20097_20098_20099_").gameObject;
                GameObject tutorArea = utils.UnityAdapter.FindChildRecursive(go.transform, "riceTutorArea").gameObject;

                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, tutorArea) { addSize = Vector2.one * 25 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 21605: waits until the last device is no longer busy, then highlights
        /// the same area.
        /// </summary>
        void riceCookerReadyStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.lastItemDev.busy == false)
            {
                GameObject go = kitchenLib.TKitchen.instance.clip.items_getChild("rice_cooker_20097_20098_20099_").gameObject;
                GameObject tutorArea = utils.UnityAdapter.FindChildRecursive(go.transform, "riceTutorArea").gameObject;

                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, tutorArea) { addSize = Vector2.one * 25 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 30207: with empty hands, cooks on device 20037 and highlights the dish
        /// lastItemDev offers after that call.
        /// </summary>
        void mixerCookStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && kitchenLib.TKitchen.instance.myPers.item1 == null && kitchenLib.TKitchen.instance.myPers.item2 == null)
            {
                kitchenLib.TKitchen.instance.cookDishOnTechnik(20037);
                setStep(id, new StepData(TutorialClickTypes.OnPointerDown, kitchenLib.TKitchen.instance.lastItemDev.selectItem.movieClip.gameObject) { addSize = Vector2.one * 20 });
                next();
            }
        }
        /// <summary>
        /// Handler for step 30212: with two windows open, empty hands and the shape popup settled,
        /// highlights shape 0 padded by 20.
        /// </summary>
        void cookieShapeStep(int id)
        {
            if (checkStep(id) && kitchenLib.TKitchen.instance != null && _uiManager.openCount == 2 && kitchenLib.TKitchen.instance.myPers.item1 == null && kitchenLib.TKitchen.instance.myPers.item2 == null)
            {
                if (!isWindowReady(typeof(CookiesShapePopup))) return;

                CookiesShapeView view = (CookiesShapeView)_uiManager.findWindow(typeof(CookiesShapePopup)).view;
                setStep(id, new StepData(TutorialClickTypes.OnPointerClick, view.getShape(0)) { addSize = Vector2.one * 20 });
                next();
            }
        }
        #endregion

        #region StepData
        /// <summary>
        /// One highlight request for setStep: the target object, whether the overlay also gets a
        /// multi-button callback, the click type passed to createMask, and padding added to or
        /// taken from the target's size. new StepData() with no arguments is the zeroed struct
        /// value: no target, so no hole and no arrow.
        /// </summary>
        public struct StepData
        {
            public GameObject aPic;
            public bool multiButton;
            public TutorialClickTypes clickType;

            public Vector2 addSize;
            public Vector2 removeSize;

            /// <summary>
            /// All parameters are optional, but new StepData() on a struct uses the default value
            /// instead of this constructor. Padding always starts at zero here and is set through
            /// an object initializer, e.g. { addSize = Vector2.one * 25 }.
            /// </summary>
            public StepData(TutorialClickTypes type = TutorialClickTypes.NoneClick, GameObject pic = null, bool button = false)
            {
                aPic = pic;
                multiButton = button;

                addSize = Vector2.zero;
                removeSize = Vector2.zero;

                clickType = type;
            }
        }
        #endregion
    }
}
