/// <summary>
/// A rider that a computer rider's strategy watches (Cyclist implements it).
/// </summary>
public interface AIRival
{
    bool IsLeaderFromCyclist(Cyclist c);

    bool IsPreparingToAttack();

    bool IsOffensive();
}
