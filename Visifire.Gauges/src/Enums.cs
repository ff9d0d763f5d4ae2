namespace Visifire.Gauges
{
    /// <summary>
    /// The look of a gauge: a full circle, or a half or quarter circle open towards the named side.
    /// It gives a circular scale its default Center, Radius, StartAngle and SweepAngle.
    /// </summary>
    public enum DefaultTemplates
    {
        CircularGaugeDefaultStyle,
        CircularGaugeHalfNStyle,
        CircularGaugeHalfEStyle,
        CircularGaugeHalfWStyle,
        CircularGaugeHalfSStyle,
        CircularGaugeQuarterNEStyle,
        CircularGaugeQuarterSEStyle,
        CircularGaugeQuarterSWStyle,
        CircularGaugeQuarterNWStyle
    }

    /// <summary>
    /// Type of a gauge
    /// </summary>
    public enum GaugeTypes
    {
        Circular,
        Linear
    }

    /// <summary>
    /// Shape of a state indicator
    /// </summary>
    public enum StateIndicatorShapes
    {
        Circular,
        Rectangular,
        Text
    }

    /// <summary>
    /// Placement of an indicator's label
    /// </summary>
    public enum LabelStyles
    {
        OutSide,
        Inside
    }
}
