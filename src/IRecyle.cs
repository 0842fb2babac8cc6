/// <summary>
/// A component of a pooled object: RecycleGameObject calls Restart when the pool hands the
/// object out again and Shutdown when it goes back.
/// </summary>
public interface IRecyle
{
    void Restart();
    void Shutdown();
}
