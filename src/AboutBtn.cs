/// <summary>
/// The button that opens the about panel. It pops in and out as Share does.
/// </summary>
public class AboutBtn : Share
{
}
