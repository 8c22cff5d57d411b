/// <summary>
/// What a SubwayNode is: a plain stretch of rail, a station, or the end of the line, where the
/// train turns around.
/// </summary>
public enum NodeType
{
    Rail,
    Station,
    Finish
}
