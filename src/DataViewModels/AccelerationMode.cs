/*
 * Two acceleration settings: the default, or acceleration only.
 */
namespace IAStorViewModel.DataViewModels
{
    public enum AccelerationMode
    {
        Default,
        AccelerationOnly
    }
}
