/*
 * Four members: separate setters for visual activity and for input, a combined setter, and a
 * query.
 */
namespace zenvelin
{
    public interface IUiBaseForMatrix
    {
        void SetActiveAndInput(bool active);

        void SetActiveVisually(bool active);

        void SetInputEnabled(bool enabled);

        bool IsActive();
    }
}
