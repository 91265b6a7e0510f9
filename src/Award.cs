/// <summary>
/// The award button that opens the share panel. It pops in and out as Share does.
/// </summary>
public class Award : Share
{
}
