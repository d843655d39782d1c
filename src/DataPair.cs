/// <summary>
/// Pairs one sample value with the time stamp it was taken at.
/// </summary>
public struct DataPair
{
    public double timeStamp;
    public double data;

    public DataPair(double t, double d)
    {
        timeStamp = t;
        data = d;
    }
}
