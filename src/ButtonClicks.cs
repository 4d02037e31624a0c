using UnityEngine;

/// <summary>
/// Button state shared between scripts: set while a fire burst keeps the fire button down.
/// </summary>
public class ButtonClicks : MonoBehaviour {

    public static bool isFireBtnPressed;
}
