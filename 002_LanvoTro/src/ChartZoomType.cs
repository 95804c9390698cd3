namespace LanvoTro
{
    /// <summary>
    /// Axes that the chart's mouse wheel zooms.
    /// </summary>
    public enum ChartZoomType
    {
        X,
        Y,
        XY
    }
}
