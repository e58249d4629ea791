using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tooltip over a booster that cannot be bought yet; it names the level the booster opens at.
/// </summary>
public class BoosterTooltip : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    private int _boosterOpenLevel;

    public int boosterOpenLevel
    {
        get { return _boosterOpenLevel; }
        set
        {
            _boosterOpenLevel = value;
            _text.text = app.Game.instance.getText("LEVEL_N") + value;
        }
    }
}
