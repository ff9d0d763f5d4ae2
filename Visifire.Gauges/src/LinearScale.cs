namespace Visifire.Gauges
{
    /// <summary>
    /// Linear Scale Class, the item of LinearScaleCollection. No linear scale is drawn yet.
    /// </summary>
    public class LinearScale : VisifireElement
    {
    }
}
