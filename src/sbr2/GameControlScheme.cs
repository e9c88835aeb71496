/*
 * Schemes grouped by number: touch at 1 to 3, keyboard 20 and 21, controller 40 and 41.
 */
namespace zenvelin.sbr2
{
    public enum GameControlScheme { TouchCustom = 1, TouchRightHand = 2, TouchLeftHand = 3, KeyboardCustom = 20, KeyboardDefault = 21, ControllerCustom = 40, ControllerDefault = 41 }
}
