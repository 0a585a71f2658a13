/*
 * Two update choices: continuously, or only when requested.
 */
namespace IAStorViewModel.CreateVolume
{
    public enum UpdateMode
    {
        Continuous,
        OnRequest
    }
}
