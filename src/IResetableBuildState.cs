/// <summary>
/// Implement on components/scripts that should be reset to their default state on select events
/// </summary>
internal interface IResetableBuildState
{
    /// <summary>
    /// What should happen when resetting this component to its default state
    /// </summary>
    void OnResetToBuildState();
}
