/// <summary>
/// The title board of the login screen. It pops in and out as Share does.
/// </summary>
public class Wood : Share
{
}
