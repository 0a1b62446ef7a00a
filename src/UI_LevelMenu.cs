/*
 * Keeps the selected level index in one static field.
 */
using UnityEngine;

public class UI_LevelMenu : MonoBehaviour
{
    public static int CurrentSelectedLevel;
}
