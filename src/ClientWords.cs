/*
 * Shows a client's speech image, picked at random from a word set or set to the special bingo
 * sprite, and fades it through a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientWords : MonoBehaviour
{
    [SerializeField]
    private Image _wordImageContainer;
    [SerializeField]
    private Sprite[] _words;
    [SerializeField]
    private Sprite _bingo;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    public void Init(bool setSpecial = false)
    {
        // The integer Random.Range excludes its upper bound, so any word index can be picked;
        // _words must not be empty unless setSpecial is true.
        _wordImageContainer.sprite = setSpecial ? _bingo : _words[Random.Range(0, _words.Length)];
        _wordImageContainer.SetNativeSize();
    }

    public void SetAlpha(float alpha)
    {
        _canvasGroup.alpha = alpha;
    }

}
