using UniRx;

/// <summary>
/// Tap input for a racer. Begin arms it for a run, Update follows the racer, Start and Stop open and
/// close the tap window, and the die signal fires when the window runs out.
/// </summary>
public interface IModelInput
{
    void Begin(PlayerCharacter owner);
    void Update(float deltaTime);
    void Start();
    void Stop();
    ModelInputStatus CurrentStatus { get; }
    float CurrentAmount { get; }
    UniRx.IObservable<Unit> OnDieSignalAsObservable();
}
