/// <summary>
/// A computer rider's way of racing: ticked by CyclistNPC every frame, it chooses the rider's next state.
/// </summary>
public abstract class CyclistStrategy
{
    protected CyclistNPC cyclist;

    protected CyclistStrategy(CyclistNPC cyclist)
    {
        this.cyclist = cyclist;
    }

    public abstract void Update();

    public abstract void TakeAction();
}
