/// <summary>
/// Implementers play an effect forward with Play and backward with PlayReverse.
/// </summary>
public interface IPlayableComponent
{
    void Play();
    void PlayReverse();
}
