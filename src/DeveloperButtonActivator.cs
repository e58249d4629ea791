/*
 * Reveals a hidden developer object when the player taps the top-left and top-right screen corners
 * in a fixed sequence, and opens the dev console window through the UI manager resolved from the
 * injected container. Start sizes the two quarter-screen corner rects and hides the object. Update
 * moves a counter forward on each correct tap and resets it on any other tap.
 */
using Engine;
using UnityEngine;
using Zenject;

public class DeveloperButtonActivator : MonoBehaviour {
    public GameObject objectToActivate;

    public static bool isActivated;

    private enum RectType  {
        None = 0,
        Left = 1,
        Right = 2
    }

    [Inject]
    private DiContainer _container;

    private Rect _leftRect;
    private Rect _rightRect;

    private int _inputPassCount;
    /// <summary>
    /// Expected tap sequence in RectType values, where 1 is the left corner and 2 the right: left
    /// three times, right twice, left twice, right three times.
    /// </summary>
    private readonly int[] _pass = { 1, 1, 1, 2, 2, 1, 1, 2, 2, 2 };

    private void Start() {
        // Integer division runs before conversion to float, so screens 1080 and 1081 pixels wide
        // both give a width of 270.
        float width = Screen.width / 4;
        float height = Screen.height / 4;
        _leftRect = new Rect(0, 0, width, height);
        _rightRect = new Rect(Screen.width - width, 0, width, height);
        Show(false);
    }

    /// <summary>
    /// Activates or deactivates objectToActivate.
    /// </summary>
    private void Show(bool show = true) {
        objectToActivate.SetActive(show);
    }

    public void showDevConsolePopup() {
        IUIManager _uiManager = _container.Resolve<IUIManager>();
        _uiManager.showWindow(typeof(Kitchen.DevConsolePopupWindow), UIPriority.DEFAULT, null);
    }

    private void Update () {
		if (Input.GetMouseButtonDown(0))
        {
            RectType rectType = GetClickRect(Input.mousePosition);
            int targetType = (int)rectType;
            // A wrong tap, including one outside both corners, resets the counter without counting
            // itself as step one, so the whole sequence must be entered again.
            if (targetType != 0 && _pass[_inputPassCount] == targetType) {
                // On the tenth correct tap the counter returns to 0 and the object is shown;
                // nothing here hides it again.
                if (_inputPassCount == _pass.Length - 1) {
                    _inputPassCount = 0;
                    Show();
                } else {
                    _inputPassCount++;
                }
            } else {
                _inputPassCount = 0;
            } 
        }
	}

    /// <summary>
    /// Input.mousePosition measures y up from the bottom, but the rects use GUI space with y down
    /// from the top; on a 1000-pixel-high screen a click at y 900 becomes 100, which falls inside
    /// the top quarter.
    /// </summary>
    private Vector2 MousePosToGUIPos(Vector2 mousePos){
        mousePos.y = Mathf.Abs(mousePos.y - Screen.height);
        return mousePos;
    }
        
    private RectType GetClickRect(Vector2 mouseClickPos){
        Vector2 guiTarget = MousePosToGUIPos(mouseClickPos);
        if (_leftRect.Contains(guiTarget)){
            return RectType.Left;
        } else if (_rightRect.Contains(guiTarget)) {
            return RectType.Right;
        }
        return RectType.None;
    }
}
