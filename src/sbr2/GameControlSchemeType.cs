/*
 * Three input families, Touch 0, Keyboard 1 and Controller 2, by declaration order.
 */
namespace zenvelin.sbr2
{
    public enum GameControlSchemeType { Touch, Keyboard, Controller }
}
