/// <summary>
/// The back button. It pops in and out as Share does.
/// </summary>
public class BackBtn : Share
{
}
