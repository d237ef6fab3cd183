/// <summary>
/// Server error codes compared against errors.code in a reply body, cast to int at the call.
/// </summary>
public enum ErrorStatusCode
{
    _403ForbiddenError = 403
}
