/*
 * Fourteen layers valued 0 to 13 in declaration order, Tooltip being 0.
 */
namespace zenvelin.sbr2
{
    public enum UiStack { Tooltip, Modal, Header, MenuOverlay, GameOverlay, TabContent, TabBar, GameControls, GameMenu, Loading, Debug, DebugButtons0, DebugButtons1, DebugButtons2 }
}
