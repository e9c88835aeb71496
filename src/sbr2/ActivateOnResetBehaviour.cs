/*
 * Four reset options; DoNothing is 0 and therefore the default value.
 */
namespace zenvelin.sbr2
{
    public enum ActivateOnResetBehaviour { DoNothing, RetainCurrentState, ForceDisable, ForceEnable }
}
