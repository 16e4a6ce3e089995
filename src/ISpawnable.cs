/// <summary>
/// Implementers supply two parameterless hooks, one for spawning and one for despawning.
/// </summary>
public interface ISpawnable 
{
    void OnSpawned();
    void OnDespawned();    
}
