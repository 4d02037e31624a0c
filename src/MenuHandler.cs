using UnityEngine;

/// <summary>
/// Menu state shared with the levels: whether the menu opens on the next chapter.
/// </summary>
public class MenuHandler : MonoBehaviour {

    public static bool isNextChapterCalled;
}
