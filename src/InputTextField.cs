/*
 * Clears the input field on click when it still shows the placeholder text, then focuses it for
 * typing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputTextField : MonoBehaviour, IPointerClickHandler
{
    public InputField inputField;
    public string searchFieldEmpty;
   

    public void OnPointerClick(PointerEventData eventData)
    {
        if (inputField.text == searchFieldEmpty)
        {
            inputField.text = string.Empty;
        }
        inputField.ActivateInputField();
    }
}
