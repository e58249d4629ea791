/*
 * Unity component holding a single IsLeft flag, false by default, for other code to read.
 */
using UnityEngine;

public class GirlHandMarker : MonoBehaviour
{
    public bool IsLeft = false;
}
