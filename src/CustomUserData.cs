/// <summary>
/// Base for the payload the callback delegates pass; every caller passes null.
/// </summary>
public class CustomUserData
{
}
