/// <summary>
/// Sets a bike number and switches among normal, popped-front and popped-back states.
/// </summary>
public interface IBikeSprites
{
    void BikeNr(int bikeNr);

    void Normal();
    void PoppedFront();
    void PoppedBack();
}
